// Stand-in for the IP-Symcon server (IPS, not available here): the two SOAP interfaces DalveRex calls,
// IIPSVariableManager (read/write boolean and string variables) and IIPSSOAPServer (sessions that collect the server's
// messages), rpc/encoded as IPS serves them on http://<ip>:3773/soap/<Interface>, on 127.0.0.1 only. Every variable
// update queues a VM_UPDATE (10603) message into each session; a session's messages are fetched with
// GetSessionMessages, which waits up to a second for one to arrive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace IPSymcon
{
    public class IpsServer : IDisposable
    {
        public const int VM_UPDATE = 10603;
        private const string SoapEnv = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly object gate = new object();
        private readonly Dictionary<ushort, object> variables = new Dictionary<ushort, object>();
        private readonly Dictionary<string, Queue<object[]>> sessions = new Dictionary<string, Queue<object[]>>();
        private readonly HttpListener listener = new HttpListener();
        private Timer heartbeat;
        private bool stopped;
        private int serving;

        public IpsServer(int port = 3773)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        // Raised with a line for each call a client makes.
        public event Action<string> Log;

        public int SessionCount
        {
            get { lock (gate) { return sessions.Count; } }
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Listen) { IsBackground = true, Name = "IPS stand-in" };
            thread.Start();
        }

        // Updates variable 1 (a clock, as an IPS script would keep one) every so many seconds, so sessions keep getting messages.
        public void StartClock(int seconds)
        {
            heartbeat = new Timer(_ => SetVariable(1, DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)), null, 0, seconds * 1000);
        }

        // Stops: calls in progress are answered with a fault before the listener closes.
        public void Dispose()
        {
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
            if (heartbeat != null)
            {
                heartbeat.Dispose();
            }
            DateTime until = DateTime.UtcNow.AddSeconds(3);
            while (Volatile.Read(ref serving) > 0 && DateTime.UtcNow < until)
            {
                Thread.Sleep(20);
            }
            listener.Close();
        }

        // Creates or updates a variable (bool or string) as the IPS console would, and tells every session.
        public void SetVariable(ushort id, object value)
        {
            lock (gate)
            {
                variables[id] = value;
                int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                foreach (Queue<object[]> queue in sessions.Values)
                {
                    queue.Enqueue(new object[] { now, id, VM_UPDATE, value });
                }
                Monitor.PulseAll(gate);
            }
        }

        public object GetVariable(ushort id)
        {
            lock (gate)
            {
                object value;
                return variables.TryGetValue(id, out value) ? value : null;
            }
        }

        public IDictionary<ushort, object> Variables
        {
            get { lock (gate) { return new SortedDictionary<ushort, object>(variables); } }
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string body;
            int status = 200;
            Interlocked.Increment(ref serving);
            try
            {
                if (stopped)
                {
                    throw new IpsFault("Server shutting down");
                }
                string path = context.Request.Url.AbsolutePath;
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("s", SoapEnv);
                XmlElement call = request.SelectSingleNode("/s:Envelope/s:Body/*[1]", ns) as XmlElement;
                if (call == null)
                {
                    throw new IpsFault("No SOAP body");
                }
                Dictionary<string, string> args = call.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.LocalName, e => e.InnerText);
                string result;
                if (path == "/soap/IIPSVariableManager")
                {
                    result = VariableManager(call.LocalName, args);
                }
                else if (path == "/soap/IIPSSOAPServer")
                {
                    result = SoapServer(call.LocalName, args);
                }
                else
                {
                    throw new IpsFault("Unknown interface " + path);
                }
                body = "<NS1:" + call.LocalName + "Response xmlns:NS1=\"" + call.NamespaceURI + "\" xmlns:NS2=\"urn:UIPSTypes\">" + result + "</NS1:" + call.LocalName + "Response>";
            }
            catch (Exception ex)
            {
                status = 500;
                body = "<SOAP-ENV:Fault><faultcode>SOAP-ENV:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></SOAP-ENV:Fault>";
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"" + SoapEnv
                    + "\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\">"
                    + "<SOAP-ENV:Body SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" + body + "</SOAP-ENV:Body></SOAP-ENV:Envelope>");
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client has gone
            }
            finally
            {
                Interlocked.Decrement(ref serving);
            }
        }

        private string VariableManager(string method, Dictionary<string, string> args)
        {
            ushort id = ushort.Parse(args["ID"], CultureInfo.InvariantCulture);
            object value = GetVariable(id);
            if (value == null)
            {
                throw new IpsFault("Variable #" + id + " does not exist");
            }
            switch (method)
            {
                case "ReadVariableBoolean":
                    return Return(Typed<bool>(id, value, "Boolean"));
                case "ReadVariableString":
                    return Return(Typed<string>(id, value, "String"));
                case "WriteVariableBoolean":
                    Typed<bool>(id, value, "Boolean");
                    Write(id, XmlConvert.ToBoolean(args["Value"]));
                    return "";
                case "WriteVariableString":
                    Typed<string>(id, value, "String");
                    Write(id, args.ContainsKey("Value") ? args["Value"] : "");
                    return "";
                default:
                    throw new IpsFault("Unknown method " + method);
            }
        }

        private string SoapServer(string method, Dictionary<string, string> args)
        {
            switch (method)
            {
                case "StartSession":
                    string sid = Guid.NewGuid().ToString("N");
                    lock (gate)
                    {
                        // With the exclude filter and nothing excluded a session gets every message; with the include
                        // filter and nothing included it gets none.
                        sessions[sid] = args["FilterType"] == "ftExcludeFilter" ? new Queue<object[]>() : null;
                    }
                    OnLog("session " + sid + " started (" + args["FilterType"] + ")");
                    return Return(sid);
                case "GetSessionMessages":
                    return "<return xsi:type=\"SOAP-ENC:Array\" SOAP-ENC:arrayType=\"NS2:TIPSMessage[]\">"
                        + string.Concat(Fetch(args["SessionID"]).Select(m =>
                            "<item xsi:type=\"NS2:TIPSMessage\"><TimeStamp xsi:type=\"xsd:int\">" + m[0] + "</TimeStamp><SenderID xsi:type=\"xsd:unsignedShort\">" + m[1]
                            + "</SenderID><Message xsi:type=\"xsd:int\">" + m[2] + "</Message><Data" + Value(m[3]) + "</Data></item>"))
                        + "</return>";
                default:
                    throw new IpsFault("Unknown method " + method);
            }
        }

        private List<object[]> Fetch(string sid)
        {
            lock (gate)
            {
                Queue<object[]> queue;
                if (!sessions.TryGetValue(sid, out queue))
                {
                    throw new IpsFault("Session " + sid + " does not exist");
                }
                DateTime until = DateTime.UtcNow.AddSeconds(1);
                while (!stopped && (queue == null || queue.Count == 0) && DateTime.UtcNow < until)
                {
                    Monitor.Wait(gate, until - DateTime.UtcNow);
                }
                if (stopped)
                {
                    throw new IpsFault("Server shutting down");
                }
                List<object[]> messages = queue == null ? new List<object[]>() : queue.ToList();
                if (queue != null)
                {
                    queue.Clear();
                }
                return messages;
            }
        }

        private void Write(ushort id, object value)
        {
            SetVariable(id, value);
            OnLog("#" + id + " := " + Format(value));
        }

        private static T Typed<T>(ushort id, object value, string typeName)
        {
            if (!(value is T))
            {
                throw new IpsFault("Variable #" + id + " is not of type " + typeName);
            }
            return (T)value;
        }

        private static string Return(object value)
        {
            return "<return" + Value(value) + "</return>";
        }

        private static string Value(object value)
        {
            return value is bool
                ? " xsi:type=\"xsd:boolean\">" + XmlConvert.ToString((bool)value)
                : " xsi:type=\"xsd:string\">" + SecurityElement.Escape((string)value);
        }

        public static string Format(object value)
        {
            return value is string ? "\"" + value + "\"" : (value == null ? "(none)" : value.ToString().ToLowerInvariant());
        }

        private void OnLog(string line)
        {
            Log?.Invoke(line);
        }

        private class IpsFault : Exception
        {
            public IpsFault(string message) : base(message)
            {
            }
        }
    }
}
