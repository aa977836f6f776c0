/*
 * Lets the user switch the app locale between en-US and es-MX with two radio-style images. The
 * locale read at construction decides which image starts checked, and tapping the language that is
 * already active does nothing. Choosing the other language sets the locale, replaces the Home page
 * in the navigation stack with a new one, and pops to root so the pages show the new strings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DALVEREX.Common;
using DALVEREX.Stay.FolioReview;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.More
{
    public partial class Language : DALVEREXContentPage
    {
        /// <summary>
        /// Read once in the constructor and matched by substring, so any locale containing "en"
        /// counts as English.
        /// </summary>
        private string CurrentLang { get; set; }

        public Language()
        {
            InitializeComponent();
            Title = L10n.LocalizeTitle("Language", string.Empty);

            CurrentLang = L10n.GetLocale();
            Configure();
        }

        /// <summary>
        /// Keeps the last Home found in the stack and swaps it for a fresh Home so its localized
        /// text is rebuilt, then pops back to root. A Home page must be on the stack; if none is
        /// found, home stays null when it is passed on. Always returns true.
        /// </summary>
        private async Task<bool> ResetPages()
        {
            Page home = null;
            var pages = Navigation.NavigationStack.ToList();
            foreach (var p in pages)
            {
                if (p.GetType() == typeof(Home))
                {
                    home = p;
                }
            }

            Navigation.InsertPageBefore(new Home(), home);
            Navigation.RemovePage(home);

            await Navigation.PopToRootAsync();

            return true;
        }

        private async void OnEnglishTapped(object sender, EventArgs e)
        {
            // English is already active, so there is nothing to reset.
            if (CurrentLang.Contains("en"))
            {
                return;
            }

            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            try
            {
                ImgEnglish.Source = "radio_checked.png";
                ImgSpanish.Source = "radio_unchecked.png";

                L10n.SetLocale("en-US");

                await ResetPages();
            }
            catch (Exception)
            { }

            // Failures while setting the locale or resetting pages are caught and discarded, so
            // the loading dialog is still hidden here.
            DALVEREXAppCore.DialogService.HideLoading();
        }

        private async void OnSpanishTapped(object sender, EventArgs e)
        {
            if (CurrentLang.Contains("es"))
            {
                return;
            }

            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));
            try
            {
                ImgSpanish.Source = "radio_checked.png";
                ImgEnglish.Source = "radio_unchecked.png";

                L10n.SetLocale("es-MX");

                await ResetPages();
            }
            catch (Exception)
            { }

            DALVEREXAppCore.DialogService.HideLoading();
        }

        /// <summary>
        /// Any locale that does not contain "en" shows Spanish as checked.
        /// </summary>
        protected void Configure()
        {
            if (CurrentLang.Contains("en"))
            {
                ImgEnglish.Source = "radio_checked.png";
                ImgSpanish.Source = "radio_unchecked.png";
            }
            else
            {
                ImgSpanish.Source = "radio_checked.png";
                ImgEnglish.Source = "radio_unchecked.png";
            }
        }
    }
}
