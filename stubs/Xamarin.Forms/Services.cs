// Stand-in for Xamarin.Forms (not served by any registry here): DependencyService (reads [assembly: Dependency]),
// MessagingCenter and Device (Android, main thread = the calling thread), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; private set; }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    public static class DependencyService
    {
        static readonly object s_lock = new object();
        static readonly List<Type> s_implementations = new List<Type>();
        static readonly Dictionary<Type, Type> s_explicit = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> s_globalInstances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

        static int s_fullScanAssemblyCount = -1;

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (s_lock)
            {
                Type impl = Find(typeof(T));
                int loaded = AppDomain.CurrentDomain.GetAssemblies().Length;
                if (impl == null && loaded != s_fullScanAssemblyCount)
                {
                    ScanAssemblies(true);
                    s_fullScanAssemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
                    impl = Find(typeof(T));
                }
                if (impl == null)
                    return null;
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                    return (T)Activator.CreateInstance(impl, true);
                object instance;
                if (!s_globalInstances.TryGetValue(impl, out instance))
                {
                    instance = Activator.CreateInstance(impl, true);
                    s_globalInstances[impl] = instance;
                }
                return (T)instance;
            }
        }

        // An implementor found by the interfaces it implements, like one named in [assembly: Dependency].
        public static void Register<T>() where T : class
        {
            lock (s_lock)
            {
                if (!s_implementations.Contains(typeof(T)))
                    s_implementations.Insert(0, typeof(T));
            }
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (s_lock)
                s_explicit[typeof(T)] = typeof(TImpl);
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (s_lock)
            {
                s_explicit[typeof(T)] = instance.GetType();
                s_globalInstances[instance.GetType()] = instance;
            }
        }

        static Type Find(Type target)
        {
            Type impl;
            if (s_explicit.TryGetValue(target, out impl))
                return impl;
            ScanAssemblies(false);
            foreach (var type in s_implementations)
            {
                if (target.IsAssignableFrom(type))
                    return type;
            }
            return null;
        }

        static void ScanAssemblies(bool loadReferences)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            if (loadReferences)
            {
                var seen = new HashSet<string>(assemblies.Select(a => a.FullName));
                for (int i = 0; i < assemblies.Count; i++)
                {
                    if (IsFramework(assemblies[i]))
                        continue;
                    foreach (var name in assemblies[i].GetReferencedAssemblies())
                    {
                        if (!seen.Add(name.FullName))
                            continue;
                        try
                        {
                            assemblies.Add(Assembly.Load(name));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            foreach (var assembly in assemblies)
            {
                if (!s_scanned.Add(assembly) || IsFramework(assembly) || assembly.IsDynamic)
                    continue;
                foreach (DependencyAttribute attr in assembly.GetCustomAttributes<DependencyAttribute>())
                {
                    if (attr.Implementor != null && !s_implementations.Contains(attr.Implementor))
                        s_implementations.Add(attr.Implementor);
                }
            }
        }

        static bool IsFramework(Assembly assembly)
        {
            string name = assembly.GetName().Name;
            return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft.", StringComparison.Ordinal)
                || name == "mscorlib" || name == "netstandard";
        }
    }

    public interface IMessagingCenter
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;
        void Send<TSender>(TSender sender, string message) where TSender : class;
        void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class;
        void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class;
        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;
        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }

    public class MessagingCenter : IMessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public object Source;
            public Action<object, object> Callback;
        }

        public static IMessagingCenter Instance { get; } = new MessagingCenter();

        readonly Dictionary<Tuple<string, Type, Type>, List<Subscription>> _subscriptions = new Dictionary<Tuple<string, Type, Type>, List<Subscription>>();

        // The device stand-in starts each launch as a new process would: no subscriber of an earlier run is left.
        public static void ClearSubscribers()
        {
            var center = (MessagingCenter)Instance;
            lock (center._subscriptions)
            {
                center._subscriptions.Clear();
            }
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            Instance.Send(sender, message, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            Instance.Send(sender, message);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            Instance.Subscribe(subscriber, message, callback, source);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            Instance.Subscribe(subscriber, message, callback, source);
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            Instance.Unsubscribe<TSender, TArgs>(subscriber, message);
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            Instance.Unsubscribe<TSender>(subscriber, message);
        }

        void IMessagingCenter.Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        {
            InnerSend(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        void IMessagingCenter.Send<TSender>(TSender sender, string message)
        {
            InnerSend(message, typeof(TSender), null, sender, null);
        }

        void IMessagingCenter.Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));
        }

        void IMessagingCenter.Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));
        }

        void IMessagingCenter.Unsubscribe<TSender, TArgs>(object subscriber, string message)
        {
            InnerUnsubscribe(message, typeof(TSender), typeof(TArgs), subscriber);
        }

        void IMessagingCenter.Unsubscribe<TSender>(object subscriber, string message)
        {
            InnerUnsubscribe(message, typeof(TSender), null, subscriber);
        }

        void InnerSend(string message, Type senderType, Type argType, object sender, object args)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> list;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(Tuple.Create(message, senderType, argType), out list))
                    return;
                list = list.ToList();
            }
            foreach (var subscription in list)
            {
                bool stillSubscribed;
                lock (_subscriptions)
                {
                    List<Subscription> current;
                    stillSubscribed = _subscriptions.TryGetValue(Tuple.Create(message, senderType, argType), out current) && current.Contains(subscription);
                }
                if (stillSubscribed && (subscription.Source == null || ReferenceEquals(subscription.Source, sender)))
                    subscription.Callback(sender, args);
            }
        }

        void InnerSubscribe(object subscriber, string message, Type senderType, Type argType, object source, Action<object, object> callback)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            var key = Tuple.Create(message, senderType, argType);
            lock (_subscriptions)
            {
                List<Subscription> list;
                if (!_subscriptions.TryGetValue(key, out list))
                    _subscriptions[key] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = subscriber, Source = source, Callback = callback });
            }
        }

        void InnerUnsubscribe(string message, Type senderType, Type argType, object subscriber)
        {
            lock (_subscriptions)
            {
                List<Subscription> list;
                var key = Tuple.Create(message, senderType, argType);
                if (_subscriptions.TryGetValue(key, out list))
                {
                    list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
                    if (list.Count == 0)
                        _subscriptions.Remove(key);
                }
            }
        }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        public static string RuntimePlatform { get; internal set; } = Android;

        public static TargetPlatform OS
        {
            get { return RuntimePlatform == iOS ? TargetPlatform.iOS : RuntimePlatform == Android ? TargetPlatform.Android : TargetPlatform.Other; }
        }

        public static TargetIdiom Idiom { get; internal set; } = TargetIdiom.Phone;


        // The UI thread is the one the device registered (Internals.DeviceHooks.MainThread); without one,
        // every thread counts as the UI thread and work runs at once.
        public static bool IsInvokeRequired
        {
            get
            {
                var main = Internals.DeviceHooks.MainThread;
                return main != null && System.Threading.SynchronizationContext.Current != main;
            }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsInvokeRequired)
                Internals.DeviceHooks.MainThread.Post(state => action(), null);
            else
                action();
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return true;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (!IsInvokeRequired)
                return Task.FromResult(func());
            var done = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync<Task>(funcTask).Unwrap();
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            return InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();
        }

        // The callback runs on the UI thread after each interval until it returns false.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                do
                {
                    await Task.Delay(interval).ConfigureAwait(false);
                }
                while (await InvokeOnMainThreadAsync(callback).ConfigureAwait(false));
            });
        }

        // Opening a link hands it to the device (see Internals.DeviceHooks).
        public static void OpenUri(Uri uri)
        {
            Internals.DeviceHooks.OpenUri(uri);
        }

        public static T OnPlatform<T>(T iOS, T Android, T WinPhone)
        {
            return RuntimePlatform == Device.iOS ? iOS : RuntimePlatform == Device.Android ? Android : WinPhone;
        }

        public static double GetNamedSize(NamedSize size, Element targetElement)
        {
            return GetNamedSize(size, targetElement != null ? targetElement.GetType() : typeof(Label));
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return targetElementType == typeof(Button) ? 14 : 14;
            }
        }
    }
}

namespace Xamarin.Forms.Internals
{
    // What the device program sees of Device.OpenUri: every link the app opened, in order.
    public static class DeviceHooks
    {
        static readonly List<Uri> s_opened = new List<Uri>();

        public static event EventHandler<Uri> UriOpened;

        public static IReadOnlyList<Uri> OpenedUris
        {
            get
            {
                lock (s_opened)
                    return s_opened.ToList();
            }
        }

        internal static void OpenUri(Uri uri)
        {
            lock (s_opened)
                s_opened.Add(uri);
            UriOpened?.Invoke(null, uri);
        }

        // The device's UI thread; Device.BeginInvokeOnMainThread posts to it from other threads.
        public static System.Threading.SynchronizationContext MainThread { get; set; }

        // Queues work behind what the UI thread is doing now (at once when no UI thread is registered).
        public static void Post(Action action)
        {
            var main = MainThread;
            if (main != null)
                main.Post(state => action(), null);
            else
                action();
        }

        public static void SetRuntimePlatform(string platform)
        {
            Device.RuntimePlatform = platform;
        }

        public static void SetIdiom(TargetIdiom idiom)
        {
            Device.Idiom = idiom;
        }
    }
}
