// Stand-in for the IP-Symcon server (see IpsServer.cs): run it as a program. Arguments create variables (ID=true or
// ID=false for a boolean, ID=text for a string); standard input takes the console's commands, so a person can flip the
// variables DalveRex watches and see what it writes back.
using System;
using System.Globalization;
using System.Threading;

namespace IPSymcon
{
    public static class Program
    {
        private const string Help = "ips> set ID true|false|TEXT | get ID | list | quit";

        public static int Main(string[] args)
        {
            int clock = 5;
            using (IpsServer server = new IpsServer())
            {
                foreach (string arg in args)
                {
                    if (arg.StartsWith("--clock=", StringComparison.Ordinal))
                    {
                        clock = int.Parse(arg.Substring(8), CultureInfo.InvariantCulture);
                        continue;
                    }
                    int eq = arg.IndexOf('=');
                    server.SetVariable(ushort.Parse(arg.Substring(0, eq), CultureInfo.InvariantCulture), Parse(arg.Substring(eq + 1)));
                }
                server.Log += line => Console.WriteLine("ips: " + line);
                server.Start();
                if (clock > 0)
                {
                    server.StartClock(clock);
                }
                Console.WriteLine("IP-Symcon stand-in on http://127.0.0.1:3773/soap/ (" + server.Variables.Count + " variables)");
                Console.WriteLine(Help);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        if (words.Length == 0)
                        {
                            continue;
                        }
                        else if (words[0] == "quit")
                        {
                            break;
                        }
                        else if (words[0] == "set")
                        {
                            server.SetVariable(ushort.Parse(words[1], CultureInfo.InvariantCulture), Parse(words.Length > 2 ? words[2] : ""));
                        }
                        else if (words[0] == "get")
                        {
                            Console.WriteLine("#" + words[1] + " = " + IpsServer.Format(server.GetVariable(ushort.Parse(words[1], CultureInfo.InvariantCulture))));
                        }
                        else if (words[0] == "list")
                        {
                            foreach (var v in server.Variables)
                            {
                                Console.WriteLine("#" + v.Key + " = " + IpsServer.Format(v.Value));
                            }
                        }
                        else
                        {
                            Console.WriteLine(Help);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ips: " + ex.Message);
                    }
                }
                if (line == null)
                {
                    // No console (started in the background): serve until killed.
                    Thread.Sleep(Timeout.Infinite);
                }
            }
            return 0;
        }

        private static object Parse(string text)
        {
            if (text == "true" || text == "false")
            {
                return text == "true";
            }
            return text;
        }
    }
}
