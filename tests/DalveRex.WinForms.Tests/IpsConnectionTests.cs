using Xunit;

namespace DalveRex.WinForms.Tests
{
    // Jobs 3, 4 and 5: connecting to IP-Symcon, watching its variables (with the watchdog) and reconnecting.
    public class IpsConnectionTests
    {
        [Fact]
        public void ConnectReadsInputsAndResetsTriggers()
        {
            using (Bridge b = Bridge.FromCommandLine(seed: ips =>
            {
                ips.SetVariable(Bridge.Id("SendMT"), "good morning");
                ips.SetVariable(Bridge.Id("PlayFile"), "/tmp/doorbell.wav");
                ips.SetVariable(Bridge.Id("AnswerCall"), true);
                ips.SetVariable(Bridge.Id("CS_Ringing"), true);
                ips.SetVariable(Bridge.Id("SetRecFile"), true);
            }))
            {
                Assert.Equal("good morning", b.Ui(() => b.Form.tbIPS_SendMT.Text));
                Assert.Equal("/tmp/doorbell.wav", b.Ui(() => b.Form.tbIPS_PlayFile.Text));
                Assert.Equal(false, b.Var("AnswerCall"));
                Assert.Equal(false, b.Var("CS_Ringing"));
                Assert.Equal(false, b.Var("SetRecFile"));
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbIPS_Status.Text) == "connected", "IPS connected");
                Assert.False(b.Ui(() => b.Form.btReconnect.Enabled));
            }
        }

        [Fact]
        public void WatchesVariablesUntilTheWatchdogFires()
        {
            using (Bridge b = Bridge.FromCommandLine(clockSeconds: 0))
            {
                b.Set("Username", "carol");
                Bridge.WaitFor(() => b.Ui(() => b.Form.tbIPS_Username.Text) == "carol", "Username followed");
                Assert.Equal("connected", b.Ui(() => b.Form.lbIPS_Status.Text));
                b.Ui(() => b.Form.tbWatchDogTime.Text = "2");
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbIPS_Status.Text) == "not connected", "watchdog fired", 6000);
                Assert.True(b.Ui(() => b.Form.btReconnect.Enabled));
            }
        }

        [Fact]
        public void ReconnectsWhenTheServerIsBack()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbIPS_Status.Text) == "connected", "IPS connected");
                Assert.Equal("1", b.Ui(() => b.Form.lbRC_Counter.Text));
                b.Ips.Dispose();
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbIPS_Status.Text) == "not connected", "connection lost");
                Assert.True(b.Ui(() => b.Form.btReconnect.Enabled));
                b.ReplaceIps();
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbRC_Counter.Text) == "2", "second session", 12000);
                Bridge.WaitFor(() => b.Ui(() => b.Form.lbIPS_Status.Text) == "connected", "IPS connected again");
                Assert.False(b.Ui(() => b.Form.btReconnect.Enabled));
                b.Set("Username", "dave");
                Bridge.WaitFor(() => b.Ui(() => b.Form.tbIPS_Username.Text) == "dave", "Username followed after reconnect");
            }
        }
    }
}
