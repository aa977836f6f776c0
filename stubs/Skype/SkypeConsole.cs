// Stand-in for the Skype client (see Skype.cs): the far side typed on standard input, one command a line, so a person
// running DalveRex against the stand-ins can make each job happen. Every event of the stand-in is echoed on standard output.
using System;
using System.Linq;
using System.Threading;

namespace SKYPE4COMLib
{
    internal static class SkypeConsole
    {
        private const string Help = "skype> online HANDLE [FULL NAME] | offline HANDLE | call HANDLE | accept | hangup | chat HANDLE TEXT | show";

        public static void Start(Skype skype)
        {
            skype.Log += line => Console.WriteLine("skype: " + line);
            Thread thread = new Thread(() => Run(skype)) { IsBackground = true, Name = "Skype stand-in console" };
            thread.Start();
        }

        private static void Run(Skype skype)
        {
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    Call last = skype.Calls.LastOrDefault();
                    switch (words[0])
                    {
                        case "online":
                            skype.ContactOnline(words[1], words.Length > 2 ? words[2] : null);
                            break;
                        case "offline":
                            skype.ContactOnline(words[1], null, false);
                            break;
                        case "call":
                            skype.IncomingCall(words[1]);
                            break;
                        case "accept":
                            skype.RemoteAnswer(last);
                            break;
                        case "hangup":
                            skype.RemoteHangUp(last);
                            break;
                        case "chat":
                            skype.IncomingChat(words[1], words.Length > 2 ? words[2] : "");
                            break;
                        case "show":
                            Console.WriteLine("own status " + skype.Convert.UserStatusToText(skype.CurrentUserStatus));
                            foreach (Call c in skype.Calls)
                            {
                                Console.WriteLine("call " + c.Id + (c.Outgoing ? " to " : " from ") + c.PartnerHandle + " " + skype.Convert.CallStatusToText(c.Status));
                            }
                            foreach (ChatMessage m in skype.Messages)
                            {
                                Console.WriteLine("chat " + m.FromHandle + " -> " + m.ToHandle + ": " + m.Body);
                            }
                            foreach (SmsMessage s in skype.SmsMessages)
                            {
                                Console.WriteLine("sms to " + string.Join(",", s.Targets.Select(t => t.Number)) + ": " + s.Body);
                            }
                            break;
                        default:
                            Console.WriteLine(Help);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("skype: " + ex.Message);
                }
            }
        }
    }
}
