using System;
using System.Windows.Forms;

namespace Spider
{
    static class Program
    {
        /// <summary>
        /// Reads spider.config beside the exe, then runs the main window until it is closed.
        /// </summary>
        [STAThread]
        static void Main()
        {
            HotSpiderSettings.setConfiguration();
            Application.Run(new MainForm());
        }
    }
}
