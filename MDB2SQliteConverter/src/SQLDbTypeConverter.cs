/*
 * Maps source column types to SQLite type names in two separate ways. Convert and the eIs
 * predicates index a fixed array by the numeric OleDbType value. ConvertDB2Intern looks up a
 * lower-case type name in the DBTypes hashtable. The constructor fills both tables. SQLColumn uses
 * only the array path, so editing the hashtable does not change generated column definitions. The
 * predicates classify a type by comparing its mapped name, so changing an array entry also changes
 * whether that type counts as string, wide string or bit.
 */
using System;
using System.Collections;
using System.Data.OleDb;

public class SQLDbTypeConverter : IDBTypeConverter
{
    Hashtable _dbtypes;
    string    _name;
    /// <summary>
    /// Sized 206, so indexes 0 to 205 are valid; a larger value makes the array access throw
    /// IndexOutOfRangeException. Slots never assigned stay null.
    /// </summary>
    string[]  _typeArray = new string[206];
		
   	/// <summary>
	/// Default Constructor. Initializes built-in type conversion table
	/// and table converter name.
	/// </summary>
		
    public SQLDbTypeConverter()
    {
        _dbtypes = new Hashtable();
        _name = "SQL Datatype Converter";
        InitTypes();
        NewTypes();
    }
    private void NewTypes()
    {
        // An entry set to null behaves like an unset one: Convert returns null and no predicate
        // matches it.
        _typeArray[  0] = null;
        _typeArray[  2] = "SMALLINT";
        _typeArray[  3] = "INTEGER";
        _typeArray[  4] = "REAL";
        _typeArray[  5] = "FLOAT";
        _typeArray[  6] = "MONEY";
        _typeArray[  7] = "DATETIME";
        _typeArray[  8] = null;
        _typeArray[  9] = null;
        _typeArray[ 10] = null;
        _typeArray[ 11] = "BIT";
        _typeArray[ 12] = "SQL_VARIANT";
        _typeArray[ 13] = null;
        _typeArray[ 14] = null;
        _typeArray[ 16] = null;
        _typeArray[ 17] = "TINYINT";
        _typeArray[ 18] = null;
        _typeArray[ 19] = null;
        _typeArray[ 20] = "BIGINT";
        _typeArray[ 21] = null;
        _typeArray[ 64] = null;
        _typeArray[ 72] = "UNIQUEIDENTIFIER";
        _typeArray[128] = "BINARY";
        _typeArray[129] = "CHAR";
        _typeArray[130] = "NCHAR";
        _typeArray[131] = "DECIMAL";
        _typeArray[132] = null;
        _typeArray[133] = null;
        _typeArray[134] = null;
        _typeArray[135] = "DATETIME";
        _typeArray[136] = null;
        _typeArray[137] = null;
        _typeArray[138] = null;
        _typeArray[139] = null;
        _typeArray[200] = "VARCHAR";
        _typeArray[201] = "TEXT";
        _typeArray[202] = "NVARCHAR";
        _typeArray[203] = "NTEXT";
        _typeArray[204] = "VARBINARY";
        _typeArray[205] = "IMAGE";
    }
    private void InitTypes()
    {
        // Hashtable.Add throws ArgumentException on a repeated key, so every key here must be
        // distinct. The keys are lower case to match the lowered lookup in ConvertDB2Intern.
        DBTypes.Add("guid"             , "UNIQUEIDENTIFIER");
        DBTypes.Add("dbtimestamp"      , "DATE");
        DBTypes.Add("char"             , "CHAR");
        DBTypes.Add("integer"          , "INTEGER");
        DBTypes.Add("int"              , "INTEGER");
        DBTypes.Add("bigint"           , "INTEGER");
        DBTypes.Add("boolean"          , "BIT");
        DBTypes.Add("bit"              , "BIT");
        DBTypes.Add("numeric"          , "REAL");
        DBTypes.Add("single"           , "REAL");
        DBTypes.Add("double"           , "REAL");
        DBTypes.Add("binary"           , "BINARY");
        DBTypes.Add("varchar"          , "VARCHAR");
        DBTypes.Add("wchar"            , "CHAR");
        DBTypes.Add("decimal"          , "REAL");
        DBTypes.Add("currency"         , "REAL");
        DBTypes.Add("real"             , "REAL");
        DBTypes.Add("money"            , "REAL");
        DBTypes.Add("smallint"         , "INTEGER");
        DBTypes.Add("tinyint"          , "INTEGER");
        DBTypes.Add("datetime"         , "DATETIME");
        DBTypes.Add("smalldatetime"    , "DATETIME");
    	DBTypes.Add("image"            , "IMAGE");
    	DBTypes.Add("text"             , "TEXT");
    	DBTypes.Add("nvarchar"         , "VARCHAR");
    	DBTypes.Add("ntext"            , "TEXT");
    	DBTypes.Add("nchar"            , "CHAR");
    	DBTypes.Add("uniqueidentifier" , "UNIQUEIDENTIFIER");
    	DBTypes.Add("float"            , "FLOAT");
    	DBTypes.Add("varbinary"        , "VARBINARY");
	}

