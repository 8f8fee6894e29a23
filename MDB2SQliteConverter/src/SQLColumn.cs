/*
 * Holds one source column's schema facts and renders them as a SQLite column definition for a
 * CREATE TABLE statement. The values arrive through the constructor during the schema scan. Only
 * the auto-increment flag changes afterwards, once the catalog has been read. The type text comes
 * from the converter passed into each call, so the rendering follows that converter's mapping
 * table.
 */
using System;
using System.Text;
using System.Data.OleDb;

public class SQLColumn
{
    private string          _sName;
    private string          _sDescription;
    private OleDbType       _eType;
    private object          _sCharMaxLength;
    /// <summary>
    /// Starts as given at construction and can be switched on later through AutoIncrement. The
    /// table builder reads it to decide which column gets the inline primary key.
    /// </summary>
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

    public string sSQLDefinition(SQLDbTypeConverter sSQLDbTypeConverter)
    {
        int iOleDbType = (int)_eType;
        // build the column definition in sSQL

        //==========================================
        // column name
        string sSQL = QuoteName(sSQLName()) + " ";

        //==========================================
        // data type
        if (sSQLDbTypeConverter.eIsStringType(iOleDbType))
        {
            // The cast unboxes, so a non-null length must be a boxed long. A null or zero length
            // falls through to the unbounded TEXT or NTEXT forms.
            if (_sCharMaxLength != null && (long)_sCharMaxLength != 0)
            {
                sSQL += sSQLDbTypeConverter.Convert(iOleDbType);
                // Example: a column whose type maps to NCHAR, with length 50, no default and not
                // nullable, renders as "Name" NCHAR[50] NOT NULL.
                sSQL += "[" + _sCharMaxLength.ToString() + "]";
            }
            else
            {
                if (sSQLDbTypeConverter.eIsWideStringType(iOleDbType))
                {
                    sSQL += "NTEXT";
                }
                else
                {
                    sSQL += "TEXT";
                }
            }
        }
        else
        {
            sSQL += sSQLDbTypeConverter.Convert(iOleDbType);
            // BIT columns never get a bracketed size, even when the schema reports a length for
            // them.
            if ((!sSQLDbTypeConverter.eIsBitType(iOleDbType) && (_sCharMaxLength != null)) && ((long)_sCharMaxLength != 0))
            {
                sSQL += "[" + _sCharMaxLength.ToString() + "]";
            }
        }
        //==========================================
        // default
        if (_eHasDefault && (_sDefault != null))
        {
            sSQL += " DEFAULT ";
            // The default value's text is appended as is, with no quoting added here.
            sSQL += _sDefault.ToString();
        }
        //==========================================
        // not null
        if (!_eIsNullable) sSQL += " NOT NULL";
        
        //
        // return the column definition
        //
        return sSQL;
    }

    /// <summary>
    /// Wraps the name in double quotes and doubles any embedded quote, so a"b becomes "a""b". This
    /// lets names with spaces or reserved words through.
    /// </summary>
    private static string QuoteName(string sName)
    {
        return "\"" + sName.Replace("\"", "\"\"") + "\"";
    }
}
