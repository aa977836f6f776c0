using System.Linq;
using SKYPE4COMLib;
using Xunit;

namespace DalveRex.WinForms.Tests
{
    // Jobs 6, 7 and 8: attaching to Skype, own online status from IPS, who is online to IPS.
    public class SkypeTests
    {
        [Fact]
        public void AttachesToTheSkypeClient()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Assert.True(b.Skype.Client.IsRunning);
                Assert.Equal("connected", b.Ui(() => b.Form.lbSkype_Status.Text));
                Assert.Contains("ATTACHSUCCESS", b.Ui(() => b.Form.tbSkype_Status.Text));
                Assert.Equal("cusOffline", Bridge.State(b.Skype, "CurrentUserStatus"));
            }
        }

        [Fact]
        public void OwnOnlineStatusFollowsIps()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Set("UserOnline", true);
                Bridge.WaitFor(() => Bridge.State(b.Skype, "CurrentUserStatus") == "cusOnline", "own status ONLINE");
                b.Set("UserOnline", false);
                Bridge.WaitFor(() => Bridge.State(b.Skype, "CurrentUserStatus") == "cusOffline", "own status OFFLINE");
            }
        }

        [Fact]
        public void ReportsWhoIsOnline()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Skype.ContactOnline("bob", "Bob Builder");
                b.WaitForVar("WhoIsOnline", "Bob Builder [ bob ]\r\n");
                b.Skype.ContactOnline("carol", "Carol Singer");
                b.WaitForVar("WhoIsOnline", "Bob Builder [ bob ]\r\nCarol Singer [ carol ]\r\n");
                b.Skype.ContactOnline("bob", null, false);
                b.WaitForVar("WhoIsOnline", "Carol Singer [ carol ]\r\n");
                Assert.Equal("Carol Singer [ carol ]\r\n", b.Ui(() => b.Form.tbIPS_WhoIsOnline.Text));
            }
        }
    }
}
