// Stand-in: helper of the stand-ins in stubs/ for System.Data.OleDb (Jet) and ADOX/ADODB, which
// exist only on Windows. It runs Debian's mdbtools programs and returns what they print.
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

internal static class MdbTools
{
    /// <summary>
    /// Runs an mdbtools program and returns its output; throws when it fails.
    /// </summary>
    public static string Run(string sProgram, params string[] asArgs)
    {
        ProcessStartInfo sStartInfo = new ProcessStartInfo(sProgram, string.Join(" ", Array.ConvertAll(asArgs, s => "\"" + s.Replace("\"", "\\\"") + "\"")));
        sStartInfo.UseShellExecute = false;
        sStartInfo.RedirectStandardOutput = true;
        sStartInfo.RedirectStandardError = true;
        sStartInfo.StandardOutputEncoding = Encoding.UTF8;
        using (Process sProcess = Process.Start(sStartInfo))
        {
            var sError = sProcess.StandardError.ReadToEndAsync();
            string sOutput = sProcess.StandardOutput.ReadToEnd();
            sProcess.WaitForExit();
            if (sProcess.ExitCode != 0) throw new InvalidOperationException(sProgram + " " + sStartInfo.Arguments + ": " + sError.Result);
            return sOutput;
        }
    }

    /// <summary>
    /// Returns the file named by "Data source=" in a connection string; throws when it is no
    /// Access database.
    /// </summary>
    public static string Open(string sConnectionString)
    {
        string sFile = Regex.Match(sConnectionString, "Data source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
        Run("mdb-ver", sFile);
        return sFile;
    }
}
