// Stand-in for the Android device: the console program. It launches the app's MainActivity against the server
// stand-in (started here on a free loopback port unless --server names one), prints the screen, and reads commands:
//   tap <x:Name or text>[#n] | type <name> <text> (a name with spaces in quotes) | pick <name> <value> | select <list> <row> | answer <button> | back |
//   scan <card number> <mm/yyyy> [name] (when the app opened the card scanner) | web [web view] <field=value&...> |
//   push <message> [url] (a push message arrives) | notification <text> (tap it in the status bar) | leave | return | screen | quit
using System;
using System.IO;

namespace DeviceStandIn
{
    public static class Program
    {
        const string Help = "commands: tap <x:Name or text>[#n for the n-th match] | type <name or \"name with spaces\"> <text> | pick <name> <value> | select <list> <row> | answer <button> | back | scan <card number> <mm/yyyy> [name] | web [web view] <field=value&...> | push <message> [url] | notification <text> | leave | return | screen | quit";

        public static int Main(string[] args)
        {
            var options = new DeviceOptions();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": options.ServerUrl = args[++i]; break;
                    case "--server-dll": options.ServerDll = args[++i]; break;
                    case "--data": options.DataDir = args[++i]; break;
                    case "--lang": options.Language = args[++i]; break;
                    case "--notification": options.LaunchExtras["messageNotification"] = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: Device [--server http://127.0.0.1:PORT] [--server-dll path/Server.dll] [--data DIR] [--lang en-US|es-MX] [--notification TEXT]");
                        return 2;
                }
            }
            using (var device = new AndroidDevice(options))
            {
                device.Launch();
                Console.WriteLine("[device] server stand-in at " + device.ServerUrl);
                Console.WriteLine(device.Screen());
                Console.WriteLine(Help);
                string line;
                while (!device.AppClosed && (line = Prompt()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    var verb = First(ref line);
                    try
                    {
                        switch (verb)
                        {
                            case "tap": device.Tap(line); break;
                            case "type": device.Type(First(ref line), line); break;
                            case "pick": device.Pick(First(ref line), line); break;
                            case "select":
                                var list = First(ref line);
                                device.Select(list, int.Parse(line));
                                break;
                            case "answer": device.Answer(line); break;
                            case "back": device.Back(); break;
                            case "scan":
                                var number = First(ref line);
                                var expiry = First(ref line).Split('/');
                                device.Scan(number, int.Parse(expiry[0]), int.Parse(expiry[1]), line.Length == 0 ? null : line);
                                break;
                            case "web":
                                var web = line.Contains(" ") ? First(ref line) : null;
                                device.WebSubmit(web, line);
                                break;
                            case "push":
                                var link = System.Text.RegularExpressions.Regex.Match(line, @"\s(https?://\S+)$");
                                device.Push("RenvaRex", link.Success ? line.Substring(0, link.Index) : line,
                                    link.Success ? new System.Collections.Generic.Dictionary<string, string> { { "url", link.Groups[1].Value } } : null);
                                break;
                            case "notification": device.OpenNotification(line); break;
                            case "leave": device.Leave(); break;
                            case "return": device.Return(); break;
                            case "screen": device.Settle(); break;
                            case "quit": return 0;
                            default: Console.WriteLine(Help); continue;
                        }
                    }
                    catch (DeviceException ex)
                    {
                        Console.WriteLine("[device] " + ex.Message);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
                    {
                        Console.WriteLine(Help);
                    }
                    Console.WriteLine(device.Screen());
                }
            }
            return 0;
        }

        static string Prompt()
        {
            Console.Write("> ");
            return Console.ReadLine();
        }

        // The first word, or a name in quotes ("Adult 1 (optional)"): an entry known only by a placeholder with spaces.
        static string First(ref string line)
        {
            line = line.Trim();
            int quote = line.StartsWith("\"") ? line.IndexOf('"', 1) : -1;
            if (quote > 0)
            {
                var quoted = line.Substring(1, quote - 1);
                line = line.Substring(quote + 1).Trim();
                return quoted;
            }
            int space = line.IndexOf(' ');
            var first = space < 0 ? line : line.Substring(0, space);
            line = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            return first;
        }
    }
}
