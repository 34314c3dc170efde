/*
 * Keeps the program's configuration as public static strings that start with built-in defaults and
 * are overwritten by setConfiguration from a key=value file, spider.config, in the application's
 * startup folder. Flags are held as the strings "T" or "F", and counts such as roomsRes are held
 * as digit strings. SpiderRQ reads the requestor and hotel fields each time it builds a request,
 * so setConfiguration has to run before that for the file's values to appear in those requests.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Spider
{
    class HotSpiderSettings
    {
        public static string onStart = "F";
        public static string localPath = "C:\\HoRes8\\Hotel\\";
        public static string ifcPath = "C:\\HoRes8\\Hotel\\ifc\\internet\\spider\\";
        public static string oleDb = "F";
        public static string updates = "F";
        public static string rates = "F";
        public static string reservations = "F";
        public static string dBaseIV = "F";
        public static string vfp = "T";
        public static string provider = "Microsoft.Jet.OLEDB.4.0";
        public static string extProperties = "dBASE IV;";
        public static string vfpProvider = "VFPOLEDB";
        public static string extended = "";
        /// <summary>
        /// Defaults kept when the file has no non-empty Zimmer, Preise or Personen entry
        /// respectively.
        /// </summary>
        public static string roomsRes = "5";
        public static string pricesRes = "5";
        public static string personsRes = "5";
        public static string requestorID = "ExampleRequestor";
        public static string messagePassword = "MESSAGE_PASSWORD";
        public static string id_context = "HoRes";
        public static string companyName = "Example Hotel Software";
        /// <summary>
        /// Empty until the hotelCode and hotelName keys set them; until then SpiderRQ writes empty
        /// HotelCode and HotelName attributes.
        /// </summary>
        public static string hotelCode = "";
        public static string hotelName = "";
        public static string bookingChannel = "4";
        public static string minIntervall = "0";
        public static string confirm = "F";
        public static string dnsTestName = "www.google.com";
        public static string url = "https://extranet.hotel-spider.com/shared/ota/2009A/";

        /// <summary>
        /// Reads the file line by line and assigns the field whose key matches. Unknown keys and
        /// blank lines match no case and change nothing, and when a key appears twice the later
        /// line wins. A missing file makes the StreamReader constructor throw before any field
        /// changes.
        /// </summary>
        public static void setConfiguration()
        {
            string[] payload = null;
            string buf = null;
            StreamReader rdr = new StreamReader(Application.StartupPath + "\\spider.config");

            while ((buf = rdr.ReadLine()) != null)
            {
                // All that follows the first '=' is the value, so "messagePassword=a=b" yields
                // "a=b". A matching key with no '=' makes payload[1] throw.
                payload = buf.Split(new[] { '=' }, 2);

                // Keys must match exactly, case and spaces included: "URL = x" yields the key "URL
                // " and is ignored, while "Visual Foxpro" and "Extended Properties" need their
                // inner space.
                switch (payload[0])
                {
                    // Unguarded cases like this one take the value even when it is empty, so
                    // "onStart=" sets onStart to an empty string.
                    case "onStart": onStart = payload[1]; break;
                    case "localPath": localPath = payload[1]; break;
                    case "ifcPath": ifcPath = payload[1]; break;
                    // Guarded cases ignore an empty value: "OleDb=" leaves oleDb at its default
                    // "F".
                    case "OleDb": if (!payload[1].Equals("")) { oleDb = payload[1]; } break;
                    case "Updates": if (!payload[1].Equals("")) { updates = payload[1]; } break;
                    case "Rates": if (!payload[1].Equals("")) { rates = payload[1]; } break;
                    case "Reservations": if (!payload[1].Equals("")) { reservations = payload[1]; } break;
                    case "dBaseIV": if (!payload[1].Equals("")) { dBaseIV = payload[1]; } break;
                    case "Visual Foxpro": if (!payload[1].Equals("")) { vfp = payload[1]; } break;
                    case "Provider": if (!payload[1].Equals("")) { provider = payload[1]; } break;
                    case "Extended Properties": if (!payload[1].Equals("")) { extProperties = payload[1]; } break;
                    case "ProviderVFP": if (!payload[1].Equals("")) { vfpProvider = payload[1]; } break;
                    case "Extended": if (!payload[1].Equals("")) { extended = payload[1]; } break;
                    case "Zimmer": if (!payload[1].Equals("")) { roomsRes = payload[1]; } break;
                    case "Preise": if (!payload[1].Equals("")) { pricesRes = payload[1]; } break;
                    case "Personen": if (!payload[1].Equals("")) { personsRes = payload[1]; } break;
                    case "requestorID": requestorID = payload[1]; break;
                    case "messagePassword": messagePassword = payload[1]; break;
                    case "id_context": id_context = payload[1]; break;
                    case "companyName": companyName = payload[1]; break;
                    case "hotelCode": hotelCode = payload[1]; break;
                    case "hotelName": hotelName = payload[1]; break;
                    case "bookingChannel": bookingChannel = payload[1]; break;
                    // The file key for minIntervall is just "min".
                    case "min": minIntervall = payload[1]; break;
                    case "confirm": confirm = payload[1]; break;
                    case "DNSTest": dnsTestName = payload[1]; break;
                    case "URL": url = payload[1]; break;
                }
            }
            rdr.Close();
        }
    }
}
