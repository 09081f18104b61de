/*
 * Loads and applies the settings before any window exists, then runs the main form on this STA
 * thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace SAC
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            CPublic.LoadSetting();
            CPublic.RunSetting();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
