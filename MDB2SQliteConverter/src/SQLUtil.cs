using System;

public static class SQLUtil
{
    /// <summary>
    /// Convert a potential multi line string imported for the MBD into a DB3 formatted string
    /// </summary>
    public static string SQLString(string s)
    {
        // re-convert ' to duplicate '
        s = s.Replace("'","''");

        // convert \n to '||CHAR(10)||'
        s = s.Replace("\n", "'||CHAR(10)||'");

        // add delimiters to the beginning and end of the string
        return "'" + s + "'";
    }
}
