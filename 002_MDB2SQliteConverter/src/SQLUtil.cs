using System;

public static class SQLUtil
{
    /// <summary>
    /// Convert a potential multi line string imported for the MBD into a DB3 formatted string
    /// </summary>
    public static string SQLString(string s)
    {
        // convert \n to '||CHR(10)||'
        s = s.Replace("\n", "'||CHR(10)||'");

        // re-convert ' to duplicate '
        s = s.Replace("'","''");

        // add delimiters to the beginning and end of the string
        return "'" + s + "'";
    }
}
