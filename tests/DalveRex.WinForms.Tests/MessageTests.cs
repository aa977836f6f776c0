using System.Linq;
using SKYPE4COMLib;
using Xunit;

namespace DalveRex.WinForms.Tests
{
    // Jobs 12 and 13: sending a chat message or an SMS from IPS, received chat messages to IPS.
    public class MessageTests
    {
        [Fact]
        public void SendsAChatMessage()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Set("SendMT", "dinner is ready");
                b.Set("SendMessage", true);
                Bridge.WaitFor(() => b.Skype.Messages.Any(m => m.ToHandle == "bob" && m.Body == "dinner is ready"), "chat sent to bob");
                b.WaitForVar("SendMessage", false);
                Bridge.WaitFor(() => ((string)b.Var("ReceiveMT")).Contains("dinner is ready"), "own message in ReceiveMT");
            }
        }

        [Fact]
        public void SendsAnSmsToAPhoneNumber()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Set("Username", "+4915112345678");
                b.Set("SendMT", "garage door open");
                Bridge.WaitFor(() => b.Ui(() => b.Form.tbIPS_SendMT.Text) == "garage door open", "text read");
                b.Set("SendMessage", true);
                Bridge.WaitFor(() => b.Skype.SmsMessages.Any(s => s.IsSent), "SMS sent");
                SmsMessage sms = b.Skype.SmsMessages.Single();
                Assert.Equal("+4915112345678", sms.Targets.Single().Number);
                Assert.Equal("garage door open", sms.Body);
                b.WaitForVar("SendMessage", false);
                Assert.Empty(b.Skype.Messages);
            }
        }

        [Fact]
        public void ReceivedChatGoesToIps()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Skype.ContactOnline("carol", "Carol Singer");
                b.Skype.IncomingChat("carol", "are you home?");
                Bridge.WaitFor(() => ((string)b.Var("ReceiveMT")).Contains(" --- Carol Singer --- are you home?\r\n"), "message in ReceiveMT");
                for (int i = 1; i <= 12; i++)
                {
                    b.Skype.IncomingChat("carol", "line " + i);
                }
                Bridge.WaitFor(() => ((string)b.Var("ReceiveMT")).Contains("--- line 12\r\n"), "last message in ReceiveMT");
                string block = (string)b.Var("ReceiveMT");
                Assert.DoesNotContain("are you home?", block);
                Assert.True(block.Split('\n').Length <= 11, block);
                Assert.Contains("are you home?", b.Ui(() => b.Form.tbSkype_ReceiveMT.Text));
            }
        }
    }
}
