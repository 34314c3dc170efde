/*
 * Tests the exchange of rooms, rate plans and inventories with the scratch channel. Each test
 * turns on the needed flags in HotSpiderSettings, queues the channel's replies through
 * Scratch.Serve, then runs ReceiveRooms or a whole cycle. It then checks the recorded requests,
 * the XML tables written to the interface folder and the log lines. Each test gets its own
 * Scratch, and Dispose deletes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Spider.Tests
{
    public class ChannelDataTests : IDisposable
    {
        private readonly Scratch scratch = new Scratch();

        public void Dispose() { scratch.Dispose(); }

        /// <summary>
        /// Every Table element directly under the root of an XML file that the code under test
        /// wrote.
        /// </summary>
        private static XElement[] Tables(string file)
        {
            return XDocument.Load(file).Root.Elements("Table").ToArray();
        }

        [Fact]
        public void RoomsReachZimmerInfoOnlyOnSuccess()
        {
            HotSpiderSettings.rates = "T";
            // The first ReceiveRooms call gets the error reply and the second gets the success
            // reply, because Serve answers the n-th request with the n-th reply.
            scratch.Serve("<OTA_HotelDescriptiveInfoRS><Errors><Error Type=\"6\">Unbekannter HotelCode</Error></Errors></OTA_HotelDescriptiveInfoRS>",
                "<OTA_HotelDescriptiveInfoRS TimeStamp=\"2026-12-01T10:00:00\"><Success/><HotelDescriptiveContents><HotelDescriptiveContent><FacilityInfo>"
                + Scratch.Sample("data/rooms.xml") + "</FacilityInfo></HotelDescriptiveContent></HotelDescriptiveContents></OTA_HotelDescriptiveInfoRS>");

            HotelInterfaceTools.ReceiveRooms();

            Assert.False(File.Exists(scratch.IfcDir + "ZimmerInfo.xml"));
            Assert.EndsWith(", Error, Zimmer abfragen., Unbekannter HotelCode", Assert.Single(scratch.LogLines()));

            HotelInterfaceTools.ReceiveRooms();

            // Requests[1] is the second call's request, made after the failed first one.
            Assert.StartsWith("/OTA_HotelDescriptiveInfo.php\n<OTA_HotelDescriptiveInfoRQ ", scratch.Requests[1]);
            XElement[] rooms = Tables(scratch.IfcDir + "ZimmerInfo.xml");
            Assert.Equal(2, rooms.Length);
            // The first room's values, read in the order of the listed element names.
            Assert.Equal(new[] { "DZ", "2", "1", "3", "Doppelzimmer", "10", "Doppelzimmer mit Balkon", "2" },
                new[] { "ZimmerID", "Max_Erwachsene", "Max_Kinder", "Maximalbelegung", "Zimmertyp", "Anzahl", "Beschreibung", "Standardbelegung" }.Select(n => (string)rooms[0].Element(n)));
            Assert.Equal("EZ", (string)rooms[1].Element("ZimmerID"));
        }

        [Fact]
        public void TheCycleWritesARatePlanTableForEachSellableProduct()
        {
            HotSpiderSettings.rates = "T";
            // Updates stays "F" from Scratch, so the cycle makes three requests: the room query,
            // the rate plan query and the reservation poll. These three replies answer them in
            // that order.
            scratch.Serve("<OTA_HotelDescriptiveInfoRS><Success/></OTA_HotelDescriptiveInfoRS>",
                "<OTA_HotelRatePlanRS TimeStamp=\"2026-12-01T10:00:00\"><Success/>" + Scratch.Sample("data/rateplans.xml") + "</OTA_HotelRatePlanRS>",
                Scratch.Reservations());

            MainForm.RunCycle();

            Assert.Equal(new[] { "/OTA_HotelDescriptiveInfo.php", "/OTA_HotelRatePlan.php", "/OTA_HotelResNotif.php" }, scratch.Requests.Select(r => r.Split('\n')[0]));
            XElement[] plans = Tables(scratch.IfcDir + "RatePlans.xml");
            Assert.Equal(new[] { "DZ", "EZ" }, plans.Select(t => (string)t.Element("ZimmerID")));
            // plans[1] is the EZ table, so these are the second product's values.
            Assert.Equal(new[] { "true", "UEF", "2027-01-01", "2027-12-31", "EUR", "Hauptsaison", "Übernachtung mit Frühstück", "ROOM", "Einzelzimmer zum Garten" },
                new[] { "Ist_Zimmer", "PreisplanID", "von", "bis", "Waehrung", "Preisschichtbeschreibung", "Preisbeschreibung", "Typ", "Zimmerbeschreibung" }.Select(n => (string)plans[1].Element(n)));
        }

        [Fact]
        public void AfterACycleThatCantReachTheChannelTheNextSendsTheWholeInventoryWithoutItsDeclarationAndDeletesIt()
        {
            HotSpiderSettings.updates = "T";
            File.WriteAllText(scratch.IfcDir + "Inventories.xml", Scratch.Sample("Inventories.xml"));

            // No Serve has run yet, so nothing of the scratch listens on the port. localhost still
            // resolves, so the cycle gets past the DNS test and fails on the request.
            MainForm.RunCycle();

            // The failed send leaves Inventories.xml unchanged, ready for the next cycle.
            Assert.Equal(Scratch.Sample("Inventories.xml"), File.ReadAllText(scratch.IfcDir + "Inventories.xml"));
            Assert.Contains("Keine Verbindung zum Channel-Server", Assert.Single(scratch.LogLines()));
            scratch.Serve("<OTA_HotelInvCountNotifRS><Success/></OTA_HotelInvCountNotifRS>", Scratch.Reservations());

            MainForm.RunCycle();

            string request = scratch.Requests[0];
            Assert.StartsWith("/OTA_HotelInvCountNotif.php\n<OTA_HotelInvCountNotifRQ ", request);
            Assert.Contains("<Inventories HotelCode=\"\" HotelName=\"\">\r\n    <Inventory>", request);
            // Splitting on "InvTypeCode=" gives one more piece than there are matches, so 2 means
            // two Inventory entries reached the request.
            Assert.Equal(2, request.Split(new[] { "InvTypeCode=" }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain("<?xml", request);
            // The file is deleted only after the send succeeded.
            Assert.False(File.Exists(scratch.IfcDir + "Inventories.xml"));
            Assert.Contains(scratch.LogLines(), l => l.EndsWith(", Success, Verfügbarkeiten senden."));
        }
    }
}
