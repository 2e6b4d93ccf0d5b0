/*
 * Starts the Windows Forms application with FrmMain as the main window, after registering a
 * handler for exceptions that reach the application domain unhandled.
 */
using System;
using System.Windows.Forms;

namespace EscProgrammer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new
                    UnhandledExceptionEventHandler(UnhandledExceptionHandler);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }

        static void UnhandledExceptionHandler(object sender,
        UnhandledExceptionEventArgs args)
        {
            // Only terminating exceptions are reported. A ClsErrorLog is created, and the
            // exception text goes to the console and to a message box before the process ends.
            if (args.IsTerminating == true)
            {
                ClsErrorLog errorLog = new("Main", null, null);
                object ExceptionObject = args.ExceptionObject;
                Console.WriteLine(ExceptionObject);
                MessageBox.Show(ExceptionObject.ToString());
            }
        }
    }
}
