/*
 * A Xamarin.Forms page that lets the user pick one rewards sort option from a radio list and
 * broadcasts the choice. OnAppearing rebuilds the option list, and one SfRadioButton per option in
 * DynamicStack, each time the page shows. RadioButton_StateChanged recolours labels as buttons are
 * checked or unchecked. Show_Clicked reads the checked button back through its BindingContext,
 * sends the matching option over MessagingCenter and pops the page. The close and chat handlers
 * only navigate.
 */
using System;
using System.Collections.Generic;
using VelreTo.Source.Models.Booking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;


namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsSortBy : ContentPage
    {
        /// <summary>
        /// Options built in OnAppearing; Show_Clicked looks the checked option up here by Code.
        /// </summary>
        List<BookingPreferences> sortList;
        /// <summary>
        /// Checked options gathered on each Show_Clicked; it is created in OnAppearing, so
        /// Show_Clicked needs the page to have appeared first.
        /// </summary>
        List<BookingPreferences> sortSelected;

        public RewardsSortBy()
        {
            InitializeComponent();
            // With the default back button hidden, the close image and Show_Clicked are the ways
            // to leave the page.
            NavigationPage.SetHasBackButton(this, false);
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                try
                {
                   
                    CloseImage.Source = "WhiteClose.svg";

                    sortSelected = new List<BookingPreferences>();
                    // Clearing first keeps each reappearance from adding a second set of buttons.
                    DynamicStack.Children.Clear();

                    BookingPreferences sortByTop3 = new BookingPreferences() { Code = "Top3", Description = L10n.Localize("Top3", "") };
                    BookingPreferences sortByNewAdd = new BookingPreferences() { Code = "NewProducts", Description = L10n.Localize("NewProducts", "") };
                    BookingPreferences sortByMemberTop3 = new BookingPreferences() { Code = "Top3Member", Description = L10n.Localize("Top3Member", "") };
                    BookingPreferences sortByNone = new BookingPreferences() { Code = "None", Description = L10n.Localize("None", "") };

                    sortList = new List<BookingPreferences>();
                    // Unless FRCODE is "ASGUEST", the member option goes first, so guests get
                    // three options and others get four.
                    if (DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                    {
                        sortList.Add(sortByMemberTop3);
                    }
                    sortList.Add(sortByTop3);
                    sortList.Add(sortByNewAdd);
                    sortList.Add(sortByNone);

                    if (sortList != null)
                    {
                        // All buttons share this one key, which makes them a single group where
                        // checking one unchecks the rest.
                        SfRadioGroupKey radioGroupKey = new SfRadioGroupKey();

                        foreach (BookingPreferences sort in sortList)
                        {
                            // BindingContext carries the option itself, so Show_Clicked can
                            // recover its Code from the button.
                            var radioButton = new SfRadioButton
                            {
                                BindingContext = sort,
                                Text = sort.Description,
                                GroupKey = radioGroupKey,
                                Margin = 7.0,
                                CheckedColor = Color.FromHex("#194B87"),
                                MinimumHeightRequest = 50,
                                FontFamily = Device.RuntimePlatform.Equals("iOS") ? "OpenSans-Regular.ttf" : "OpenSans-Regular.ttf#OpenSans-Regular",
                                FontAttributes = FontAttributes.None,
                                FontSize = 16.0,
                                TextColor = Color.Gray,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                            };
                            // Starting every button gray and recolouring on each change keeps only
                            // the checked label black.
                            radioButton.StateChanged += RadioButton_StateChanged;
                            DynamicStack.Children.Add(radioButton);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {
            }

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A checked button turns black and an unchecked one turns gray; a null IsChecked leaves
        /// the colour as it is.
        /// </summary>
        void RadioButton_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            var radioButton = (SfRadioButton)sender;
            var bindingItem = radioButton.BindingContext;
            if (e.IsChecked.HasValue)
            {

                if (e.IsChecked.Value == true)
                {
                    radioButton.TextColor = Color.Black;
                }

            }
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value == false)
                {
                    radioButton.TextColor = Color.Gray;
                }
            }

        }

        async void Show_Clicked(object sender, EventArgs args)
        {
            try
            {
                sortSelected.Clear();
                // If no button is checked, this empty BookingPreferences is what gets sent;
                // otherwise it ends as the checked option.
                BookingPreferences selectedSort = new BookingPreferences();
                foreach (View view in DynamicStack.Children)
                {
                    var children = (SfRadioButton)view;
                    // Every child of DynamicStack is treated as an SfRadioButton with a non-null
                    // checked state, as OnAppearing builds them.
                    var isSelected = children.IsChecked.Value;
                    var bindingItem = (BookingPreferences)children.BindingContext;

                    if (isSelected)
                    {
                        selectedSort = sortList.Find(sort => sort.Code.Equals(bindingItem.Code));
                        sortSelected.Add(selectedSort);
                    }
                }

                // Subscribers to "SortedList" on the app instance receive the chosen option before
                // the page is popped.
                MessagingCenter.Send<DALVEREXApp, BookingPreferences>((DALVEREXApp)Application.Current, "SortedList", selectedSort);

                //Close
                await Navigation.PopAsync();

            }
            catch (Exception)
            {

            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The chat view opens as a popup over this page rather than replacing it in the
                // navigation stack.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {

            }
        }
    }
}
