/*
 * Starts the WinForms main window only if no other process holds the named mutex; otherwise it
 * shows an already-running message. Logging is initialised before the exception handlers are
 * attached. Both handlers log the full exception text and show it in a message box.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace RenteMex
{
    internal static class Program
    {
        /// <summary>
        /// It is created with initiallyOwned true, so the first process owns it. In a second
        /// process, WaitOne with a zero timeout fails at once.
        /// </summary>
        private static readonly Mutex Mutex = new Mutex(true, "{989C1679-12FD-47DE-8E8F-0608EDD34D30}");
        [STAThread]
        private static void Main()
        {
            // Returns true in the owning process because a mutex can be re-acquired by the thread
            // that holds it.
            if (Mutex.WaitOne(TimeSpan.Zero, true))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Add the event handler for handling UI thread exceptions to the event.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                VLog.Init();
                Application.ThreadException += Application_ThreadException;

                // Add the event handler for handling non-UI thread exceptions to the event. 
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Blocks until the main form closes, which keeps the mutex held for the process's
                // lifetime.
                Application.Run(new MainForm());
            }
            else
            {
                MessageBox.Show(Properties.Resources.Program_Main_Программа_уже_запущена_);
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            string msg = args.ExceptionObject.ToString();
            VLog.Log(msg);

            MessageBox.Show(msg);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs args)
        {
            string msg = args.Exception.ToString();
            VLog.Log(msg);

            MessageBox.Show(msg);
        }
    }
}
