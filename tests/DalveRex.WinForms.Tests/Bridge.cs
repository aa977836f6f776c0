using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalveRex.My;
using IPSymcon;
using Microsoft.VisualBasic;
using SKYPE4COMLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalveRex.WinForms.Tests
{
    // One run of DalveRex: an IP-Symcon stand-in on 127.0.0.1:3773 holding the 16 variables, and the program started
    // by its Program.Main on its own UI thread, as from the command line (or with no arguments: from its settings).
    internal sealed class Bridge : IDisposable
    {
        // The 16 IPS variables in the order of the command line's fields 1-16; variable ids 101-116.
        public static readonly string[] Names =
        {
            "Username", "UserOnline", "PlaceCall", "FinishCall", "AnswerCall", "SendMT", "SendMessage", "ReceiveMT",
            "WhoIsOnline", "CS_Ringing", "CS_Progress", "WhoIsCalling", "PlayFile", "SetPlayFile", "RecFile", "SetRecFile"
        };

        private static readonly string[] StringVariables = { "Username", "SendMT", "ReceiveMT", "WhoIsOnline", "WhoIsCalling", "PlayFile", "RecFile" };
        // One UI thread for all runs (mono's WinForms marshals every SynchronizationContext post to the first UI thread);
        // between runs it keeps pumping so nothing posted to it waits.
        private static readonly BlockingCollection<Action> UiJobs = new BlockingCollection<Action>();
        private static readonly object UiGate = new object();
        private static Thread uiThread;
        private readonly ManualResetEvent ended = new ManualResetEvent(false);
        private readonly List<string> dialogs = new List<string>();

        private Bridge(string commandLine, int clockSeconds, Action<IpsServer> seed)
        {
            Ips = NewIps(clockSeconds, seed);
            AppDomain.CurrentDomain.SetData(Interaction.CommandKey, commandLine);
            StartUiThread();
            UiJobs.Add(() =>
            {
                try
                {
                    Program.Main();
                }
                finally
                {
                    ended.Set();
                }
            });
            try
            {
                WaitFor(() =>
                {
                    CloseDialogs();
                    Form = Application.OpenForms.OfType<global::DalveRex.DalveRex>().FirstOrDefault(f => !f.IsDisposed);
                    return Form != null && Form.IsHandleCreated && Form.oSkype != null && Ui(() => Form.lbSkype_Status.Text) == "connected" && Ips.SessionCount > 0;
                }, "DalveRex started, watching IPS and attached to Skype", 20000);
            }
            catch (Exception ex)
            {
                string state = Form == null ? "no form" : "Skype log: " + Ui(() => Form.tbSkype_Status.Text);
                Dispose();
                throw new TimeoutException(ex.Message + "; " + state + "; message boxes: " + string.Join(" | ", dialogs), ex);
            }
        }

        private static void StartUiThread()
        {
            lock (UiGate)
            {
                if (uiThread == null)
                {
                    // Each run's program is alone with IPS, as in its own process; but a run's calls may still be in
                    // flight when the next starts here, so the test process allows more than 2 connections to it.
                    ServicePointManager.DefaultConnectionLimit = 64;
                    uiThread = NewUiThread(UiJobs);
                }
            }
        }

        private static Thread NewUiThread(BlockingCollection<Action> jobs)
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                // WinForms starts up on this thread before any test thread looks at its forms.
                Application.DoEvents();
                ready.Set();
                while (true)
                {
                    Action job;
                    if (jobs.TryTake(out job, 50))
                    {
                        try
                        {
                            job();
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("DalveRex ended with " + ex);
                        }
                    }
                    else
                    {
                        Application.DoEvents();
                    }
                }
            }) { Name = "DalveRex UI", IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return thread;
        }

        public IpsServer Ips { get; private set; }

        // Set when Program.Main has returned.
        public WaitHandle Ended
        {
            get { return ended; }
        }

        public global::DalveRex.DalveRex Form { get; private set; }

        public Skype Skype
        {
            get { return Form.oSkype; }
        }

        // Texts of the message boxes closed while starting.
        public IList<string> StartDialogs
        {
            get { return dialogs; }
        }

        public static string CommandLine
        {
            get { return "127.0.0.1," + string.Join(",", Names.Select(n => Id(n).ToString())); }
        }

        public static ushort Id(string name)
        {
            int i = Array.IndexOf(Names, name);
            Assert.True(i >= 0, name);
            return (ushort)(101 + i);
        }

        public static Bridge FromCommandLine(string commandLine = null, int clockSeconds = 1, Action<IpsServer> seed = null)
        {
            return new Bridge(commandLine ?? CommandLine, clockSeconds, seed);
        }

        // Starts with no arguments, so the program takes its configuration from the settings as they are.
        public static Bridge FromSettings(int clockSeconds = 1, Action<IpsServer> seed = null)
        {
            return new Bridge("", clockSeconds, seed);
        }

        // Puts the test ids and this machine's address into the settings.
        public static void ConfigureSettings(bool miniStartup = false)
        {
            MySettings s = MySettingsProperty.Settings;
            foreach (string name in Names)
            {
                typeof(MySettings).GetProperty("IPS_ID" + name).SetValue(s, (int)Id(name));
            }
            s.MiniStartup = miniStartup;
            s.IPS_IPAdress = "127.0.0.1";
        }

        public static IpsServer NewIps(int clockSeconds = 1, Action<IpsServer> seed = null)
        {
            IpsServer ips = new IpsServer();
            foreach (string name in Names)
            {
                ips.SetVariable(Id(name), StringVariables.Contains(name) ? (object)"" : false);
            }
            ips.SetVariable(Id("Username"), "bob");
            if (seed != null)
            {
                seed(ips);
            }
            ips.Start();
            if (clockSeconds > 0)
            {
                ips.StartClock(clockSeconds);
            }
            return ips;
        }

        // A fresh IP-Symcon server on the same address (after the old one went away).
        public void ReplaceIps()
        {
            Ips = NewIps();
        }

        // The name of an enum property of a Skype object (the enums are embedded interop types of DalveRex, which
        // another assembly cannot name), e.g. State(call, "Status") == "clsInProgress".
        public static string State(object skypeObject, string property)
        {
            return skypeObject.GetType().GetProperty(property).GetValue(skypeObject).ToString();
        }

        public object Var(string name)
        {
            return Ips.GetVariable(Id(name));
        }

        // What IPS does when a user or a script changes a variable.
        public void Set(string name, object value)
        {
            Ips.SetVariable(Id(name), value);
        }

        public T Ui<T>(Func<T> read)
        {
            return (T)Form.Invoke(read);
        }

        public void Ui(Action act)
        {
            Form.Invoke(act);
        }

        public void WaitForVar(string name, object expected, int ms = 20000)
        {
            WaitFor(() => Equals(Var(name), expected), name + " = " + IpsServer.Format(expected) + " (is " + IpsServer.Format(Var(name)) + ")", ms);
        }

        public static void WaitFor(Func<bool> condition, string what, int ms = 20000)
        {
            DateTime until = DateTime.UtcNow.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException("Timed out waiting for: " + what);
                }
                Thread.Sleep(50);
            }
        }

        // Waits for a modal message box, closes it as its user would (OK) and gives back its text.
        public string CloseDialog(int ms = 20000)
        {
            int before = dialogs.Count;
            WaitFor(() => CloseDialogs() > 0 || dialogs.Count > before, "a message box", ms);
            return dialogs[before];
        }

        private int CloseDialogs()
        {
            Form[] boxes;
            try
            {
                boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && !f.IsDisposed).ToArray();
            }
            catch (InvalidOperationException)
            {
                return 0;
            }
            foreach (Form box in boxes)
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (dialogs)
                {
                    dialogs.Add(text != null ? (string)text.GetValue(box) : box.Text);
                }
                box.Invoke(new Action(() => { box.DialogResult = DialogResult.OK; box.Close(); }));
            }
            return boxes.Length;
        }

        // Stops the IPS server, lets DalveRex's watcher notice it, then closes the program as its user would (the
        // window's close box) and waits for Program.Main to return.
        public void Close()
        {
            Ips.Dispose();
            if (Form != null)
            {
                if (!ended.WaitOne(0))
                {
                    try
                    {
                        WaitFor(() => CloseDialogs() >= 0 && !Ui(() => Form.BackgroundWorker.IsBusy), "IPS watcher ended", 5000);
                    }
                    catch (TimeoutException)
                    {
                    }
                    Form.BeginInvoke(new Action(Form.Close));
                    WaitFor(() => CloseDialogs() >= 0 && ended.WaitOne(0), "DalveRex ended", 15000);
                }
                // A watcher that ends after its window closed still starts the window's reconnect timer (the process
                // would have ended by then); stop it, now and whenever the watcher ends later (the program's own handler,
                // subscribed first, starts it first), before the next run's IPS opens, so it cannot connect to that one.
                global::DalveRex.DalveRex form = Form;
                ManualResetEvent stopped = new ManualResetEvent(false);
                UiJobs.Add(() =>
                {
                    form.BackgroundWorker.RunWorkerCompleted += (sender, e) => form.Reconn_delay.Stop();
                    form.Reconn_delay.Stop();
                    stopped.Set();
                });
                stopped.WaitOne(15000);
            }
        }

        public void Dispose()
        {
            try
            {
                Close();
            }
            finally
            {
                AppDomain.CurrentDomain.SetData(Interaction.CommandKey, null);
            }
        }
    }
}
