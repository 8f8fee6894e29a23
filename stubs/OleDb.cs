// Stand-in for System.Data.OleDb with the Microsoft.Jet.OLEDB.4.0 provider, which exists only on
// Windows: it reads the .mdb file through Debian's mdbtools. Only the members the converter calls.
// Currency and Numeric values come back as double and a Replication ID as its text, because Mono's
// ODBC layer binds neither a Decimal nor a Guid parameter to the SQLite driver.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        SmallInt = 2, Integer = 3, Single = 4, Double = 5, Currency = 6, Date = 7, Boolean = 11,
        UnsignedTinyInt = 17, Guid = 72, Binary = 128, WChar = 130, Numeric = 131
    }

    public class OleDbConnection
    {
        /// <summary>
        /// Access type names as mdb-schema prints them, with the type Jet 4 reports for each.
        /// </summary>
        private static readonly Dictionary<string, OleDbType> _dAccessTypes = new Dictionary<string, OleDbType> {
            { "Boolean", OleDbType.Boolean }, { "Byte", OleDbType.UnsignedTinyInt }, { "Integer", OleDbType.SmallInt },
            { "Long Integer", OleDbType.Integer }, { "Currency", OleDbType.Currency }, { "Single", OleDbType.Single },
            { "Double", OleDbType.Double }, { "DateTime", OleDbType.Date }, { "Binary", OleDbType.Binary },
            { "OLE", OleDbType.Binary }, { "Text", OleDbType.WChar }, { "Memo/Hyperlink", OleDbType.WChar },
            { "Replication ID", OleDbType.Guid }, { "Numeric", OleDbType.Numeric } };

        private static readonly Dictionary<OleDbType, Type> _dValueTypes = new Dictionary<OleDbType, Type> {
            { OleDbType.Boolean, typeof(bool) }, { OleDbType.UnsignedTinyInt, typeof(byte) }, { OleDbType.SmallInt, typeof(short) },
            { OleDbType.Integer, typeof(int) }, { OleDbType.Currency, typeof(double) }, { OleDbType.Single, typeof(float) },
            { OleDbType.Double, typeof(double) }, { OleDbType.Date, typeof(DateTime) }, { OleDbType.Binary, typeof(byte[]) },
            { OleDbType.WChar, typeof(string) }, { OleDbType.Guid, typeof(string) }, { OleDbType.Numeric, typeof(double) } };

        private string _sFile;

        public string ConnectionString { get; set; }

        public void Open()
        {
            _sFile = MdbTools.Open(ConnectionString);
        }

        /// <summary>
        /// Unlike OleDbConnection, whose Close releases the connection, this body is empty, and the
        /// file name from Open stays set.
        /// </summary>
        public void Close()
        {
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(this);
        }

        public DataTable GetSchema(string sCollectionName)
        {
            return GetSchema(sCollectionName, new string[4]);
        }

        /// <summary>
        /// Tables (restricted by TABLE_TYPE), COLUMNS (restricted by TABLE_NAME) and Indexes.
        /// </summary>
        public DataTable GetSchema(string sCollectionName, string[] asRestrictions)
        {
            // Only these three collections are served here; OleDbConnection also offers others
            // such as MetaDataCollections, which throw NotSupportedException in this stub.
            switch (sCollectionName.ToUpperInvariant())
            {
                case "TABLES": return Tables(asRestrictions[3]);
                case "COLUMNS": return Columns(asRestrictions[2]);
                case "INDEXES": return Indexes();
            }
            throw new NotSupportedException(sCollectionName);
        }

        private static DataTable NewTable(params object[] aoColumns)
        {
            DataTable sTable = new DataTable();
            for (int i = 0; i < aoColumns.Length; i += 2) sTable.Columns.Add((string)aoColumns[i], (Type)aoColumns[i + 1]);
            return sTable;
        }

        private DataTable Tables(string sTableType)
        {
            DataTable sTables = NewTable("TABLE_NAME", typeof(string), "TABLE_TYPE", typeof(string), "DESCRIPTION", typeof(string),
                                         "DATE_CREATED", typeof(DateTime), "DATE_MODIFIED", typeof(DateTime));
            // Jet also lists system tables and views, but here any TABLE_TYPE restriction other
            // than null or TABLE gives an empty table. The catalog, schema and table-name
            // restrictions are ignored.
            if (sTableType != null && sTableType != "TABLE") return sTables;
            Dictionary<string, Dictionary<string, object>> dObjects = new Dictionary<string, Dictionary<string, object>>();
            foreach (Dictionary<string, object> dObject in Json("MSysObjects"))
            {
                if ((int)dObject["Type"] == 1) dObjects[(string)dObject["Name"]] = dObject;
            }
            foreach (string sName in MdbTools.Run("mdb-tables", "-1", _sFile).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sTables.Rows.Add(sName, "TABLE", null, Value(dObjects[sName]["DateCreate"], typeof(DateTime)), Value(dObjects[sName]["DateUpdate"], typeof(DateTime)));
            }
            return sTables;
        }

        private DataTable Columns(string sTableName)
        {
            DataTable sColumns = NewTable("COLUMN_NAME", typeof(string), "DESCRIPTION", typeof(string), "DATA_TYPE", typeof(int),
                                          "CHARACTER_MAXIMUM_LENGTH", typeof(long), "ORDINAL_POSITION", typeof(long), "COLUMN_FLAGS", typeof(long),
                                          "COLUMN_HASDEFAULT", typeof(bool), "IS_NULLABLE", typeof(bool), "COLUMN_DEFAULT", typeof(string));
            // Jet reads a null TABLE_NAME restriction as all tables, but here null reaches
            // MdbTools.Run and throws NullReferenceException when the arguments are quoted.
            string sSchema = MdbTools.Run("mdb-schema", "--not-null", "--default-values", "-T", sTableName, _sFile, "access");
            foreach (Match sLine in Regex.Matches(sSchema, @"^\t\[(.*)\]\t+(.+?)(?: \((\d+)(?:, \d+)?\))?( NOT NULL)?(?: DEFAULT (.*?))?,? *$", RegexOptions.Multiline))
            {
                OleDbType eType = _dAccessTypes[sLine.Groups[2].Value];
                // Jet reports the length of a Text column, 0 for Memo and OLE, and none for the rest.
                object oLength = sLine.Groups[2].Value == "Text" ? long.Parse(sLine.Groups[3].Value)
                               : (eType == OleDbType.WChar || eType == OleDbType.Binary) ? (object)0L : DBNull.Value;
                bool eIsNullable = !sLine.Groups[4].Success;
                // DBCOLUMNFLAGS_ISNULLABLE | DBCOLUMNFLAGS_MAYBENULL for a nullable column.
                sColumns.Rows.Add(sLine.Groups[1].Value, null, (int)eType, oLength, sColumns.Rows.Count + 1L, eIsNullable ? 0x60L : 0L,
                                  sLine.Groups[5].Success, eIsNullable, sLine.Groups[5].Success ? sLine.Groups[5].Value : null);
            }
            return sColumns;
        }

        /// <summary>
        /// One row for each column of each index; mdbtools prints the primary key without a name.
        /// </summary>
        private DataTable Indexes()
        {
            DataTable sIndexes = NewTable("TABLE_NAME", typeof(string), "INDEX_NAME", typeof(string), "COLUMN_NAME", typeof(string),
                                          "PRIMARY_KEY", typeof(bool), "UNIQUE", typeof(bool));
            string sSchema = MdbTools.Run("mdb-schema", "--indexes", _sFile, "mysql");
            foreach (Match sLine in Regex.Matches(sSchema, @"^ALTER TABLE `([^`]*)` ADD (?:(PRIMARY KEY)|(UNIQUE )?INDEX `([^`]*)`) \((.*)\);$", RegexOptions.Multiline))
            {
                bool ePrimaryKey = sLine.Groups[2].Success;
                foreach (Match sColumn in Regex.Matches(sLine.Groups[5].Value, "`([^`]*)`"))
                {
                    // The primary key is always named PrimaryKey here, while Jet reports the name
                    // the index has in the database.
                    sIndexes.Rows.Add(sLine.Groups[1].Value, ePrimaryKey ? "PrimaryKey" : sLine.Groups[4].Value, sColumn.Groups[1].Value,
                                      ePrimaryKey, ePrimaryKey || sLine.Groups[3].Success);
                }
            }
            return sIndexes;
        }

        /// <summary>
        /// The rows of a table, one dictionary a row; a NULL column is left out.
        /// </summary>
        private IEnumerable<Dictionary<string, object>> Json(string sTableName)
        {
            JavaScriptSerializer sSerializer = new JavaScriptSerializer();
            foreach (string sLine in MdbTools.Run("mdb-json", "-T", "%Y-%m-%d %H:%M:%S", _sFile, sTableName).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return sSerializer.Deserialize<Dictionary<string, object>>(sLine);
            }
        }

        /// <summary>
        /// Converts a value of mdb-json to the type of its column.
        /// </summary>
        private static object Value(object oValue, Type sType)
        {
            Dictionary<string, object> dBinary = oValue as Dictionary<string, object>;
            if (dBinary == null) return Convert.ChangeType(oValue, sType, CultureInfo.InvariantCulture);
            byte[] abValue = Convert.FromBase64String((string)dBinary["$binary"]);
            if (sType == typeof(byte[])) return abValue;
            // A Replication ID comes as the bytes of its text, where mdbtools leaves out the last dash.
            return new Guid(Regex.Replace(Encoding.ASCII.GetString(abValue), "[^0-9A-Fa-f]", "")).ToString("B").ToUpperInvariant();
        }

        /// <summary>
        /// Runs "SELECT COUNT(*) FROM [t];" or "SELECT * FROM [t];".
        /// </summary>
        internal OleDbDataReader Execute(string sCommandText)
        {
            // Any other command text throws NotSupportedException, where Jet would run it.
            Match sCommand = Regex.Match(sCommandText, @"^SELECT (COUNT\(\*\)|\*) FROM \[(.*)\];$");
            if (!sCommand.Success) throw new NotSupportedException(sCommandText);
            string sTableName = sCommand.Groups[2].Value;
            DataTable sResult = new DataTable();
            if (sCommand.Groups[1].Value != "*")
            {
                sResult.Columns.Add("COUNT", typeof(int));
                sResult.Rows.Add(int.Parse(MdbTools.Run("mdb-count", _sFile, sTableName)));
                return new OleDbDataReader(sResult);
            }
            foreach (DataRow sColumn in Columns(sTableName).Rows)
            {
                sResult.Columns.Add((string)sColumn["COLUMN_NAME"], _dValueTypes[(OleDbType)(int)sColumn["DATA_TYPE"]]);
            }
            foreach (Dictionary<string, object> dRow in Json(sTableName))
            {
                DataRow sRow = sResult.NewRow();
                foreach (DataColumn sColumn in sResult.Columns)
                {
                    object oValue;
                    if (dRow.TryGetValue(sColumn.ColumnName, out oValue)) sRow[sColumn] = Value(oValue, sColumn.DataType);
                }
                sResult.Rows.Add(sRow);
            }
            return new OleDbDataReader(sResult);
        }
    }

    public class OleDbCommand
    {
        private OleDbConnection _sConnection;

        internal OleDbCommand(OleDbConnection sConnection)
        {
            _sConnection = sConnection;
        }

        public string CommandText { get; set; }

        public OleDbDataReader ExecuteReader()
        {
            return _sConnection.Execute(CommandText);
        }
    }

    /// <summary>
    /// Reads the rows that a command returned.
    /// </summary>
    public class OleDbDataReader
    {
        private DataTableReader _sReader;

        internal OleDbDataReader(DataTable sResult)
        {
            _sReader = sResult.CreateDataReader();
        }

        public int FieldCount { get { return _sReader.FieldCount; } }

        public bool Read() { return _sReader.Read(); }

        public object GetValue(int i) { return _sReader.GetValue(i); }

        public int GetValues(object[] aoValues) { return _sReader.GetValues(aoValues); }

        public bool IsDBNull(int i) { return _sReader.IsDBNull(i); }

        public void Close() { _sReader.Close(); }
    }
}
