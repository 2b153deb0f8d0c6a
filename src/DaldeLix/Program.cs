/*
 * Starts the Windows Forms application: enables visual styles, then runs MainForm unless it was
 * already disposed during construction.
 */
using System;
using System.Windows.Forms;

namespace DaldeLix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm theForm = new MainForm();
            if( theForm != null && theForm.IsDisposed == false )
                Application.Run(theForm);
        }
    }
}
