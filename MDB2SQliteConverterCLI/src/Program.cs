/*
 * Parses the command-line arguments into options and Access database file names, then converts
 * each file in argument order through SQLConvert.ConvertDataBase. Options take effect as the scan
 * reaches them, so a help option ends the program with exit code 0 before any conversion. With no
 * file name, help is printed and the program exits the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalteLix;
using System.Text.RegularExpressions;
using System.Threading;


namespace MDB2SQliteConverter
{
    class Program {
        static void Main(string[] args) {
            UI.cultureInfo = Thread.CurrentThread.CurrentCulture;
            List<string> mdbFileNames = new List<string>();

            if (args.Length > 0) {
                for (int i=0; i<args.Length; i++) {
                    // An argument of just "-" or an empty one has no option letter, so it is taken
                    // as a file name and reported when it cannot be opened.
                    if (args[i].Length > 1 && args[i][0] == '-') {
                        if (args[i][1] == '?' || args[i][1] == 'h') {
                            PrintHelp(true);
                        } else if (args[i][1] == 'd') {
                            Debug.TraceOn();
                        } else if (args[i][1] == 'l' && args[i].Length > 2 && (args[i][2] == '=' || args[i][2] == ':')) {
                            // Only the forms -l=<name> and -l:<name> are accepted, and
                            // Substring(3) drops that three-character prefix, so -l:en-us passes
                            // en-us; unknown option letters are ignored.
                            SQLConvert.SetCultureInfo(args[i].Substring(3));
                        }
                    } else {
                        mdbFileNames.Add(args[i]);
                    }
                }
            }
            if (mdbFileNames.Count == 0) {
                PrintHelp(true);
            }
            string dbFileName;
            foreach (string mdbFileName in mdbFileNames) {
                // Only a trailing .mdb, in any letter case, is replaced: Shop.MDB becomes
                // Shop.db3, while any other name is passed on unchanged.
                dbFileName = Regex.Replace(mdbFileName, @"\.mdb$", ".db3", RegexOptions.IgnoreCase);
                SQLConvert.ConvertDataBase(mdbFileName, dbFileName);
            }
        }

        static void PrintHelp(bool eExit) {
            // The greedy pattern strips everything up to the last slash or backslash, so
            // C:\tools\conv.exe prints as conv.exe.
            string appName = Regex.Replace(Application.ExecutablePath, @".*[/\\]", "");

            Console.WriteLine("");
            Console.WriteLine("  usage: {0} [-hd] [-l:<language>] MDBfileName ...", appName);
            Console.WriteLine("  -----");
            Console.WriteLine("");
            Console.WriteLine("convert the Access Database 'MDBfileName' to a SQlite database file");
            Console.WriteLine("with the same name and the extension '.db3'");
            Console.WriteLine("");
            Console.WriteLine("Options:");
            Console.WriteLine("   -h | -?  print this help message");
            Console.WriteLine("   -d       print diagnostic output");
            Console.WriteLine("   -l       set culture information to <language>, f.e. -l:en-us");
            Console.WriteLine("");

            // With eExit true the process ends here, so Main never resumes after the call.
            if (eExit) {
                System.Environment.Exit(0);
            }
        }
    }
}
