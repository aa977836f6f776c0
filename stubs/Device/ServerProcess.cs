// Stand-in for the Android device: starts the server stand-in (stubs/Server) on a free loopback port as a child process.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class ServerProcess : IDisposable
    {
        Process process;

        public string Url { get; private set; }

        readonly System.Collections.Generic.List<string> output = new System.Collections.Generic.List<string>();

        // What the server printed so far (e.g. the requests it recorded), oldest first.
        public string[] Output
        {
            get { lock (output) return output.ToArray(); }
        }

        // Where the build put Server.dll (stubs/Server/bin/...), unless named.
        public static string DefaultServerDll
        {
            get
            {
                var meta = typeof(ServerProcess).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "ServerDll");
                return meta == null ? null : meta.Value;
            }
        }

        public static ServerProcess Start(string serverDll = null)
        {
            serverDll = serverDll ?? DefaultServerDll;
            if (serverDll == null || !File.Exists(serverDll))
            {
                throw new FileNotFoundException("The server stand-in is not built: run `dotnet build stubs/Server` first.", serverDll);
            }
            int port = FreePort();
            var url = "http://127.0.0.1:" + port;
            var info = new ProcessStartInfo("dotnet")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Path.GetDirectoryName(serverDll)
            };
            info.ArgumentList.Add(serverDll);
            info.ArgumentList.Add("--urls");
            info.ArgumentList.Add(url);
            var server = new ServerProcess { Url = url, process = Process.Start(info) };
            server.process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (server.output) server.output.Add(e.Data); };
            server.process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
            server.process.BeginOutputReadLine();
            server.process.BeginErrorReadLine();
            server.WaitUntilListening(TimeSpan.FromSeconds(60));
            return server;
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        void WaitUntilListening(TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                while (DateTime.UtcNow < until)
                {
                    if (process.HasExited)
                    {
                        throw new InvalidOperationException("The server stand-in exited with code " + process.ExitCode + ".");
                    }
                    try
                    {
                        client.GetAsync(Url + "/").GetAwaiter().GetResult();
                        return;
                    }
                    catch (HttpRequestException)
                    {
                    }
                    catch (System.Threading.Tasks.TaskCanceledException)
                    {
                    }
                    Thread.Sleep(200);
                }
            }
            throw new TimeoutException("The server stand-in did not listen on " + Url + ".");
        }

        public void Dispose()
        {
            if (process != null && !process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit(5000);
            }
            process?.Dispose();
            process = null;
        }
    }
}
