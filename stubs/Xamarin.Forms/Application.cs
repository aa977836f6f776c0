// Stand-in for Xamarin.Forms (not served by any registry here): Application (Current, MainPage, the modal stack,
// Properties kept in memory, Resources, lifecycle), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        static Application s_current;

        readonly List<Page> _modalStack = new List<Page>();
        Dictionary<string, object> _properties;
        ResourceDictionary _resources;
        Page _mainPage;

        public Application()
        {
            Current = this;
            // Resources added later (even after MainPage is set) still reach implicit styles and dynamic resources.
            ResourceDictionary.AnyValuesChanged += (sender, e) =>
            {
                if (Current == this)
                    ResourcesChangedInTree();
            };
        }

        public static Application Current
        {
            get { return s_current; }
            set { s_current = value; }
        }


        public Page MainPage
        {
            get { return _mainPage; }
            set
            {
                if (_mainPage == value)
                    return;
                OnPropertyChanging();
                // As on Android, a new main page replaces the whole navigation model: modal pages go too.
                TopPage?.SendDisappearing();
                foreach (var modal in _modalStack.ToList())
                    RemoveLogicalChild(modal);
                _modalStack.Clear();
                var old = _mainPage;
                if (old != null)
                    RemoveLogicalChild(old);
                _mainPage = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        // Read once from the platform's IDeserializer (if one is registered), then kept in memory.
        public IDictionary<string, object> Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = new Dictionary<string, object>();
                    var deserializer = DependencyService.Get<Internals.IDeserializer>();
                    if (deserializer != null)
                    {
                        var stored = deserializer.DeserializePropertiesAsync().GetAwaiter().GetResult();
                        if (stored != null)
                        {
                            foreach (var pair in stored)
                                _properties[pair.Key] = pair.Value;
                        }
                    }
                }
                return _properties;
            }
        }

        // Hands the properties to the platform's IDeserializer (if one is registered) to keep on disk.
        public Task SavePropertiesAsync()
        {
            var deserializer = DependencyService.Get<Internals.IDeserializer>();
            return deserializer != null ? deserializer.SerializePropertiesAsync(Properties) : Task.CompletedTask;
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null)
                    _resources = new ResourceDictionary();
                return _resources;
            }
            set
            {
                _resources = value;
                ResourcesChangedInTree();
            }
        }

        internal override ResourceDictionary OwnResources
        {
            get { return _resources; }
        }

        // The device runs in the light theme.
        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Light; }
        }

        internal IReadOnlyList<Page> ModalPages
        {
            get { return _modalStack.ToList(); }
        }

        Page TopPage
        {
            get { return _modalStack.Count > 0 ? _modalStack[_modalStack.Count - 1] : _mainPage; }
        }

        internal Task PushModal(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (_modalStack.Contains(page))
                throw new InvalidOperationException("The page is already on the modal stack.");
            var previous = TopPage;
            _modalStack.Add(page);
            AddLogicalChild(page);
            previous?.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            if (_modalStack.Count == 0)
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = _modalStack[_modalStack.Count - 1];
            page.SendDisappearing();
            _modalStack.RemoveAt(_modalStack.Count - 1);
            RemoveLogicalChild(page);
            TopPage?.SendAppearing();
            return Task.FromResult(page);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        // Called by the platform host (activity start, pause, resume).
        public void SendStart()
        {
            OnStart();
        }

        public void SendSleep()
        {
            TopPage?.SendDisappearing();
            OnSleep();
        }

        public void SendResume()
        {
            OnResume();
            TopPage?.SendAppearing();
        }

    }



}

namespace Xamarin.Forms.Internals
{
    // Where Application.Properties live between runs; the platform registers one with DependencyService.
    public interface IDeserializer
    {
        Task<IDictionary<string, object>> DeserializePropertiesAsync();
        Task SerializePropertiesAsync(IDictionary<string, object> properties);
    }
}
