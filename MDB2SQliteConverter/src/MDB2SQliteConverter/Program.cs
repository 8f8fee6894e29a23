using System;
using System.Windows.Forms;
using System.Threading;
using GalteLix;

namespace MDB2SQliteConverter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Captured before the arguments are parsed, so the UI keeps the user's culture even if
            // "-l" changes the conversion culture.
            UI.cultureInfo = Thread.CurrentThread.CurrentCulture;

            // read the command line arguments
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // Flags are read by character position; an empty argument, a lone "-" and "-l"
                    // with no third character are ignored.
                    if (args[i].Length > 1 && args[i][0] == '-')
                    {
                        if (args[i][1] == 'd')
                            Debug.TraceOn();
                        else if (args[i][1] == 'l' && args[i].Length > 2 && ((args[i][2] == '=') || (args[i][2] == ':')))
                        {
                            // Everything after "-l=" or "-l:" is passed through; "-l=de-DE" passes
                            // "de-DE".
                            SQLConvert.SetCultureInfo(args[i].Substring(3));
                        }
                    }
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormConvert());
        }
    }
}
