// Stand-in for the Android device: the app's UI thread. Like Android's main Looper it runs one message at a time,
// and await continuations of code running on it come back to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class Looper : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
        readonly Thread thread;
        int busy;

        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        // Exceptions nothing caught on the UI thread (on Android the app would crash), oldest first.
        public List<Exception> Uncaught { get; } = new List<Exception>();

        public bool IsIdle
        {
            get { return queue.Count == 0 && Volatile.Read(ref busy) == 0; }
        }

        public bool IsCurrent
        {
            get { return Thread.CurrentThread == thread; }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var item in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref busy, 1);
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception ex)
                {
                    lock (Uncaught)
                    {
                        Uncaught.Add(ex);
                    }
                    Console.Error.WriteLine("[device] uncaught on the UI thread: " + ex);
                }
                finally
                {
                    Interlocked.Exchange(ref busy, 0);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!queue.IsAddingCompleted)
            {
                queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() =>
            {
                d(state);
                return true;
            });
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Runs the function on the UI thread and returns its result; its exception is rethrown here.
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(new KeyValuePair<SendOrPostCallback, object>(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null));
                if (!done.Wait(TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The app's UI thread did not answer within 60 s.");
                }
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public void Invoke(Action action)
        {
            Invoke(() =>
            {
                action();
                return true;
            });
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }
    }
}
