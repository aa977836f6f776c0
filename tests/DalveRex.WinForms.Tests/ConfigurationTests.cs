using System.Windows.Forms;
using DalveRex.My;
using Xunit;

namespace DalveRex.WinForms.Tests
{
    // Jobs 1, 2, 16 and 17: configuration from the settings or the command line, settings saved at close, minimised start.
    public class ConfigurationTests
    {
        [Fact]
        public void StartsFromSavedSettings()
        {
            Bridge.ConfigureSettings();
            MySettingsProperty.Settings.Save();
            MySettingsProperty.Settings.IPS_IDPlaceCall = 0;
            MySettingsProperty.Settings.Reload();
            using (Bridge b = Bridge.FromSettings())
            {
                Assert.Empty(b.StartDialogs);
                Assert.Equal("127.0.0.1", b.Ui(() => b.Form.tbIPS_IPAdress.Text));
                Assert.Equal("103", b.Ui(() => b.Form.tbIPS_IDPlaceCall.Text));
                Assert.Equal("116", b.Ui(() => b.Form.tbIPS_IDSetRecFile.Text));
                Assert.Equal("bob", b.Ui(() => b.Form.tbIPS_Username.Text));
                Assert.Equal(1, b.Ips.SessionCount);
            }
        }

        [Fact]
        public void CommandLineConfiguresTheConnection()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Assert.Equal(new[] { "IPS Connection installed successfully" }, b.StartDialogs);
                Assert.Equal("102", b.Ui(() => b.Form.tbIPS_IDUserOnline.Text));
                Assert.Equal("112", b.Ui(() => b.Form.tbIPS_IDWhoIsCalling.Text));
                Assert.Equal("bob", b.Ui(() => b.Form.tbIPS_Username.Text));
                Assert.Equal(1, b.Ips.SessionCount);
            }
        }

        [Fact]
        public void WrongCommandLineIsReported()
        {
            using (Bridge b = Bridge.FromCommandLine("127.0.0.1,101,102"))
            {
                Assert.Equal(2, b.StartDialogs.Count);
                Assert.StartsWith("Program Arguments are wrong", b.StartDialogs[0]);
                Assert.Equal("IPS Connection installed successfully", b.StartDialogs[1]);
            }
        }

        [Fact]
        public void SettingsAreSavedAtClose()
        {
            MySettings s = MySettingsProperty.Settings;
            s.IPS_IDRecFile = 0;
            s.IPS_IPAdress = "127.0.0.1";
            s.MiniStartup = true;
            s.Save();
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Close();
            }
            s.IPS_IDRecFile = 0;
            s.Reload();
            Assert.Equal(115, s.IPS_IDRecFile);
            Assert.Equal(101, s.IPS_IDUsername);
            Assert.Equal("127.0.0.1", s.IPS_IPAdress);
            Assert.False(s.MiniStartup);
        }

        // Mono maps the window Normal whatever Load asked for (and Xvfb has no window manager to iconify it), so what
        // can be seen of job 17 here is the option taken from the settings and the tray menu that ends the program.
        [Fact]
        public void MinimiseAtStartOptionAndTrayMenu()
        {
            Bridge.ConfigureSettings(miniStartup: true);
            Bridge b = Bridge.FromSettings();
            try
            {
                Assert.True(b.Ui(() => b.Form.cbMiniStartup.Checked));
                Assert.True(b.Ui(() => b.Form.DalveRex_NotifyIcon.Visible));
                b.Ui(() => b.Form.DalveRex_Close.PerformClick());
                Assert.True(b.Ended.WaitOne(10000), "tray menu Close DalveRex ended the program");
                MySettingsProperty.Settings.MiniStartup = false;
                MySettingsProperty.Settings.Reload();
                Assert.True(MySettingsProperty.Settings.MiniStartup);
            }
            finally
            {
                b.Dispose();
                Bridge.ConfigureSettings(miniStartup: false);
            }
        }
    }
}
