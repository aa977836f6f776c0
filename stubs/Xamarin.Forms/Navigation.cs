// Stand-in for Xamarin.Forms (not served by any registry here): INavigation as each element sees it (the nearest
// NavigationPage's stack, the application's modal stack; a page outside any shown page, e.g. one that was popped,
// keeps a stack of its own), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // The Navigation of an element: stack operations go to the NavigationPage it sits in, modal ones to the application.
    public class NavigationProxy : INavigation
    {
        readonly Element _owner;
        List<Page> _ownStack;

        public NavigationProxy(Element owner)
        {
            _owner = owner;
        }

        NavigationPage FindNavigationPage()
        {
            for (Element e = _owner; e != null; e = e.Parent)
            {
                var nav = e as NavigationPage;
                if (nav != null)
                    return nav;
            }
            return null;
        }

        Element Root
        {
            get
            {
                Element e = _owner;
                while (e.Parent != null)
                    e = e.Parent;
                return e;
            }
        }

        // Outside a NavigationPage: a shown page (the main page or a modal one) cannot use the stack, as on Android;
        // any other (popped, removed, not shown yet) uses the stack of its root page's Navigation.
        List<Page> OwnStack(string operation)
        {
            var root = Root;
            if (root is Application)
                throw new InvalidOperationException(operation + " is not supported globally on Android, please use a NavigationPage.");
            var proxy = (root as NavigableElement)?.Navigation as NavigationProxy ?? this;
            return proxy._ownStack ?? (proxy._ownStack = new List<Page>());
        }

        static Application App
        {
            get
            {
                var app = Application.Current;
                if (app == null)
                    throw new InvalidOperationException("No Application.Current to show modal pages on.");
                return app;
            }
        }

        public IReadOnlyList<Page> ModalStack
        {
            get { return Application.Current != null ? Application.Current.ModalPages : new List<Page>(); }
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var nav = FindNavigationPage();
                return nav != null ? nav.Stack : Root is Application ? new List<Page>() : OwnStack(null).ToList();
            }
        }

        public void InsertPageBefore(Page page, Page before)
        {
            var nav = FindNavigationPage();
            if (nav != null)
                nav.InsertPageBeforeCore(page, before);
            else
            {
                var stack = OwnStack("InsertPageBefore");
                stack.Insert(Math.Max(0, stack.IndexOf(before)), page);
            }
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            var nav = FindNavigationPage();
            if (nav != null)
                return nav.PopAsync(animated);
            var stack = OwnStack("PopAsync");
            var page = stack.LastOrDefault();
            if (page != null)
                stack.RemoveAt(stack.Count - 1);
            return Task.FromResult(page);
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            return App.PopModal();
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            var nav = FindNavigationPage();
            if (nav != null)
                return nav.PopToRootAsync(animated);
            var stack = OwnStack("PopToRootAsync");
            if (stack.Count > 1)
                stack.RemoveRange(1, stack.Count - 1);
            return Task.CompletedTask;
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            var nav = FindNavigationPage();
            if (nav != null)
                return nav.PushAsync(page, animated);
            OwnStack("PushAsync").Add(page);
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            return App.PushModal(page);
        }

        public void RemovePage(Page page)
        {
            var nav = FindNavigationPage();
            if (nav != null)
                nav.RemovePageCore(page);
            else
                OwnStack("RemovePage").Remove(page);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    // What the device program reads and does on the navigation state.
    public static class NavigationState
    {
        // The page on screen: the top modal page (or the main page), followed down through
        // NavigationPage.CurrentPage, MultiPage.CurrentPage and FlyoutPage (Flyout when presented, else Detail).
        public static Page CurrentPage
        {
            get
            {
                var app = Application.Current;
                if (app == null)
                    return null;
                Page page = app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
                return Innermost(page);
            }
        }

        public static Page Innermost(Page page)
        {
            while (page != null)
            {
                Page next = page.VisibleChildPage;
                if (next == null)
                    return page;
                page = next;
            }
            return null;
        }

        public static IReadOnlyList<Page> ModalStack
        {
            get { return Application.Current != null ? Application.Current.ModalPages : new List<Page>(); }
        }

        // The hardware back button: asks the top modal page (or the main page); false = the app would close.
        public static bool SendBackButtonPressed()
        {
            var app = Application.Current;
            if (app == null)
                return false;
            Page page = app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
            return page != null && page.SendBackButtonPressed();
        }
    }
}
