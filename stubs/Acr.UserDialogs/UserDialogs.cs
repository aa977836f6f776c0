// Stand-in for Acr.UserDialogs (not served by any registry here): UserDialogs.Instance with the members the project
// calls. Loading overlays (Loading, ShowLoading/HideLoading) are kept in UserDialogsImpl.Shown so the device program
// can print the overlay that is up. Alert and PromptAsync are shown as Xamarin.Forms dialogs of the page on screen
// (Page.DisplayAlert / DisplayPromptAsync), so the device answers them where it answers every dialog
// (Xamarin.Forms.Internals.PendingDialog).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; private set; }
        public string Text { get; private set; }
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Alert(string message, string title = null, string okText = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "");
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();
    }

    public class UserDialogsImpl : IUserDialogs
    {
        readonly List<IProgressDialog> shown = new List<IProgressDialog>();
        IProgressDialog loading;

        /// <summary>The loading overlays now on screen, oldest first.</summary>
        public IReadOnlyList<IProgressDialog> Shown
        {
            get { lock (shown) { return shown.ToArray(); } }
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(this, title, onCancel, cancelText);
            if (show)
            {
                dialog.Show();
            }
            return dialog;
        }

        // One shared overlay: showing it again replaces the title, hiding it takes it away.
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            loading?.Hide();
            loading = Loading(title, null, null, true, maskType);
        }

        public void HideLoading()
        {
            loading?.Hide();
            loading = null;
        }

        // Disposing the returned handle closes the alert if the user has not.
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            var page = ShowingPage();
            page.DisplayAlert(title, message, okText ?? "OK");
            var dialog = PendingDialog.Pending.LastOrDefault(d => d.Page == page && d.Message == message);
            return new Closer(dialog);
        }

        public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "")
        {
            var text = await ShowingPage().DisplayPromptAsync(title, message, okText ?? "OK", cancelText ?? "Cancel", placeholder);
            return new PromptResult(text != null, text ?? string.Empty);
        }

        static Page ShowingPage()
        {
            var page = NavigationState.CurrentPage;
            if (page == null)
            {
                throw new InvalidOperationException("No page is on screen to show the dialog on.");
            }
            return page;
        }

        internal void SetShown(IProgressDialog dialog, bool isShowing)
        {
            lock (shown)
            {
                shown.Remove(dialog);
                if (isShowing)
                {
                    shown.Add(dialog);
                }
            }
        }

        class Closer : IDisposable
        {
            readonly PendingDialog dialog;

            public Closer(PendingDialog dialog)
            {
                this.dialog = dialog;
            }

            public void Dispose()
            {
                if (dialog != null && !dialog.IsAnswered)
                {
                    dialog.AnswerCancel();
                }
            }
        }

        class ProgressDialog : IProgressDialog
        {
            readonly UserDialogsImpl owner;

            public ProgressDialog(UserDialogsImpl owner, string title, Action onCancel, string cancelText)
            {
                this.owner = owner;
                Title = title;
                OnCancel = onCancel;
                CancelText = cancelText;
            }

            public string Title { get; }
            public Action OnCancel { get; }
            public string CancelText { get; }
            public bool IsShowing { get; private set; }

            public void Show()
            {
                IsShowing = true;
                owner.SetShown(this, true);
            }

            public void Hide()
            {
                IsShowing = false;
                owner.SetShown(this, false);
            }

            public void Dispose()
            {
                Hide();
            }
        }
    }
}
