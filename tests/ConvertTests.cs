/*
 * End-to-end xUnit tests of the converter: each test copies the sample Access database into its
 * own temporary folder and converts it, either in-process through SQLConvert or by starting
 * MDB2SQliteConverterCLI.exe under mono. The resulting .db3 is then read back through
 * SQLDatabase.openDB3 and ODBC. Query flattens each row to values joined by '|', and the tests
 * wrap columns in quote() so that text, numbers, blobs and NULL can be told apart in those
 * strings. CaptureConsole and the culture test change process-wide state, which is why the
 * assembly attribute turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using GalteLix;
using MDB2SQliteConverter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConvertTests
{
    /// <summary>
    /// Copies the sample database into a new folder and returns its path.
    /// </summary>
    public static string CopySample()
    {
        // A new Guid folder keeps runs apart, so the .db3 that tests derive with
        // Path.ChangeExtension also lands here and starts out absent.
        string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(sFolder);
        string sMDB = Path.Combine(sFolder, "sample.mdb");
        // The sample is read from a data folder beside the test assembly, so it must be copied to
        // the build output.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "sample.mdb"), sMDB);
        return sMDB;
    }

    /// <summary>
    /// Returns each row of a query on a .db3 as its values joined by '|'.
    /// </summary>
    public static List<string> Query(string sDB3, string sSQL)
    {
        OdbcConnection conn = SQLDatabase.openDB3(sDB3);
        List<string> asRows = new List<string>();
        try
        {
            OdbcCommand cmd = conn.CreateCommand();
            cmd.CommandText = sSQL;
            using (OdbcDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    string[] asValues = new string[rdr.FieldCount];
                    // The invariant culture keeps a value such as 12.5 from being written as 12,5
                    // under a German current culture; a DBNull turns into an empty string.
                    for (int i = 0; i < asValues.Length; i++) asValues[i] = Convert.ToString(rdr.GetValue(i), CultureInfo.InvariantCulture);
                    asRows.Add(string.Join("|", asValues));
                }
            }
        }
        finally
        {
            conn.Close();
        }
        return asRows;
    }

    static string RunCommandLine(string sFolder, string sArgs)
    {
        string sExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MDB2SQliteConverterCLI.exe");
        // sArgs is appended unquoted so that one string can carry several options and file names;
        // only the exe path is quoted, for folders with spaces.
        ProcessStartInfo sStartInfo = new ProcessStartInfo("mono", "\"" + sExe + "\" " + sArgs);
        sStartInfo.UseShellExecute = false;
        sStartInfo.RedirectStandardOutput = true;
        // Relative names such as sample.mdb resolve in the sample folder, and the tests expect the
        // CLI to write its .db3 next to them.
        sStartInfo.WorkingDirectory = sFolder;
        using (Process sProcess = Process.Start(sStartInfo))
        {
            // Standard output is read to its end before WaitForExit, since a child blocked on a
            // full pipe would never exit; standard error is not redirected.
            string sOutput = sProcess.StandardOutput.ReadToEnd();
            sProcess.WaitForExit();
            // Every run must exit with 0, including the one where files fail to open, so errors
            // are checked only in the printed text.
            Assert.Equal(0, sProcess.ExitCode);
            return sOutput;
        }
    }

    static string CaptureConsole(Action action)
    {
        TextWriter sOut = Console.Out;
        StringWriter sCapture = new StringWriter();
        Console.SetOut(sCapture);
        try { action(); }
        finally { Console.SetOut(sOut); }
        return sCapture.ToString();
    }

    [Fact]
    public void ConvertDataBaseWritesTablesIndexesAndRows()
    {
        string sMDB = CopySample();
        string sDB3 = Path.ChangeExtension(sMDB, ".db3");

        SQLConvert.ConvertDataBase(sMDB, sDB3);

        string sCustomers = Query(sDB3, "SELECT sql FROM sqlite_master WHERE name = 'Customers'")[0];
        // The expected definitions show the type mapping: an AutoNumber key becomes INTEGER
        // PRIMARY KEY AUTOINCREMENT, a text column of length 50 becomes NCHAR[50], a long text
        // column becomes NTEXT, and defaults and NOT NULL are carried over.
        Assert.Contains("\"ID\" INTEGER PRIMARY KEY AUTOINCREMENT,", sCustomers);
        Assert.Contains("\"Name\" NCHAR[50] NOT NULL,", sCustomers);
        Assert.Contains("\"Notes\" NTEXT,", sCustomers);
        Assert.Contains("\"Balance\" MONEY DEFAULT 0,", sCustomers);
        Assert.Contains("\"Active\" BIT DEFAULT FALSE NOT NULL,", sCustomers);
        // A table name with a space is quoted, and a two-column primary key is written as a table
        // constraint.
        Assert.Contains("PRIMARY KEY (\"CustomerID\", \"LineNo\")", Query(sDB3, "SELECT sql FROM sqlite_master WHERE name = 'Order Lines'")[0]);
        // The filter sql IS NOT NULL leaves out the indexes SQLite creates itself for key
        // constraints, whose sql is NULL. The expected names show each index named as its Access
        // name, an underscore and the table name.
        Assert.Equal(new[] {
            "CREATE UNIQUE INDEX \"EmailIdx_Customers\" ON \"Customers\" (\"Email\")",
            "CREATE INDEX \"ItemIdx_Order Lines\" ON \"Order Lines\" (\"Item\", \"Quantity\")",
            "CREATE INDEX \"NameIdx_Customers\" ON \"Customers\" (\"Name\")" },
            Query(sDB3, "SELECT sql FROM sqlite_master WHERE type = 'index' AND sql IS NOT NULL ORDER BY name"));

        // quote() shows how each value is stored: O'Brien's doubled quote and the line break
        // survive as text, dates are kept as 'yyyy-MM-dd HH:mm:ss' text, and Score 0.0 stays a
        // real while Rank 0 is an integer.
        Assert.Equal(new[] {
            "1|'Ann O''Brien'|'ann@example.org'|'first line\nsecond line'|'1980-05-17 00:00:00'|12.5|1|3.25|7|1",
            "2|'Bob'|NULL|NULL|'1975-12-01 08:30:15'|0|0|-1.5|-2|200",
            "3|'Cäcilie'|'c@example.org'|NULL|'2001-02-28 23:59:59'|1000.75|1|0.0|0|0" },
            Query(sDB3, "SELECT quote(ID), quote(Name), quote(Email), quote(Notes), quote(Born), quote(Balance), quote(Active), quote(Score), quote(Rank), quote(Level) FROM Customers ORDER BY ID"));
        Assert.Equal(new[] { "2|1|'Ink'|NULL" }, Query(sDB3, "SELECT quote(CustomerID), quote(LineNo), quote(Item), quote(Quantity) FROM \"Order Lines\" WHERE Item = 'Ink'"));
        // SQLite sorts NULL first in ascending order, so DESC puts the all-NULL row last; a
        // Replication ID is stored as braced upper-case text and binary data as a blob.
        Assert.Equal(new[] { "'{6F9619FF-8B86-D011-B42D-00C04FC964FF}'|X'000102FF'|0.5|19.99", "NULL|NULL|NULL|NULL" },
            Query(sDB3, "SELECT quote(FileId), quote(Data), quote(Ratio), quote(Price) FROM Files ORDER BY FileId DESC"));
        Assert.Equal(new[] { "0" }, Query(sDB3, "SELECT count(*) FROM Empty"));
    }

    [Theory]
    [InlineData("-h sample.mdb")]
    [InlineData("")]
    public void CommandLinePrintsUsage(string sArgs)
    {
        string sMDB = CopySample();
        string sOutput = RunCommandLine(Path.GetDirectoryName(sMDB), sArgs);
        Assert.Contains("usage: MDB2SQliteConverterCLI.exe [-hd] [-l:<language>] MDBfileName ...", sOutput);
        // Printing usage must not convert anything, even when a file name follows -h.
        Assert.False(File.Exists(Path.ChangeExtension(sMDB, ".db3")));
    }

    [Fact]
    public void CommandLineDebugPrintsSchemaAndStatements()
    {
        string sMDB = CopySample();
        string sOutput = RunCommandLine(Path.GetDirectoryName(sMDB), "-d sample.mdb");
        Assert.Contains("============= Table - Customers", sOutput);
        Assert.Contains("CREATE TABLE \"Customers\"", sOutput);
        // With -d the CLI prints the schema and each parameterized INSERT, and still writes the
        // database.
        Assert.Contains("INSERT INTO \"Customers\" VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?);", sOutput);
        Assert.True(File.Exists(Path.ChangeExtension(sMDB, ".db3")));
    }

    [Fact]
    public void CommandLineConvertsInGermanCulture()
    {
        string sMDB = CopySample();
        RunCommandLine(Path.GetDirectoryName(sMDB), "-l:de-DE sample.mdb");
        // Under de-DE the date and the number must still be stored in invariant form, not as
        // 01.12.1975 or -1,5.
        Assert.Equal(new[] { "'1975-12-01 08:30:15'|-1.5" }, Query(Path.ChangeExtension(sMDB, ".db3"), "SELECT quote(Born), quote(Score) FROM Customers WHERE ID = 2"));
    }

    [Fact]
    public void CommandLineReportsUnopenableFilesAndConvertsTheNext()
    {
        string sMDB = CopySample();
        string sFolder = Path.GetDirectoryName(sMDB);
        File.WriteAllText(Path.Combine(sFolder, "text.mdb"), "no database");

        // The arguments put an unknown culture, a missing file and a text file that is no database
        // ahead of the real sample. Each failure must be reported, and the next file must still be
        // converted.
        string sOutput = RunCommandLine(sFolder, "-l:xx-unknown missing.mdb text.mdb sample.mdb");

        Assert.Contains("culture info 'xx-unknown' ignored, using default", sOutput);
        // The message repeats the connection string built for the file, with Mode=Read and a
        // trailing space, and uses '\n' line breaks.
        Assert.Contains("ERROR: failed to open file \"missing.mdb\"\nProvider=Microsoft.Jet.OLEDB.4.0;Data source=missing.mdb;Mode=Read; \n", sOutput);
        Assert.Contains("ERROR: failed to open file \"text.mdb\"", sOutput);
        Assert.False(File.Exists(Path.Combine(sFolder, "text.db3")));
        Assert.Equal(new[] { "3" }, Query(Path.ChangeExtension(sMDB, ".db3"), "SELECT count(*) FROM Customers"));
    }

    [Fact]
    public void ScanDatabaseSchemaReportsAFileThatIsNoAccessDatabase()
    {
        string sMDB = CopySample();
        File.WriteAllText(sMDB, "no database");
        SQLDatabase sDatabase = new SQLDatabase();

        // sDatabase starts out non-null, so Assert.Null proves that ScanDatabaseSchema returned
        // null rather than leaving the variable untouched.
        string sOutput = CaptureConsole(() => sDatabase = SQLDatabase.ScanDatabaseSchema(sMDB));

        Assert.Null(sDatabase);
        Assert.Contains("ERROR: failed to open file \"" + sMDB + "\"\nProvider=Microsoft.Jet.OLEDB.4.0;Data source=" + sMDB + ";Mode=Read; \n", sOutput);
    }

    [Fact]
    public void BackupAndRemoveAddsTildesUntilTheNameIsFree()
    {
        string sDB3 = Path.ChangeExtension(CopySample(), ".db3");
        Assert.False(SQLConvert.BackupAndRemove(sDB3));

        // When both sDB3 and sDB3~ exist, the new file moves to sDB3~~ and the older backup is
        // kept; the call still returns false.
        File.WriteAllText(sDB3, "new");
        File.WriteAllText(sDB3 + "~", "old");
        Assert.False(SQLConvert.BackupAndRemove(sDB3));

        Assert.False(File.Exists(sDB3));
        Assert.Equal("old", File.ReadAllText(sDB3 + "~"));
        Assert.Equal("new", File.ReadAllText(sDB3 + "~~"));
    }

    [Fact]
    public void SetCultureInfoFallsBackToInvariant()
    {
        // UI.cultureInfo is shared by all tests, so its value is saved here and restored in
        // finally.
        CultureInfo sCulture = UI.cultureInfo;
        try
        {
            SQLConvert.SetCultureInfo("de-DE");
            Assert.Equal("de-DE", UI.cultureInfo.Name);
            // An unknown name prints a notice, which is captured here so it stays out of the test
            // output, and the culture falls back to InvariantCulture.
            CaptureConsole(() => SQLConvert.SetCultureInfo("xx-unknown"));
            Assert.Equal(CultureInfo.InvariantCulture, UI.cultureInfo);
        }
        finally
        {
            UI.cultureInfo = sCulture;
        }
    }
}
