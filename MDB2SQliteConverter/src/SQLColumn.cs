using System;
using System.Text;
using System.Data.OleDb;

/// <summary>
/// Holds one source column as read from the OLE DB schema, plus an auto-increment flag that is set
/// later.
/// </summary>
public class SQLColumn
{
    private string          _sName;
    private string          _sDescription;
    private OleDbType       _eType;
    /// <summary>
    /// Boxed CHARACTER_MAXIMUM_LENGTH; it may be null and is read back as long.
    /// </summary>
    private object          _sCharMaxLength;
    private bool            _eAutoIncrement;
    private bool            _eHasDefault;
    private object          _sDefault;
    private bool            _eIsNullable;

    public SQLColumn(string sName, string sDescription, OleDbType eType, object sCharMaxLength, bool eAutoIncrement, bool eHasDefault, object sDefault, bool eIsNullable)
    {
        _sName = sName;
        _sDescription = sDescription;
        _eType = eType;
        _sCharMaxLength = sCharMaxLength;
        _eAutoIncrement = eAutoIncrement;
        _eHasDefault = eHasDefault;
        _sDefault = sDefault;
        _eIsNullable = eIsNullable;
    }

    public string sSQLName()
    {
        return _sName;
    }

    public string sSQLType(SQLDbTypeConverter sSQLDbTypeConverter)
    {
        return sSQLDbTypeConverter.Convert((int)_eType);
    }

    public bool eAutoIncrement()
    {
        return _eAutoIncrement;
    }

    public void AutoIncrement(bool eAutoIncrement)
    {
        _eAutoIncrement = eAutoIncrement;
    }

    /// <summary>
    /// Builds "name TYPE[len] DEFAULT x NOT NULL". Length uses square brackets, and a string column
    /// with no length falls back to TEXT or NTEXT.
    /// </summary>
    public string sSQLDefinition(SQLDbTypeConverter sSQLDbTypeConverter)
    {
        int iDb3Type = (int)_eType;
        // build the column definition in _sSQL

        //==========================================
        // column name
        string _sSQL = QuoteName(sSQLName()) + " ";

        //==========================================
        // data type
        if (sSQLDbTypeConverter.eIsStringType(iDb3Type))
        {
            // The unboxing cast needs the boxed value to be a long; any other boxed type throws
            // InvalidCastException. Zero counts the same as missing.
            if (_sCharMaxLength != null && (long)_sCharMaxLength != 0)
            {
                _sSQL += sSQLDbTypeConverter.Convert(iDb3Type);
                _sSQL += "[" + _sCharMaxLength.ToString() + "]";
            }
            else
            {
                if (sSQLDbTypeConverter.eIsWideStringType(iDb3Type))
                {
                    _sSQL += "NTEXT";
                }
                else
                {
                    _sSQL += "TEXT";
                }
            }
        }
        else
        {
            _sSQL += sSQLDbTypeConverter.Convert(iDb3Type);
            // A non-string type gets a length only when one is reported, is not zero, and the type
            // is not BIT.
            if ((!sSQLDbTypeConverter.eIsBitType(iDb3Type) && (_sCharMaxLength != null)) && ((long)_sCharMaxLength != 0))
            {
                _sSQL += "[" + _sCharMaxLength.ToString() + "]";
            }
        }
        //==========================================
        // default
        if (_eHasDefault && (_sDefault != null))
        {
            _sSQL += " DEFAULT ";
            // The default is emitted verbatim from the source schema with no quoting or
            // conversion.
            _sSQL += _sDefault.ToString();
        }
        //==========================================
        // not null
        if (!_eIsNullable) _sSQL += " NOT NULL";
        
        //
        // return the column definition
        //
        return _sSQL;
    }

    private static string QuoteName(string sName)
    {
        return "\"" + sName.Replace("\"", "\"\"") + "\"";
    }
}