    /// <summary>
    /// Hashtable of type conversions.
    /// 
    /// Key is source type (string), value is destination type (string).
    /// 
    /// Lookup is case-sensitive. Type names should be converted to lower-case.
    /// </summary>
	
    public Hashtable DBTypes
    {
        get
        {
            return _dbtypes;
        }
        set
        {
            _dbtypes = value;
        }
    }

    public string ConvertName
    {
        get
        {
            return _name;
        }
        set
        {
        }
    }

  /// <summary>
	/// Convert a source database datatype into its corresponding
	/// target database datatype.
	/// </summary>
	/// <param name="dbtype">Source database datatype.</param>
	/// <returns>Target datatype.</returns>
		
	
    public string ConvertDB2Intern(string dbtype)
    {
        // The name is lower-cased before the lookup, so "VarChar" and "varchar" both give VARCHAR.
        // An unknown name throws ApplicationException rather than returning null.
        if (DBTypes.ContainsKey(dbtype.ToLower()))
        {
            Debug.WriteLine("Mapped "+dbtype.ToLower() + " to "+(DBTypes[dbtype.ToLower()].ToString()));
            return (string)DBTypes[dbtype.ToLower()];
        }
        else
        {
            Debug.WriteLine("\tUnable to map "+dbtype.ToLower() + " to "+(DBTypes[dbtype.ToLower()]));
            throw (new ApplicationException("Unhandled SQL Data Type: "+dbtype));
        }
    }
    public string Convert(int OleDbId)
    {
        // The cast to OleDbType only formats the debug text; the lookup itself uses the raw
        // integer as the array index.
        Debug.WriteLine( "Mapped "+((OleDbType)OleDbId).ToString()+" ("+OleDbId.ToString()+")  to "+_typeArray[OleDbId]);
        return _typeArray[OleDbId];
    }

    public bool eIsStringType(int OleDbId)
    {
        string sStringType = _typeArray[OleDbId];
        // Example: an id whose slot holds NVARCHAR counts as a string here and as wide below.
        // SQLColumn therefore emits NTEXT for it when no length is known.
        return (sStringType == "CHAR") || (sStringType == "NCHAR") || (sStringType == "VARCHAR") || (sStringType == "NVARCHAR") || (sStringType == "TEXT") || (sStringType == "NTEXT");
    }

    public bool eIsWideStringType(int OleDbId)
    {
        string sStringType = _typeArray[OleDbId];
        return (sStringType == "NCHAR") || (sStringType == "NVARCHAR") || (sStringType == "NTEXT");
    }

    public bool eIsBitType(int OleDbId)
    {
        string sBitType = _typeArray[OleDbId];
        // SQLColumn uses this to leave the bracketed size off BIT columns.
        return (sBitType == "BIT");
    }

}
