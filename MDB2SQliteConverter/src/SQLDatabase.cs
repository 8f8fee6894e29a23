/*
 * Reads the source database's tables, columns, auto-increment flags and indexes into an in-memory
 * list of SQLTable objects. It then replays that list into a SQLite database, first the schema and
 * then the rows. ScanDatabaseSchema builds the list through a fixed sequence of scans over a
 * read-only OLE DB connection. CreateTables and CreateData then work on connections the caller
 * opened with openDB3 and openMDB. Both output steps report through UI and check UI.eProcessAbort
 * between tables, so the user can stop part way. Tables keep their scanned order and columns keep
 * source ordinal order, and the positional INSERT statements depend on that.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using ADOX;
using ADODB;

using System.Data.Odbc;

using System.Windows.Forms;

using System.Data;
using GalteLix;
using MDB2SQliteConverter;

/// <summary>
/// A SQLite database container
/// </summary>
public class SQLDatabase
{
    /// <summary>
    /// Tables in the order the schema scan produced them; CreateTables and CreateData both walk
    /// this order.
    /// </summary>
    private List<SQLTable>  _asTables = new List<SQLTable>();
    /// <summary>
    /// One converter shared by every column definition and debug line in this container.
    /// </summary>
    private SQLDbTypeConverter _sSQLDbTypeConverter = new SQLDbTypeConverter();

    /// <summary>
    /// default constructor
    /// </summary>
    public SQLDatabase()
    {
    }

    /// <summary>
    /// create a new table to add to the database container
    /// </summary>
    public SQLTable addTable(string sName, string sDescription, DateTime sCreated, DateTime sModified)
    {
        // No duplicate check is made: a repeated name is appended again, and findTable only ever
        // returns the first match.
        SQLTable sTable = new SQLTable(sName,sDescription,sCreated,sModified);
        _asTables.Add(sTable);
        return sTable;
    }

    private static string QuoteName(string sName)
    {
        // Same quoting as SQLColumn: double quotes around the name, with embedded quotes doubled.
        return "\"" + sName.Replace("\"", "\"\"") + "\"";
    }

    public SQLTable findTable(string sTableName)
    {
        // Linear, case-sensitive scan. It returns null when nothing matches, and callers treat
        // null as "skip this row".
        foreach (SQLTable sTable in _asTables)
        {
            if (sTable.sName() == sTableName) return sTable;
        }
        return null;
    }

    /// <summary>
    /// Open the SQLite database
    /// </summary>
    public static OdbcConnection openDB3(string sDB3)
    {
        OdbcConnection connDB3 = new OdbcConnection();
        connDB3.ConnectionString = string.Format("Driver=SQLite3 ODBC Driver;DataBase={0};Timeout=1000;NoTXN=0;SyncPragma=NORMAL;StepAPI=0;OEMCP=0;", sDB3);
        try
        {
            connDB3.Open();
        }
        catch (System.Exception e)
        {
            // On failure the error is shown through UI.Error and null is returned. Callers must
            // check for null rather than catch.
            UI.Error(Messages.ErrOpenDB3, sDB3, e.ToString());
            connDB3 = null;
        }
        return connDB3;
    }

    /// <summary>
    /// Open the source database
    /// </summary>
    /// with reference to http://msdn.microsoft.com/en-us/library/ms123401.aspx
    public static OleDbConnection openMDB(string sMDB)
    {
        OleDbConnection connMDB = new OleDbConnection();
        // Mode=Read opens the source read-only. SetAutoIncrement builds the same connection string
        // for its own ADODB connection.
        connMDB.ConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data source={0};Mode=Read;", sMDB);
        try
        {
            connMDB.Open();
        }
        catch (System.Exception e)
        {
            UI.Error(Messages.ErrOpenMDB, sMDB, connMDB.ConnectionString, e.ToString());
            connMDB = null;
        }
        return connMDB;
    }

    /// <summary>
    /// read the source database schema into a database container
    /// </summary>
    public static SQLDatabase ScanDatabaseSchema(string sMDB)
    {
        OleDbConnection connMDB = openMDB(sMDB);
        // Nothing to close when the open failed, and the error has already been shown.
        if (connMDB == null) return null;
        SQLDatabase sSQLDatabase = null;

        try
        {
            // The order matters. ScanTables must create the tables and columns before
            // SetAutoIncrement can flag them. ScanIndexes runs last because SQLTable.addIndex
            // copies the auto-increment flag from a new index's first column.
            sSQLDatabase = new SQLDatabase();

            // load table define
            sSQLDatabase.ScanTables(connMDB);

            // auto increment tables
            sSQLDatabase.SetAutoIncrement(sMDB);

            // load indexes
            sSQLDatabase.ScanIndexes(connMDB);
        }
        catch (System.Exception e)
        {
            // Any exception from the table or index scans discards the partial container.
            // SetAutoIncrement reports and swallows its own errors, so a failure there leaves
            // columns unflagged but the scan goes on.
            UI.Error(Messages.ErrScanSchema, sMDB, e.ToString());
            sSQLDatabase = null;
        }

        finally
        {
            // Runs on both the success and failure paths, so the source connection is always
            // released here.
            connMDB.Close();
        }
        return sSQLDatabase;
    }

    /// <summary>
    /// create a list of tables with list of columns.
    /// </summary>
    private void ScanTables(OleDbConnection conn)
    {
        // build table list
        DataTable tablesTables = conn.GetSchema("Tables");
        
        // The unrestricted Tables schema is only shown in the debug display; the loop below
        // queries again with a restriction.
        Debug.DisplayData("Tables",tablesTables);
        // The restriction array follows the OLE DB order catalog, schema, table name, table type.
        // Filtering on type "TABLE" leaves out views and system tables, and ScanIndexes later
        // drops index rows that belong to them.
        foreach (DataRow tableTables in conn.GetSchema("TABLES", new string[] { null, null, null, "TABLE" }).Rows)
        {
            string sTableName   = tableTables.Field<string>("TABLE_NAME");
            string sTableDesc   = tableTables.Field<string>("DESCRIPTION");
            DateTime sTableCreateT = tableTables.Field<DateTime>("DATE_CREATED");
            DateTime sTableModifT  = tableTables.Field<DateTime>("DATE_MODIFIED");

            SQLTable sTable = this.addTable(sTableName, sTableDesc, sTableCreateT, sTableModifT);

            // add table columns
            DataTable tableColumns = conn.GetSchema("COLUMNS", new string[] { null, null, sTableName });
            // An empty filter with the ORDINAL_POSITION sort yields the columns in source order.
            // CreateData's SELECT * and its positional INSERT rely on this matching order.
            foreach (DataRow tableColumn in tableColumns.Select("", "ORDINAL_POSITION"))
            {
                string sColumnName = tableColumn.Field<string>("COLUMN_NAME");
                string sColumnDesc = tableColumn.Field<string>("DESCRIPTION");
                OleDbType eColumnType = tableColumn.Field<OleDbType>("DATA_TYPE");
                object sCharMaxLength = tableColumn.Field<object>("CHARACTER_MAXIMUM_LENGTH");
                long iOrdinalPosition = tableColumn.Field<long>("ORDINAL_POSITION");
                long iColumnFlags = tableColumn.Field<long>("COLUMN_FLAGS");
                bool eHasDefault = tableColumn.Field<bool>("COLUMN_HASDEFAULT");
                object sDefault = tableColumn.Field<object>("COLUMN_DEFAULT");
                bool eIsNullable = tableColumn.Field<bool>("IS_NULLABLE");
                // Auto-increment is not taken from these schema rows. It starts false here, and
                // SetAutoIncrement sets it from the catalog.
                bool eAutoIncrement = false;

                sTable.addColumn(sColumnName,sColumnDesc,eColumnType,sCharMaxLength,eAutoIncrement,eHasDefault,sDefault,eIsNullable);
                Debug.WriteLine("{0} {1} {2} ", sTableName, sColumnName,_sSQLDbTypeConverter.Convert((int)eColumnType));
            }
            Debug.DisplayData("Table - "+sTableName, tableColumns);
        }
    }

    private void ScanIndexes(OleDbConnection conn)
    {
        // build index list
        DataTable indexes = conn.GetSchema("Indexes");
        Debug.DisplayData("Indexes", indexes);
        // Each row describes one column of one index. A multi-column index arrives as several rows
        // with the same INDEX_NAME, and SQLTable.addIndex merges them.
        foreach (DataRow index in indexes.Rows)
        {
            string sTable   = index.Field<string>("TABLE_NAME");
            string sIndex   = index.Field<string>("INDEX_NAME");
            string sColumn  = index.Field<string>("COLUMN_NAME");
            bool ePrimaryKey= index.Field<bool>("PRIMARY_KEY");
            bool eUnique    = index.Field<bool>("UNIQUE");
            
            SQLTable sSQLTable = this.findTable(sTable);
            // Rows for tables not in the container, such as ones excluded by the type filter in
            // ScanTables, are ignored.
            if (sSQLTable != null)
            {
                sSQLTable.addIndex(sIndex, sColumn, ePrimaryKey, eUnique);
            }
        }
    }

    /// <summary>
    /// Walks every column of an ADOX catalog opened over its own read-only ADODB connection. Each
    /// column whose AutoIncrement property is true gets its matching SQLColumn flagged.
    /// </summary>
    private void SetAutoIncrement(string sFileNameMDB)
    {
        Connection connection = null;
        try
        {
            // http://support.microsoft.com/kb/918050
            Catalog catalog = new ADOX.CatalogClass();
            connection = new ADODB.ConnectionClass();

            String sConnect = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data source={0};Mode=Read",sFileNameMDB);

            connection.Open(sConnect, "", "", (int)ADODB.ConnectOptionEnum.adConnectUnspecified);

            catalog.ActiveConnection = connection;

            foreach (Table tbl in catalog.Tables)
            {
                string sTable = tbl.Name;

                foreach (Column col in tbl.Columns)
                {
                    string sColumn = col.Name;

                    // The cast unboxes the property value, so it must be a bool. Tables or columns
                    // that lookups cannot find in the container are skipped.
                    if ((bool)col.Properties["AutoIncrement"].Value)
                    {
                        SQLTable sSQLTable = this.findTable(sTable);
                        if (sSQLTable != null)
                        {
                            SQLColumn sSQLColumn = sSQLTable.findColumn(sColumn);
                            if (sSQLColumn != null)
                            {
                                Debug.WriteLine("SetAutoIncrement: table='{0}' column='{1}' AutoIncrement = true",sTable,sColumn);
                                sSQLColumn.AutoIncrement(true);
                            }
                        }
                    }
                }
            }

            // Detaches the catalog from the connection before the finally block closes that
            // connection.
            catalog.ActiveConnection = null;
        }
        catch (System.Exception e)
        {
            // The error is reported but not rethrown, so ScanDatabaseSchema continues, with no
            // further columns flagged.
            UI.Error(Messages.ErrSetAutoIncrement, sFileNameMDB, e.ToString());
        }
        finally
        {
            // the connection is closed on both success and failure
            if (connection != null && connection.State == (int)ADODB.ObjectStateEnum.adStateOpen) connection.Close();
        }
    }

    /// <summary>
    /// Create the tables and indexes in the destination database
    /// </summary>
    public void CreateTables(OdbcConnection conn)
    {
        // One command object is reused for every statement, and its CommandText is replaced each
        // time.
        OdbcCommand     cmdDB3 = conn.CreateCommand();
        int             iTables = 0;

        // perform the schema conversion
        UI.ProgressClear();
        UI.PushStatus(Messages.StatusSchemaCreate, conn.DataSource);

        foreach(SQLTable sTable in _asTables)
        {
            // update the progress indicator
            float f = ((100f * (iTables++))/_asTables.Count);
            // The percentage is taken before the counter increments. With 4 tables the bar shows
            // 0, 25, 50 and 75, then 100 after the loop. An empty table list skips the loop, so no
            // division happens.
            UI.Progress((int)f);

            // if the user abort the process terminate.
            if (UI.eProcessAbort()) break;

            // looking for primary key
            bool ePrimaryKey = false;

            // create the table
            cmdDB3.CommandText = "CREATE TABLE " + QuoteName(sTable.sName ()) + "\n";
            // A "--" comment runs to the end of its line, so each one needs its trailing newline
            // before the column list starts.
            cmdDB3.CommandText += "-- created by '" + Application.ProductName + "' " + DateTime.Now + "\n";
            cmdDB3.CommandText += "-- Copyright 2012, " + Application.CompanyName + "\n";
            cmdDB3.CommandText += "(\n  ";
            // add the columns
            for (int iColumn = 0; iColumn < sTable.iColumns()  ; iColumn++)
            {
                SQLColumn sColumn = sTable.sColumn(iColumn);
                if (iColumn > 0) cmdDB3.CommandText += ",\n  " ;
                cmdDB3.CommandText += sColumn.sSQLDefinition(this._sSQLDbTypeConverter);

                // SQLite allows AUTOINCREMENT only on an inline INTEGER PRIMARY KEY, and a table
                // can have only one primary key. So only the first auto-increment column gets it,
                // and the flag then suppresses any later primary key clause.
                if ( !ePrimaryKey && sColumn.eAutoIncrement())
                {
                    cmdDB3.CommandText += " PRIMARY KEY AUTOINCREMENT";
                    ePrimaryKey = true;
                }
            }
            // add the table constraints, indexes, etc.
            for (int iIndex = 0; iIndex < sTable.iIndexes(); iIndex++)
            {
                SQLIndex sIndex = sTable.sIndex(iIndex);
                // A table-level PRIMARY KEY from the primary index is added only when no
                // auto-increment column already took the primary key inline.
                if (!ePrimaryKey && sIndex.ePrimaryKey())
                {
                    cmdDB3.CommandText += ",\n  ";
                    cmdDB3.CommandText += "PRIMARY KEY ";
                    cmdDB3.CommandText += sIndex.sSQLColumnList();
                    ePrimaryKey = true;
                }
            }
            // Example: a table T with auto-increment column ID and a Name column gives CREATE
            // TABLE "T" then the comment lines, then ("ID" INTEGER PRIMARY KEY AUTOINCREMENT,
            // "Name" ...).
            cmdDB3.CommandText += "\n)";
            Debug.WriteLine(cmdDB3.CommandText);
            // Exceptions propagate to the caller, and tables created before the failing one remain
            // in the target.
            cmdDB3.ExecuteNonQuery();
            // add the indexes for table
            for (int iIndex = 0; iIndex < sTable.iIndexes(); iIndex++)
            {
                SQLIndex sIndex = sTable.sIndex(iIndex);
                // Primary indexes are skipped here. They are either written in the table
                // definition above or dropped because an inline auto-increment key took the single
                // primary key.
                if (!sIndex.ePrimaryKey())
                {
                    cmdDB3.CommandText = "CREATE";
                    if ( sIndex.eUnique()) cmdDB3.CommandText += " UNIQUE";
                    // SQLite index names share one namespace across the whole database, so the
                    // table name is appended. Example: index "ByName" on "Customers" becomes
                    // "ByName_Customers".
                    cmdDB3.CommandText += " INDEX " + QuoteName(sIndex.sName() + "_" + sTable.sName());
                    cmdDB3.CommandText += " ON " + QuoteName(sTable.sName()) + " ";
                    cmdDB3.CommandText += sIndex.sSQLColumnList();
                    Debug.WriteLine("{0}", cmdDB3.CommandText);
                    cmdDB3.ExecuteNonQuery();
                }
            }
        }

        // finish off progesss and status displays
        UI.Progress(100);
        // Pairs with the PushStatus before the loop, and is also reached after an abort because
        // break only leaves the loop.
        UI.PopStatus();
    }

    /// <summary>
    /// Copy data from the source database to the destination database.
    /// </summary>
    public void CreateData(OleDbConnection connMDB, OdbcConnection connDB3)
    {
        // save the current culture
        System.Globalization.CultureInfo sCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

        // set the system culture to US
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
        // In a custom format string the ':' time separator comes from the current culture, so
        // en-US makes the date text below use colons. The finally block restores the caller's
        // culture on success, abort or exception.
        try
        {
            // get ready with the db commands
            OleDbCommand cmd = connMDB.CreateCommand();

            // Walks the tables in the same order CreateTables created them; an abort seen inside
            // the row loop is caught again here on the next table.
            foreach (SQLTable sTable in _asTables)
            {
                // if the user abort the process terminate.
                if (UI.eProcessAbort()) break;

                // count the number of rows for the progress report
                cmd.CommandText = "SELECT COUNT(*) FROM [" + sTable.sName() + "];";
                // Source table names are bracketed for the source SQL dialect, while target names
                // use double quotes. The count only sizes the progress bar, and the cast unboxes
                // the value, so it must be an int.
                OleDbDataReader rdrCountRows = cmd.ExecuteReader();
                rdrCountRows.Read();
                int iRowCount = (int)rdrCountRows.GetValue(0);
                rdrCountRows.Close();

                // create the select command
                cmd.CommandText = "SELECT * FROM [" + sTable.sName() + "];";
                Debug.WriteLine("{0}", cmd.CommandText);
                int iRows = 0;
                OleDbDataReader rdrAccess = cmd.ExecuteReader();
                // The finally block closes the reader on every exit from the row loop, including
                // an abort break and a failed insert.
                try
                {
                    // update the status bar
                    UI.PushStatus(Messages.StatusTableDataCopy, sTable.sName());

                    // copy the row data
                    while (rdrAccess.Read())
                    {
                        // Update the Progress bar
                        float fProgress = ((100f * (iRows++))/iRowCount);
                        // Same formula as for tables, taken before the increment. With 200 rows,
                        // row 51 shows 25 percent.
                        UI.Progress((int)fProgress);

                        // if the user abort the process terminate.
                        if (UI.eProcessAbort()) break;

                        // row to read
                        object[] oColumns = new object[rdrAccess.FieldCount];
                        // read the data into the row
                        int iFields = rdrAccess.GetValues(oColumns);

                        // create the insert command
                        OdbcCommand cmdDB3 = connDB3.CreateCommand();

                        // No column list is given, so values go in by position. This relies on
                        // SELECT * returning fields in the same order the CREATE TABLE used.
                        cmdDB3.CommandText = "INSERT INTO " + QuoteName(sTable.sName()) + " VALUES (";

                        // loop on fields in the row
                        for (int iField = 0; iField < iFields ; iField++)
                        {
                            // set the field seperator
                            if (iField > 0) cmdDB3.CommandText += ", ";
                            // ODBC parameters are positional: each '?' binds to the parameter
                            // added at the same position, and the "@p" names play no part in
                            // binding.
                            cmdDB3.CommandText += "?";

                            object oValue;

                            // if the value is null write NULL
                            if (rdrAccess.IsDBNull(iField)) oValue = DBNull.Value;

                            // if the row is a boolean
                            else if (oColumns[iField].GetType() == typeof(bool))
                            {
                                // Booleans are stored as the integers 1 and 0.
                                oValue = ((bool)oColumns[iField]) ? 1 : 0;
                            }

                            // if the row is a date
                            else if (oColumns[iField].GetType() == typeof(DateTime))
                            {
                                DateTime sDate = (DateTime)oColumns[iField];
                                // Dates are stored as text in a sortable year-first form, with
                                // colons guaranteed by the en-US culture set above.
                                oValue = sDate.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            // else the row is a string or a number
                            else oValue = oColumns[iField];

                            cmdDB3.Parameters.AddWithValue("@p" + iField, oValue);
                        }
                        cmdDB3.CommandText += ");";
                        Debug.WriteLine ("{0}", cmdDB3.CommandText);
                        // One INSERT runs for each source row, each through its own command
                        // object.
                        cmdDB3.ExecuteNonQuery();
                    }
                }
                finally
                {
                    // close the read on the accses database
                    rdrAccess.Close();
                }
                // update the progress bar
                UI.Progress(100);
                // Pops the status pushed for this table, and is reached even when the row loop
                // stopped on an abort.
                UI.PopStatus();
            }
        }
        finally
        {
            // restore the current culture
            System.Threading.Thread.CurrentThread.CurrentCulture = sCurrentCulture;
        }
    }
}
