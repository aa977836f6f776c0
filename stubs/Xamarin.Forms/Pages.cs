// Stand-in for Xamarin.Forms (not served by any registry here): pages (Page, ContentPage, NavigationPage with a real
// stack, TabbedPage/MultiPage, FlyoutPage/MasterDetailPage), Appearing/Disappearing, back button and dialogs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create("IconImageSource", typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Page), default(Thickness));

        readonly ObservableCollection<ToolbarItem> _toolbarItems = new ObservableCollection<ToolbarItem>();

        public Page()
        {
            _toolbarItems.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (ToolbarItem item in e.NewItems)
                        item.Parent = this;
                }
                if (e.OldItems != null)
                {
                    foreach (ToolbarItem item in e.OldItems)
                        item.Parent = null;
                }
            };
        }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ImageSource IconImageSource
        {
            get { return (ImageSource)GetValue(IconImageSourceProperty); }
            set { SetValue(IconImageSourceProperty, value); }
        }

        public FileImageSource Icon
        {
            get { return IconImageSource as FileImageSource; }
            set { IconImageSource = value; }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public IList<ToolbarItem> ToolbarItems
        {
            get { return _toolbarItems; }
        }

        // True between SendAppearing and SendDisappearing: the page is on screen.
        public bool HasAppeared { get; private set; }

        // The page shown inside this one (NavigationPage, MultiPage and FlyoutPage override it).
        internal virtual Page VisibleChildPage
        {
            get { return null; }
        }

        public void SendAppearing()
        {
            if (HasAppeared)
                return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            VisibleChildPage?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared)
                return;
            VisibleChildPage?.SendDisappearing();
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }

        // A modal page closes on back; other pages leave it to their container.
        protected virtual bool OnBackButtonPressed()
        {
            var app = Parent as Application;
            if (app == null || app.MainPage == this || !app.ModalPages.Contains(this))
                return false;
            app.PopModal();
            return true;
        }

        protected virtual void LayoutChildren(double x, double y, double width, double height)
        {
        }

        public void ForceLayout()
        {
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return PendingDialog.Raise(this, DialogKind.Alert, title, message, null, cancel, null, new string[0]);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return PendingDialog.Raise(this, DialogKind.Alert, title, message, accept, cancel, null, new string[0])
                .ContinueWith(t => t.Result != null && t.Result == accept, TaskContinuationOptions.ExecuteSynchronously);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return PendingDialog.Raise(this, DialogKind.ActionSheet, title, null, null, cancel, destruction, buttons ?? new string[0]);
        }

        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
            int maxLength = -1, Keyboard keyboard = null, string initialValue = "")
        {
            return PendingDialog.Raise(this, DialogKind.Prompt, title, message, accept, cancel, null, new string[0], initialValue);
        }

        internal override void PropagateBindingContext()
        {
            base.PropagateBindingContext();
            foreach (var item in _toolbarItems)
                SetInheritedBindingContext(item, BindingContext);
            var titleView = NavigationPage.GetTitleView(this);
            if (titleView != null)
                SetInheritedBindingContext(titleView, BindingContext);
        }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty("Content")]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) =>
            {
                var page = (ContentPage)b;
                if (o != null)
                    page.RemoveLogicalChild((View)o);
                if (n != null)
                    page.AddLogicalChild((View)n);
            });

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (b, o, n) =>
            {
                var oldView = o as View;
                if (oldView != null && oldView.Parent == b)
                    oldView.Parent = null;
                var newView = n as View;
                if (newView != null && b is Element)
                    newView.Parent = (Element)b;
            });
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create("BarBackgroundColor", typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create("BarTextColor", typeof(Color), typeof(NavigationPage), Color.Default);
        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly("CurrentPage", typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            PushPage(root);
        }


        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }

        public Color BarTextColor
        {
            get { return (Color)GetValue(BarTextColorProperty); }
            set { SetValue(BarTextColorProperty, value); }
        }

        public Page CurrentPage
        {
            get { return (Page)GetValue(CurrentPageProperty); }
        }

        public Page RootPage
        {
            get { return _stack.Count > 0 ? _stack[0] : null; }
        }

        internal IReadOnlyList<Page> Stack
        {
            get { return _stack.ToList(); }
        }

        internal override Page VisibleChildPage
        {
            get { return CurrentPage; }
        }

        void UpdateCurrent()
        {
            SetValue(CurrentPagePropertyKey, _stack.Count > 0 ? _stack[_stack.Count - 1] : null);
        }

        void PushPage(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (_stack.Contains(page))
                throw new InvalidOperationException("Page must not already have a parent.");
            _stack.Add(page);
            AddLogicalChild(page);
            UpdateCurrent();
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            var previous = CurrentPage;
            PushPage(page);
            if (HasAppeared)
            {
                previous?.SendDisappearing();
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (_stack.Count <= 1)
                return Task.FromResult<Page>(null);
            var page = _stack[_stack.Count - 1];
            page.SendDisappearing();
            _stack.RemoveAt(_stack.Count - 1);
            RemoveLogicalChild(page);
            UpdateCurrent();
            if (HasAppeared)
                CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            if (_stack.Count <= 1)
                return Task.CompletedTask;
            var top = _stack[_stack.Count - 1];
            top.SendDisappearing();
            while (_stack.Count > 1)
            {
                var page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                RemoveLogicalChild(page);
            }
            UpdateCurrent();
            if (HasAppeared)
                CurrentPage.SendAppearing();
            return Task.CompletedTask;
        }

        internal void InsertPageBeforeCore(Page page, Page before)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            int index = _stack.IndexOf(before);
            if (index < 0)
                throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            if (_stack.Contains(page))
                throw new ArgumentException("Cannot insert page which is already in the navigation stack");
            _stack.Insert(index, page);
            InsertLogicalChild(index, page);
        }

        internal void RemovePageCore(Page page)
        {
            if (page == CurrentPage && page == RootPage)
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (page == CurrentPage)
            {
                PopAsync(false);
                return;
            }
            if (!_stack.Contains(page))
                throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            _stack.Remove(page);
            RemoveLogicalChild(page);
        }

        // Back: the current page may handle it; otherwise pop if there is something to pop.
        protected override bool OnBackButtonPressed()
        {
            var current = CurrentPage;
            if (current != null && current.SendBackButtonPressed())
                return true;
            if (_stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        public static bool GetHasNavigationBar(BindableObject page)
        {
            return (bool)page.GetValue(HasNavigationBarProperty);
        }

        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
            page.SetValue(HasNavigationBarProperty, value);
        }

        public static bool GetHasBackButton(Page page)
        {
            return (bool)page.GetValue(HasBackButtonProperty);
        }

        public static void SetHasBackButton(Page page, bool value)
        {
            page.SetValue(HasBackButtonProperty, value);
        }

        public static string GetBackButtonTitle(BindableObject page)
        {
            return (string)page.GetValue(BackButtonTitleProperty);
        }

        public static void SetBackButtonTitle(BindableObject page, string value)
        {
            page.SetValue(BackButtonTitleProperty, value);
        }

        public static View GetTitleView(BindableObject bindable)
        {
            return (View)bindable.GetValue(TitleViewProperty);
        }

        public static void SetTitleView(BindableObject bindable, View value)
        {
            bindable.SetValue(TitleViewProperty, value);
        }

    }

    [ContentProperty("Children")]
    public abstract class MultiPage<T> : Page where T : Page
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(MultiPage<>), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((MultiPage<T>)b).OnSelectedItemChanged(n));

        readonly ObservableCollection<T> _children = new ObservableCollection<T>();
        T _current;

        protected MultiPage()
        {
            _children.CollectionChanged += OnChildrenChanged;
        }

        public event EventHandler CurrentPageChanged;

        public IList<T> Children
        {
            get { return _children; }
        }

        public T CurrentPage
        {
            get { return _current; }
            set
            {
                if (_current == value)
                    return;
                var previous = _current;
                OnPropertyChanging();
                _current = value;
                if (HasAppeared)
                {
                    previous?.SendDisappearing();
                    value?.SendAppearing();
                }
                SelectedItem = value;
                OnPropertyChanged();
                OnCurrentPageChanged();
            }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        // As in Xamarin.Forms without an ItemsSource: the selected item is the page to show (one of the children).
        void OnSelectedItemChanged(object item)
        {
            var page = item as T;
            if (page != null && _children.Contains(page))
                CurrentPage = page;
        }

        internal override Page VisibleChildPage
        {
            get { return _current; }
        }

        void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T page in e.OldItems)
                {
                    if (page == _current)
                        page.SendDisappearing();
                    RemoveLogicalChild(page);
                }
            }
            if (e.NewItems != null)
            {
                int index = e.NewStartingIndex;
                foreach (T page in e.NewItems)
                    InsertLogicalChild(index < 0 ? LogicalChildren.Count : index++, page);
            }
            if (_current == null || !_children.Contains(_current))
                CurrentPage = _children.FirstOrDefault();
        }

        protected virtual void OnCurrentPageChanged()
        {
            CurrentPageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override bool OnBackButtonPressed()
        {
            if (_current != null && _current.SendBackButtonPressed())
                return true;
            return base.OnBackButtonPressed();
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create("BarBackgroundColor", typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create("BarTextColor", typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create("SelectedTabColor", typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }

        public Color BarTextColor
        {
            get { return (Color)GetValue(BarTextColorProperty); }
            set { SetValue(BarTextColorProperty, value); }
        }

        public Color SelectedTabColor
        {
            get { return (Color)GetValue(SelectedTabColorProperty); }
            set { SetValue(SelectedTabColorProperty, value); }
        }

    }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create("IsPresented", typeof(bool), typeof(FlyoutPage), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((FlyoutPage)b).OnIsPresentedChanged((bool)o, (bool)n));

        Page _flyout;
        Page _detail;

        public event EventHandler IsPresentedChanged;

        public Page Flyout
        {
            get { return _flyout; }
            set { SetChildPage(ref _flyout, value, false); }
        }

        public Page Detail
        {
            get { return _detail; }
            set { SetChildPage(ref _detail, value, !IsPresented); }
        }

        public bool IsPresented
        {
            get { return (bool)GetValue(IsPresentedProperty); }
            set { SetValue(IsPresentedProperty, value); }
        }


        void SetChildPage(ref Page field, Page value, bool visible, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (field == value)
                return;
            var old = field;
            OnPropertyChanging(name);
            if (old != null)
            {
                if (visible)
                    old.SendDisappearing();
                RemoveLogicalChild(old);
            }
            field = value;
            if (value != null)
            {
                AddLogicalChild(value);
                if (visible && HasAppeared)
                    value.SendAppearing();
            }
            OnPropertyChanged(name);
        }

        void OnIsPresentedChanged(bool oldValue, bool newValue)
        {
            if (HasAppeared)
            {
                var hidden = newValue ? _detail : _flyout;
                var shown = newValue ? _flyout : _detail;
                hidden?.SendDisappearing();
                shown?.SendAppearing();
            }
            IsPresentedChanged?.Invoke(this, EventArgs.Empty);
        }

        internal override Page VisibleChildPage
        {
            get { return IsPresented ? _flyout : _detail; }
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented)
            {
                IsPresented = false;
                return true;
            }
            if (_detail != null && _detail.SendBackButtonPressed())
                return true;
            return base.OnBackButtonPressed();
        }
    }

    public class MasterDetailPage : FlyoutPage
    {
        public Page Master
        {
            get { return Flyout; }
            set { Flyout = value; }
        }
    }

    public class ToolbarItem : MenuItem
    {
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create("IconImageSource", typeof(ImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(MenuItem), true);

        public event EventHandler Clicked;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource IconImageSource
        {
            get { return (ImageSource)GetValue(IconImageSourceProperty); }
            set { SetValue(IconImageSourceProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public void Activate()
        {
            if (IsEnabled)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public enum DialogKind
    {
        Alert,
        ActionSheet,
        Prompt
    }

    // A DisplayAlert / DisplayActionSheet / DisplayPromptAsync waiting for the user. The device program lists
    // PendingDialog.Pending (or listens to PendingDialog.Raised) and calls Answer(...). The awaiting page code
    // continues inside Answer.
    public sealed class PendingDialog
    {
        static readonly List<PendingDialog> s_pending = new List<PendingDialog>();
        readonly TaskCompletionSource<string> _answer = new TaskCompletionSource<string>();

        public static event EventHandler<PendingDialog> Raised;

        public static IReadOnlyList<PendingDialog> Pending
        {
            get
            {
                lock (s_pending)
                    return s_pending.ToList();
            }
        }

        public Page Page { get; private set; }
        public DialogKind Kind { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        // Alert: the accept button (null for a one-button alert). Prompt: the OK button.
        public string Accept { get; private set; }
        public string Cancel { get; private set; }
        // Action sheet only.
        public string Destruction { get; private set; }
        public IReadOnlyList<string> Buttons { get; private set; }
        // Prompt only: the text the field starts with.
        public string InitialValue { get; private set; }
        public bool IsAnswered { get { return _answer.Task.IsCompleted; } }

        // Every button the user could press, in screen order.
        public IReadOnlyList<string> Choices
        {
            get
            {
                var list = new List<string>();
                if (Destruction != null)
                    list.Add(Destruction);
                list.AddRange(Buttons);
                if (Accept != null)
                    list.Add(Accept);
                if (Cancel != null)
                    list.Add(Cancel);
                return list;
            }
        }

        internal static Task<string> Raise(Page page, DialogKind kind, string title, string message, string accept, string cancel, string destruction,
            string[] buttons, string initialValue = null)
        {
            var dialog = new PendingDialog
            {
                Page = page,
                Kind = kind,
                Title = title,
                Message = message,
                Accept = accept,
                Cancel = cancel,
                Destruction = destruction,
                Buttons = buttons.ToList(),
                InitialValue = initialValue
            };
            lock (s_pending)
                s_pending.Add(dialog);
            Raised?.Invoke(null, dialog);
            return dialog._answer.Task;
        }

        // Alert: pass Accept or Cancel (DisplayAlert with two buttons yields true only for Accept).
        // Action sheet: the button pressed (or Cancel / Destruction; null = dismissed).
        // Prompt: the text typed (null = cancelled).
        public void Answer(string choice)
        {
            lock (s_pending)
                s_pending.Remove(this);
            _answer.TrySetResult(choice);
        }

        public void AnswerAccept()
        {
            if (Kind == DialogKind.Prompt)
                Answer(InitialValue ?? "");
            else
                Answer(Kind == DialogKind.ActionSheet ? null : (Accept ?? Cancel));
        }

        public void AnswerCancel()
        {
            Answer(Kind == DialogKind.Alert ? Cancel : null);
        }
    }
}
