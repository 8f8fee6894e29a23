/*
 * Debug writes console tracing only after TraceOn has set its static flag. SQLConvert runs one
 * conversion in four steps: scan the MDB schema, move any existing target file aside, create the
 * SQLite schema over ODBC, then copy rows read through OleDb into ODBC. Each step reports its own
 * failure through UI.Error and returns true on error. ConvertDataBaseWork stops at the first step
 * that fails. ConvertDataBase wraps the run in a pushed status line that shows both file names
 * without their directories.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GalteLix;

public class Debug {
    /// <summary>
    /// Off by default; TraceOn is the only code that changes it, and nothing turns it back off.
    /// </summary>
    static bool _eDebug = false;

    public static void TraceOn() {
        _eDebug = true;
    }

    public static void Write(string sFormat, params object[] args) {
        if (!_eDebug) return;
        Console.Write(sFormat, args);
    }

    public static void WriteLine(string sFormat, params object[] args) {
        if (!_eDebug) return;
        Console.WriteLine(sFormat, args);
    }

    public static void DisplayData(string sHeader, DataTable table) {
        if (!_eDebug) return;
        Console.WriteLine("");
        Console.WriteLine("============================");
        Console.WriteLine("============= {0}", sHeader);
        foreach (DataRow row in table.Rows) {
            string sType;
            try {
                // If the table has no TABLE_TYPE column, Field throws and every row is printed
                // under the header <not found>.
                sType = row.Field<String>("TABLE_TYPE");
            } catch (Exception ) {
                sType = "<not found>";
            }
           
            // All three branches print every column except TABLE_TYPE; they differ only in the
            // header line.
            if (sType == "TABLE") {    
                Console.WriteLine("=========== TABLE: ");
                foreach (DataColumn column in table.Columns) {
                    if (column.ColumnName != "TABLE_TYPE")
                        Console.WriteLine("{0} = {1}", column.ColumnName, row[column]);
                }
            }
            else if (sType == "VIEW") {
                Console.WriteLine("=========== VIEW: ");
                foreach (DataColumn column in table.Columns) {
                    if (column.ColumnName != "TABLE_TYPE")
                        Console.WriteLine("{0} = {1}", column.ColumnName, row[column]);
                }
            }
            else {
                Console.WriteLine("=========== {0}: ", sType);
                foreach (DataColumn column in table.Columns) {
                    if (column.ColumnName != "TABLE_TYPE")
                        Console.WriteLine("{0} = {1}", column.ColumnName, row[column]);
                }
            }
        }
        Console.WriteLine("============================");
    }

}

namespace MDB2SQliteConverter {
    public static class SQLConvert {

        public static void SetCultureInfo(string sLang) {
            // An empty name and "invariant" both fall through to InvariantCulture. A name
            // CultureInfo rejects is reported and also ends there.
            if (sLang != "" && sLang != "invariant") {
                try {
                    UI.cultureInfo = new CultureInfo(sLang);
                    return;
                } catch (Exception ) {
                    Console.WriteLine("culture info '{0}' ignored, using default", sLang);
                }
            }

            UI.cultureInfo = CultureInfo.InvariantCulture;
        }

        public static void ConvertDataBase(string sFileNameMDB, string sFileNameDB3) {

            // The greedy .* removes everything up to the last backslash, so C:\data\shop.mdb
            // becomes shop.mdb; a path with no backslash is left whole.
            String sMDBname = Regex.Replace(sFileNameMDB, @".*\\", "");
            String sDB3name = Regex.Replace(sFileNameDB3, @".*\\", "");

            UI.PushStatus(Messages.StatusConverting, sMDBname, sDB3name);
            ConvertDataBaseWork(sFileNameMDB, sFileNameDB3);
            UI.PopStatus();
        }

        static void ConvertDataBaseWork(string sFileNameMDB, string sFileNameDB3) {
            SQLDatabase sDatabase = SQLDatabase.ScanDatabaseSchema(sFileNameMDB);
            // A null schema stops the run before the target path is touched.
            if (sDatabase == null) return;
            // The existing target is moved aside before the schema is created, so tables are not
            // added into an old file.
            if (BackupAndRemove(sFileNameDB3)) return;
            if (CreateDatabaseSchema(sDatabase, sFileNameDB3)) return;
            // This is the last step, so its error result needs no further handling.
            if (CopyDatabaseData(sDatabase, sFileNameMDB, sFileNameDB3)) { };
  
        }


        /// <summary>
        /// Returns true only when a rename fails; a missing file returns false. The backup name
        /// gets one more ~ until it is unused: shop.db3 becomes shop.db3~, or shop.db3~~ if that
        /// already exists.
        /// </summary>
        public static bool BackupAndRemove(string sFileName) {
            bool eError = false;

            if (File.Exists(sFileName)) {
                string sFileNameBak = sFileName + '~';
                while (File.Exists(sFileNameBak)) { sFileNameBak += '~'; }
                try {
                    File.Move(sFileName, sFileNameBak);
                } catch (Exception e) {
                    UI.Error(Messages.ErrFailedToRename, sFileName, sFileNameBak, e.ToString());
                    eError = true;
                }
            }
            return eError;
        }

           
        public static bool CreateDatabaseSchema(SQLDatabase sDatabase, string sDB3) {
            OdbcConnection odbcConn = SQLDatabase.openDB3(sDB3);
            // A connection that cannot be opened counts as an error, so the caller stops.
            if (odbcConn == null) return true;
            bool eError = false;
            try {
                sDatabase.CreateTables(odbcConn);
            } catch (Exception e) {
                UI.Error(Messages.ErrFailedToCreateDB, sDB3, e.ToString());
                eError = true;
            } finally {
                // The connection is closed on both success and failure.
                odbcConn.Close();
            }
            return eError;
        }
        
        public static bool CopyDatabaseData(SQLDatabase sDatabase, string sMDB, string sDB3) {
            OdbcConnection odbcConn = SQLDatabase.openDB3(sDB3);
            if (odbcConn == null) return true;
            OleDbConnection oleDbConn = SQLDatabase.openMDB(sMDB);
            // Closes the ODBC connection that is already open before reporting failure.
            if(oleDbConn == null) { odbcConn.Close(); return true; }
             
            bool eError = false;
            try {
                sDatabase.CreateData(oleDbConn, odbcConn);
            } catch (Exception e) {
                UI.Error(Messages.ErrFailedToCopyData, sDB3, e.ToString());
                eError = true;
            } finally {
                odbcConn.Close();
                oleDbConn.Close();
            }
            return eError;
        }
    }
}
