/*
 * Starts the Windows Forms app and runs Form1 as its main window.
 */
using System;
using System.Windows.Forms;

namespace UpdateInternet
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until Form1 closes; then Main returns.
            Application.Run(new Form1());
        }
    }
}
