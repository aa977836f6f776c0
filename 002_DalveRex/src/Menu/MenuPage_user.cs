/*
 * Builds the drawer content: the menu list followed by a right-aligned label that reads Login or
 * Logout, depending on whether a reservation is current. It records the language and session state
 * the menu was built with. When the drawer opens, the shell compares Language and calls
 * CheckSessionLabel, then calls CreateMenu if either is out of date.
 */
using Xamarin.Forms;
using VelreTo;
using VelreTo.I18n;

namespace DALVEREX.Menu
{
    public class MenuPage : Xamarin.Forms.ContentPage
    {
        public MenuPage()
        {
            this.Icon = "menu_icon.png";
            this.Title = "Coral Bay Hotels";
            this.BackgroundColor = Color.FromHex("cc0386be");

            CreateMenu();
            // LastSessionStatus starts false even if a reservation already exists, so in that case
            // the first CheckSessionLabel call flips it to true and asks for a rebuild.
            this.LastSessionStatus = false;
        }

        public ListView Menu { get; set; }
        public string Language { get; set; }
        public ContentView SessionLabel { get; set; }
        public bool RecreateMenu { get; set; }
        public bool LastSessionStatus { get; set; }

        /// <summary>
        /// Returns true when the session state differs from the last check or when RecreateMenu was
        /// already set elsewhere. For example, with LastSessionStatus false and a current
        /// reservation it returns true, and a second call before CreateMenu still returns true.
        /// </summary>
        public bool CheckSessionLabel()
        {
            if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
            {
                if (!this.LastSessionStatus)
                {
                    this.LastSessionStatus = true;
                    this.RecreateMenu = true;
                }
            }
            else
            {
                if (this.LastSessionStatus)
                {
                    this.LastSessionStatus = false;
                    this.RecreateMenu = true;
                }
            }

            return this.RecreateMenu;
        }

        public void CreateMenu()
        {
            var stack = new StackLayout
            {
                Spacing = 0,
                Padding = 10,
                VerticalOptions = LayoutOptions.Start,
            };

            this.Menu = new MenuListView();
            stack.Children.Add(this.Menu);

            this.SessionLabel = new ContentView
            {
                Padding = new Thickness(10, 36, 30, 5),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
            {
                this.SessionLabel.Content = new Label
                {
                    TextColor = Color.FromHex("FFFFFF"),
                    Text = L10n.Localize("Logout", string.Empty),
                    FontSize = 20
                };
            }
            else
            {
                this.SessionLabel.Content = new Label
                {
                    TextColor = Color.FromHex("FFFFFF"),
                    Text = L10n.Localize("Login", string.Empty),
                    FontSize = 20
                };
            }

            stack.Children.Add(this.SessionLabel);

            this.Language = L10n.GetLanguage();

            this.Content = stack;
            // Clearing the flag here stops CheckSessionLabel from asking for another rebuild until
            // the state changes again.
            this.RecreateMenu = false;
        }
    }
}
