/*
 * Hosts the app's master-detail shell, with the drawer menu page as master and a navigation stack
 * rooted at the home page as detail. AssignEvents wires menu selection and the login or logout
 * label. Each time the drawer opens, the menu is rebuilt and rewired if the language or session
 * state has changed, because rebuilding replaces the list and label that carried the old handlers.
 */
using System;
using Xamarin.Forms;
using VelreTo;
using DALVEREX.Menu;
using VelreTo.I18n;

namespace DALVEREX
{
    public class Main : MasterDetailPage
    {
        readonly MenuPage menuPage;

        public Main()
        {
            menuPage = new MenuPage();
            AssignEvents();
            var homePage = new Xamarin.Forms.NavigationPage(new Home())
            {
                BarBackgroundColor = Color.FromHex("2772ab"),
                BarTextColor = Color.White,
            };
            // When this page has no navigation of its own, the home page's stack is stored in the
            // shared core, and NavigateTo and the tap handlers push and pop through it.
            if (this.Navigation == null)
            {
                DALVEREXAppCore.Navigation = homePage.Navigation;
            }

            Master = menuPage;
            Detail = homePage;

            IsPresentedChanged += (sender, e) =>
            {
                if (IsPresented)
                {
                    // CreateMenu replaces Menu and SessionLabel with new objects, so AssignEvents
                    // must run again afterwards or the new list and label would have no handlers.
                    if (L10n.GetLanguage() != this.menuPage.Language || this.menuPage.CheckSessionLabel())
                    {
                        this.menuPage.CreateMenu();
                        this.AssignEvents();
                    }
                }
            };
        }

        async void NavigateTo(DALVEREX.Menu.MenuItem menu)
        {
            // Clearing SelectedItem after navigating raises ItemSelected again with a null item,
            // which ends up here and is ignored.
            if (menu == null)
                return;

            // TargetType must name a Page subclass with a parameterless constructor, or this line
            // throws.
            Page displayPage = (Page)Activator.CreateInstance(menu.TargetType);

            // Popping to the root first makes each menu choice replace the previously pushed page
            // instead of stacking on top of it.
            await VelreTo.DALVEREXAppCore.Navigation.PopToRootAsync();

            await VelreTo.DALVEREXAppCore.Navigation.PushAsync(displayPage);

            menuPage.Menu.SelectedItem = null;
            IsPresented = false;
        }

        void AssignEvents()
        {
            menuPage.Menu.ItemSelected += (se, ev) => NavigateTo(ev.SelectedItem as DALVEREX.Menu.MenuItem);

            if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
            {
                var logoutEvent = new TapGestureRecognizer();
                logoutEvent.Tapped += async (s, e) =>
                {
                    await DALVEREXAppCore.DALVEREXService.Logout();
                    await VelreTo.DALVEREXAppCore.Navigation.PopToRootAsync();
                    this.menuPage.RecreateMenu = true;
                    this.menuPage.Menu.SelectedItem = null;
                    IsPresented = false;
                };
                this.menuPage.SessionLabel.GestureRecognizers.Add(logoutEvent);
            }
            else
            {
                var loginEvent = new TapGestureRecognizer();
                loginEvent.Tapped += async (s, e) =>
                {
                    Page displayPage = (Page)Activator.CreateInstance(typeof(DALVEREX.Stay.Stay));
                    await VelreTo.DALVEREXAppCore.Navigation.PushAsync(displayPage);
                    this.menuPage.RecreateMenu = true;
                    this.menuPage.Menu.SelectedItem = null;
                    IsPresented = false;
                };
                this.menuPage.SessionLabel.GestureRecognizers.Add(loginEvent);
            }
        }
    }
}
