/*
 * Starts the application: it reads two app settings, builds the shared web-service connection,
 * then runs the main form on the UI thread. The static fields are process-wide state, and the
 * forms reach the service through gConnectionWSR.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Configuration;
using System.Net.NetworkInformation;
using Mercury.WsCommon;
using CYREVIA.Finger.FingerReader;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CYREVIA.Finger.Collector
{
    internal static class Program
    {
        public static string gUrlWsConnwction;
        public static CYREVIA.Finger.WSRConnection.WsrConnection gConnectionWSR;
        public static bool gEnabledRecordCard = false;
        public static bool gNewAppFinger = false;
        public static bool gUsebiocalKeycold = false;
        public static byte[] gDynamicSectors = null;
        public static string gCONTINGENCYAUTHUSER = null;
        public static int gCiAppSeqNbr = 0;

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Convert.ToBoolean of a missing key (null) gives false, so record-card support is off
            // unless the setting says otherwise.
            gEnabledRecordCard = Convert.ToBoolean(ConfigurationSettings.AppSettings["EnabledRecordCard"]);
            // A missing WebServiceConection key throws here, before any form exists, because
            // ToString is called on null.
            gUrlWsConnwction = ConfigurationSettings.AppSettings["WebServiceConection"].ToString();
            gConnectionWSR = new CYREVIA.Finger.WSRConnection.WsrConnection(gUrlWsConnwction);

            // These two calls must come before the first window is created, which is why they
            // follow the setup and precede Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CollectFingerOFFLineForm());
        }
    }
}
