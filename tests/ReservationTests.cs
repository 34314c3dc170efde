/*
 * Drives ReceiveReservations against queued channel replies. It checks the CSV, the
 * Reservations.xml, the monthly log and the dBASE file that result. It also covers
 * GenerateCsvFromXml's two delimiters and the handling of an error reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Spider.Tests
{
    public class ReservationTests : IDisposable
    {
        private readonly Scratch scratch = new Scratch();

        public void Dispose() { scratch.Dispose(); }

        private string MonthlyLog()
        {
            // The monthly log path is built from the current year and month, with the month not
            // zero-padded (for example Reservations_2027-3.csv).
            return scratch.LogDir + "log/Reservations_" + DateTime.Now.Year + "/Reservations_" + DateTime.Now.Year + "-" + DateTime.Now.Month + ".csv";
        }

        [Fact]
        public void TwoReservationsReachTheCsvTheXmlAndTheMonthlyLogAndAnEmptyPollAddsNothing()
        {
            // The first poll gets R-1001 and R-1002, and the second poll gets a reply with no
            // reservation.
            scratch.Serve(Scratch.Reservations("R-1001", "R-1002"), Scratch.Reservations());

            HotelInterfaceTools.ReceiveReservations();

            string[] csv = File.ReadAllLines(scratch.LogDir + "reserv_S.csv");
            // The three lines are the header row plus one row for each reservation, and every line
            // has 217 columns.
            Assert.Equal(3, csv.Length);
            Assert.All(csv, line => Assert.Equal(217, line.Split(',').Length));
            Assert.StartsWith("ReceivedR,StatusR,I_IndxZ,I_StatZ,I_ID_Z,I_TypZ,I_DscrZ,I_I_vZ,", csv[0]);
            Assert.StartsWith("2026-12-01T10:00:00,Book,1,Book,DZ,Doppelzimmer,Doppelzimmer mit Balkon,2027-01-10,", csv[1]);
            Assert.Contains(",Jonas,Beispiel,+49 89 7654321,jonas.beispiel@example.com,Lindenweg 7,München,80331,Deutschland,", csv[2]);
            Assert.Contains(",R-1002", csv[2]);
            XElement[] tables = XDocument.Load(scratch.IfcDir + "Reservations.xml").Root.Elements("Table").ToArray();
            Assert.Equal(new[] { "Anreise gegen 18 Uhr", "Spätanreise nach 22 Uhr" }, tables.Select(t => (string)t.Element("CommentR")));
            Assert.Equal(csv, File.ReadAllLines(MonthlyLog()));
            Assert.False(File.Exists(scratch.IfcDir + "reserv_B.csv"));

            HotelInterfaceTools.ReceiveReservations();

            // The empty second poll adds nothing to the CSV or to the monthly log.
            Assert.Equal(csv, File.ReadAllLines(scratch.LogDir + "reserv_S.csv"));
            Assert.Equal(3, File.ReadAllLines(MonthlyLog()).Length);
            Assert.EndsWith(", Success, Reservierungen abfragen.", scratch.LogLines().Last());
        }

        [Fact]
        public void EachValueOfALaterRoomStayAndGuestIsUnderItsOwnColumn()
        {
            string twoStays = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../data/R-1003.xml"));
            // The R-1003 data is put before the closing HotelReservations tag, so the reply holds
            // R-1001 and then R-1003, and csv[2] is R-1003.
            scratch.Serve(Scratch.Reservations("R-1001").Replace("</HotelReservations>", twoStays + "</HotelReservations>"));

            HotelInterfaceTools.ReceiveReservations();

            string[] csv = File.ReadAllLines(scratch.LogDir + "reserv_S.csv");
            string[] header = csv[0].Split(',');
            string[] row = csv[2].Split(',');
            Assert.Equal(header.Length, row.Length);
            var expected = new[]
            {
                "II_IndxZ=2", "II_ID_Z=EZ", "II_DscrZ=Einzelzimmer zum Hof", "II_I_vZ=2027-03-01", "II_I_DZ=255.00", "II_II_vZ=",
                "II_GAnzZ=1", "II_OvStZ=P3N", "II_bisZ=2027-03-04", "II_vonZ=2027-03-01", "II_TAZ=255.00", "II_HotCZ=DEMO1",
                "II_naP=David", "II_suP=Probe", "II_teP=+43 1 333444", "II_emP=david.probe@example.com",
                "II_stP=Ringstraße 9", "II_ciP=Wien", "II_ziP=1010", "II_laP=Österreich", "III_naP=", "I_RIDTypR=14", "I_ResNumR=R-1003"
            };
            // Each check is built as "name=value" from the header index, so a failure shows which
            // column is wrong. A missing name gives index -1 and throws.
            Assert.Equal(expected, expected.Select(e => e.Split('=')[0]).Select(h => h + "=" + row[Array.IndexOf(header, h)]));
        }

        /// <summary>
        /// The field names of a dBASE file and its records, each value without its padding.
        /// </summary>
        private static string[][] ReadDbf(string file, out string[] fields)
        {
            byte[] dbf = File.ReadAllBytes(file);
            // The header length is stored at offset 8, the record length at 10 and the record
            // count at 4. The descriptor count removes the 32-byte header and the end byte. For
            // example, 217 fields make a header of 32 + 32·217 + 1 = 6977 bytes, and (6977 − 33) /
            // 32 = 217.
            int headerLength = BitConverter.ToUInt16(dbf, 8);
            int recordLength = BitConverter.ToUInt16(dbf, 10);
            int[] at = Enumerable.Range(0, (headerLength - 33) / 32).Select(i => 32 + 32 * i).ToArray();
            fields = at.Select(a => Encoding.ASCII.GetString(dbf, a, 11).TrimEnd('\0')).ToArray();
            return Enumerable.Range(0, BitConverter.ToInt32(dbf, 4)).Select(r =>
            {
                // The extra 1 skips each record's deletion flag. Each field then moves the offset
                // on by its width (byte 16 of its descriptor) and reads that many bytes back,
                // without the trailing spaces.
                int offset = headerLength + r * recordLength + 1;
                return at.Select(a => { offset += dbf[a + 16]; return Encoding.GetEncoding("iso-8859-1").GetString(dbf, offset - dbf[a + 16], dbf[a + 16]).TrimEnd(); }).ToArray();
            }).ToArray();
        }

        [Fact]
        public void NewReservationsBecomeRecordsOfTheDbfWithTheCsvHeaderAsFields()
        {
            // Both flags on make each poll append its reservations to reserv_S.dbf. The two polls
            // add one record each.
            HotSpiderSettings.oleDb = "T";
            HotSpiderSettings.reservations = "T";
            scratch.Serve(Scratch.Reservations("R-1001"), Scratch.Reservations("R-1002"));

            HotelInterfaceTools.ReceiveReservations();
            HotelInterfaceTools.ReceiveReservations();

            string[] csv = File.ReadAllLines(scratch.LogDir + "reserv_S.csv");
            string[] fields;
            string[][] records = ReadDbf(scratch.LogDir + "reserv_S.dbf", out fields);
            Assert.Equal(csv[0].Split(','), fields);
            Assert.Equal(2, records.Length);
            Assert.Equal(csv[1].Split(','), records[0]);
            Assert.Equal(csv[2].Split(','), records[1]);
            Assert.Contains("München", records[1]);
            Assert.False(File.Exists(scratch.IfcDir + "reserv_B.csv"));
        }

        [Fact]
        public void EachCsvValueButTheLastOfItsRowGetsTheDelimiterAndItsOwnColumnsPadding()
        {
            // Column B holds values of one and of twenty characters. The first A value is the text
            // "C".
            string xml = "<SpiderData><Table><A>C</A><B>x</B><C>z</C></Table><Table><A>x</A><B>x</B><C>z</C></Table>"
                + "<Table><A>y</A><B>twenty characters ok</B><C>z</C></Table></SpiderData>";
            string csv = scratch.Root + "out.csv";

            HotelInterfaceTools.GenerateCsvFromXml(xml, csv, false);
            Assert.Equal(new[] { "A,B,C", "C,x,z", "x,x,z", "y,twenty characters ok,z" }, File.ReadAllLines(csv));

            // With true, each value gets a tab and its column's padding, and the last value of a
            // row gets neither. A one-character B value is followed by three tabs, while the
            // twenty-character value is followed by one.
            HotelInterfaceTools.GenerateCsvFromXml(xml, csv, true);
            Assert.Equal(new[] { "A\tB\t\t\tC", "C\tx\t\t\tz", "x\tx\t\t\tz", "y\ttwenty characters ok\tz" }, File.ReadAllLines(csv));
        }

        [Fact]
        public void AnErrorReplyIsLoggedAndWritesNoReservation()
        {
            scratch.Serve("<OTA_ResRetrieveRS><Errors><Error Type=\"4\">Anmeldung abgelehnt</Error></Errors></OTA_ResRetrieveRS>");

            HotelInterfaceTools.ReceiveReservations();

            // The error text from the reply ends the log line, and no reservation file is created.
            Assert.EndsWith(", Error, Reservierungen abfragen., Anmeldung abgelehnt", Assert.Single(scratch.LogLines()));
            Assert.False(File.Exists(scratch.LogDir + "reserv_S.csv"));
            Assert.False(File.Exists(scratch.IfcDir + "Reservations.xml"));
        }
    }
}
