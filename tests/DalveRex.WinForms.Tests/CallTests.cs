using System.IO;
using System.Linq;
using SKYPE4COMLib;
using Xunit;

namespace DalveRex.WinForms.Tests
{
    // Jobs 9, 10, 11, 14 and 15: placing, answering and finishing calls, call status to IPS, playing and recording files.
    public class CallTests
    {
        private static Call PlaceCall(Bridge b)
        {
            b.Set("PlaceCall", true);
            Bridge.WaitFor(() => b.Skype.Calls.Count == 1, "a call placed");
            return b.Skype.Calls[0];
        }

        [Fact]
        public void PlacesACallToTheIpsUsername()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Call call = PlaceCall(b);
                Assert.True(call.Outgoing);
                Assert.Equal("bob", call.PartnerHandle);
                Assert.Equal("cusOnline", Bridge.State(b.Skype, "CurrentUserStatus"));
                b.WaitForVar("PlaceCall", false);
            }
        }

        [Fact]
        public void ReportsCallStatusToIps()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Call call = PlaceCall(b);
                b.WaitForVar("CS_Ringing", true);
                b.WaitForVar("WhoIsCalling", "bob [ bob ] ");
                Assert.Equal(false, b.Var("CS_Progress"));
                b.Skype.RemoteAnswer(call);
                b.WaitForVar("CS_Progress", true);
                b.WaitForVar("CS_Ringing", false);
                b.Skype.RemoteHangUp(call);
                b.WaitForVar("CS_Progress", false);
                b.WaitForVar("WhoIsCalling", "");
            }
        }

        [Fact]
        public void AnswersAnIncomingCall()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Skype.ContactOnline("carol", "Carol Singer");
                Call call = b.Skype.IncomingCall("carol");
                b.WaitForVar("CS_Ringing", true);
                b.WaitForVar("WhoIsCalling", "Carol Singer [ carol ] ");
                b.Set("AnswerCall", true);
                Bridge.WaitFor(() => Bridge.State(call, "Status") == "clsInProgress", "call answered");
                b.WaitForVar("AnswerCall", false);
                b.WaitForVar("CS_Progress", true);
            }
        }

        [Fact]
        public void FinishesTheCall()
        {
            using (Bridge b = Bridge.FromCommandLine())
            {
                Call call = PlaceCall(b);
                b.Skype.RemoteAnswer(call);
                b.WaitForVar("CS_Progress", true);
                b.Set("FinishCall", true);
                Bridge.WaitFor(() => Bridge.State(call, "Status") == "clsFinished", "call finished");
                b.WaitForVar("FinishCall", false);
                b.WaitForVar("CS_Progress", false);
            }
        }

        [Fact]
        public void PlaysAFileIntoTheCall()
        {
            string wav = Path.GetTempFileName();
            File.WriteAllBytes(wav, new byte[4000]);
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Set("PlayFile", wav);
                b.Set("SetPlayFile", true);
                Assert.Equal("No aktive call", b.CloseDialog());
                b.WaitForVar("SetPlayFile", false);
                Call call = PlaceCall(b);
                b.Skype.RemoteAnswer(call);
                b.WaitForVar("CS_Progress", true);
                b.Set("SetPlayFile", true);
                Bridge.WaitFor(() => call.PlayedFiles.Contains(wav), "file played into the call");
                b.WaitForVar("SetPlayFile", false);
            }
            File.Delete(wav);
        }

        [Fact]
        public void RecordsTheCallToAFile()
        {
            string wav = Path.Combine(Path.GetTempPath(), "dalverex-rec-" + System.Guid.NewGuid().ToString("N") + ".wav");
            using (Bridge b = Bridge.FromCommandLine())
            {
                b.Set("RecFile", wav);
                Call call = b.Skype.IncomingCall("carol");
                b.WaitForVar("CS_Ringing", true);
                b.Set("AnswerCall", true);
                b.WaitForVar("CS_Progress", true);
                b.Set("SetRecFile", true);
                Bridge.WaitFor(() => File.Exists(wav), "recording started");
                Assert.Equal(true, b.Var("SetRecFile"));
                b.Skype.RemoteHangUp(call);
                b.WaitForVar("SetRecFile", false);
                b.WaitForVar("CS_Progress", false);
            }
            Assert.Equal("RIFF", new string(File.ReadAllBytes(wav).Take(4).Select(x => (char)x).ToArray()));
            File.Delete(wav);
        }
    }
}
