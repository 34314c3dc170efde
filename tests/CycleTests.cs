/*
 * Runs MainForm.RunCycle against the scratch channel. It checks the requests that reach it and the
 * log lines that stay. All tests share the static HotSpiderSettings, so the assembly attribute
 * makes them run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spider.Tests
{
    public class CycleTests : IDisposable
    {
        private readonly Scratch scratch = new Scratch();

        public void Dispose() { scratch.Dispose(); }

        [Fact]
        public void CyclePostsTheReadRequestToTheConfiguredChannelAndLogsTheReply()
        {
            HotSpiderSettings.requestorID = "cycle-requestor";
            scratch.Serve(Scratch.Reservations());

            MainForm.RunCycle();

            // Only one request is made, because Scratch leaves updates and rates at "F".
            Assert.StartsWith("/OTA_HotelResNotif.php\n<OTA_ReadRQ ", Assert.Single(scratch.Requests));
            Assert.Contains("ID=\"cycle-requestor\"", scratch.Requests[0]);
            Assert.EndsWith(", Success, Reservierungen abfragen.", Assert.Single(scratch.LogLines()));
        }

        [Fact]
        public void RepeatedPollsWithNothingNewLeaveOneLogLine()
        {
            scratch.Serve(Scratch.Reservations());

            // Each poll reaches the channel, but the empty replies leave one success line, not
            // three.
            for (int i = 0; i < 3; i++) MainForm.RunCycle();

            Assert.Equal(3, scratch.Requests.Count);
            Assert.EndsWith(", Success, Reservierungen abfragen.", Assert.Single(scratch.LogLines()));
        }

        [Fact]
        public void UnreachableChannelIsLoggedAndLeftToTheNextTick()
        {
            // Without Serve the request fails and the WebException is logged. The second run then
            // fails the DNS test and is logged before any request.
            MainForm.RunCycle();
            HotSpiderSettings.dnsTestName = "no-such-host.invalid";
            MainForm.RunCycle();

            string[] log = scratch.LogLines();
            Assert.Equal(2, log.Length);
            Assert.Contains("Keine Verbindung zum Channel-Server", log[0]);
            Assert.Contains("no-such-host.invalid", log[1]);
        }
    }
}
