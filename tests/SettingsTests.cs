/*
 * Writes a spider.config beside the test host, runs setConfiguration and checks the values read.
 * The file is deleted in finally even when an assertion fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Spider.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void AValueKeepsAllThatFollowsTheFirstEqualsSign()
        {
            // setConfiguration reads spider.config beside the running exe, here the test host.
            string config = Application.StartupPath + "/spider.config";
            // The test stops here rather than overwrite a config file that is already there and
            // then delete it.
            Assert.False(File.Exists(config));
            try
            {
                // Both values contain "=" after the first one, and they must come back whole,
                // "ab=c" and the URL with its query.
                File.WriteAllText(config, "messagePassword=ab=c\nURL=http://127.0.0.1:1/ota?hotel=1&x=\n");

                HotSpiderSettings.setConfiguration();

                Assert.Equal("ab=c", HotSpiderSettings.messagePassword);
                Assert.Equal("http://127.0.0.1:1/ota?hotel=1&x=", HotSpiderSettings.url);
            }
            finally
            {
                File.Delete(config);
            }
        }
    }
}
