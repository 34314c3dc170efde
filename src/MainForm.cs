using System;
using System.Net;
using System.Windows.Forms;

namespace Spider
{
    /// <summary>
    /// The main window. Its timer runs the cycle every HotSpiderSettings.minIntervall minutes, and
    /// with 0 the timer stays off. With onStart "T" the cycle also runs once when the window is
    /// shown.
    /// </summary>
    class MainForm : Form
    {
        private Timer timer = new Timer();

        public MainForm()
        {
            Text = "Spider";
            int minutes = Convert.ToInt32(HotSpiderSettings.minIntervall);
            if (minutes > 0)
            {
                timer.Interval = minutes * 60000;
                timer.Tick += delegate { RunCycle(); };
                timer.Start();
            }
            if (HotSpiderSettings.onStart.Equals("T"))
            {
                Shown += delegate { RunCycle(); };
            }
        }

        /// <summary>
        /// One poll of the channel. A network error is only logged, and the next tick tries again.
        /// </summary>
        public static void RunCycle()
        {
            if (!HotelInterfaceTools.DnsTestSuc(HotSpiderSettings.dnsTestName))
            {
                HotelInterfaceTools.WriteLog("Keine Verbindung: Der Name " + HotSpiderSettings.dnsTestName + " konnte nicht aufgelöst werden.");
                return;
            }
            try
            {
                HotelInterfaceTools.CheckLogFile("spider");
                HotelInterfaceTools.SendInventories();
                HotelInterfaceTools.ReceiveRooms();
                HotelInterfaceTools.ReceiveRatePlans();
                HotelInterfaceTools.ReceiveReservations();
                // Polls with no new reservation leave one log line rather than one a poll.
                string logFile = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG") + "spider.Log";
                if (HotelInterfaceTools.isLogStatus("Success", 1, "Reservierungen abfragen.", 2, logFile))
                {
                    HotelInterfaceTools.RSuccessNoResDelLastLog("Success", "Reservierungen abfragen.", logFile, 2);
                }
            }
            catch (WebException errWeb)
            {
                HotelInterfaceTools.WriteLog("Keine Verbindung zum Channel-Server, nächster Versuch beim nächsten Abruf. RuntimeError: " + errWeb.Message);
            }
        }
    }
}
