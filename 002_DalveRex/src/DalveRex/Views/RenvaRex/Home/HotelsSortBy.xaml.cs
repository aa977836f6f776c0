/*
 * Shows a popup of nine hotel feature chips that the user toggles to build a filter list, starting
 * from the filters passed in. The constructor copies the incoming filters into selectedFilter and
 * builds the chip group, filling each chip whose option already appears there.
 * ChipGroup_ChipClicked flips one option in or out of selectedFilter and restyles that chip.
 * Show_Clicked publishes the list through MessagingCenter and closes the popup, while
 * ButtonClearFilter_Clicked rebuilds every chip unselected and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models.Booking;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelsSortBy : PopupPage
    {
        /// <summary>
        /// Fixed catalogue of nine options; its order is the order the chips appear in, and each
        /// chip's BindingContext is one of these objects.
        /// </summary>
        List<BookingPreferences> sortList;
        /// <summary>
        /// Working selection that chip clicks edit and Show_Clicked publishes; it starts as a copy
        /// of the caller's filters.
        /// </summary>
        List<BookingPreferences> selectedFilter;
        public HotelsSortBy(List<BookingPreferences> searchFilters)
        {
            InitializeComponent();
            try
            {
                DynamicStack.Children.Clear();
                // Each option carries a Spanish and an English code, so a filter matches if either
                // code agrees; only some descriptions go through localization, the rest are fixed
                // text.
                var cityC = new BookingPreferences { CodeEsp = "Ciudad", CodeEng = "City", Description = VelreTo.I18n.L10n.Localize("City", "") };
                var allInclusiveC = new BookingPreferences { CodeEsp = "TodoIncluido", CodeEng = "AllInclusive", Description = VelreTo.I18n.L10n.Localize("AllInclusive", "") };
                var resortC = new BookingPreferences { CodeEsp = "Resort", CodeEng = "Resort", Description = "Resort" };
                var poolC = new BookingPreferences { CodeEsp = "Alberca", CodeEng = "Pool", Description = VelreTo.I18n.L10n.Localize("Pool", "") };
                var gymC = new BookingPreferences { CodeEsp = "Gimnasio", CodeEng = "Gym", Description = VelreTo.I18n.L10n.Localize("Gym", "") };
                var spaC = new BookingPreferences { CodeEsp = "Spa", CodeEng = "Spa", Description = "Spa" };
                var kidsC = new BookingPreferences { CodeEsp = "SolrevanKids", CodeEng = "SolrevanKids", Description = "Solrevan Kids" };
                var breakfastC = new BookingPreferences { CodeEsp = "DesayunoIncluido", CodeEng = "FreeBreakfast", Description = VelreTo.I18n.L10n.Localize("FreeBreakfast", "") };
                var beachC = new BookingPreferences { CodeEsp = "Playa", CodeEng = "Beach", Description = VelreTo.I18n.L10n.Localize("Beach", "") };

                // Both branches start a new list, so toggling chips changes this popup's list and
                // not the caller's list, though the filter objects themselves are shared.
                if (searchFilters.Count > 0)
                {
                    selectedFilter = new List<BookingPreferences>();

                    foreach (var filter in searchFilters)
                    {
                        selectedFilter.Add(filter);
                    }
                }
                else
                {
                    selectedFilter = new List<BookingPreferences>();
                }

                sortList = new List<BookingPreferences>();
                sortList.Add(cityC);
                sortList.Add(allInclusiveC);
                sortList.Add(resortC);
                sortList.Add(poolC);
                sortList.Add(gymC);
                sortList.Add(spaC);
                sortList.Add(kidsC);
                sortList.Add(breakfastC);
                sortList.Add(beachC);

                if (sortList != null)
                {
                    // Choice-type group; the selected look of each chip is also set by hand below
                    // and in the click handler.
                    var chipGroup = new SfChipGroup() { Type = SfChipsType.Choice, ChipBackgroundColor = Color.White, ShowIcon = false, SelectionIndicatorColor = Color.White, SelectedChipBackgroundColor = Color.FromHex("#004B87") };
                    var flex = new FlexLayout()
                    {
                        Direction = FlexDirection.Row,
                        Wrap = FlexWrap.Wrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        AlignContent = FlexAlignContent.Start,
                        JustifyContent = FlexJustify.Start,
                        AlignItems = FlexAlignItems.Start
                    };

                    chipGroup.ChipPadding = new Thickness(0, 8, 0, 0);
                    chipGroup.ChipClicked += ChipGroup_ChipClicked;
                    chipGroup.ChipLayout = flex;
                    // iOS takes the bare font file name, while other platforms take the
                    // "file#family" form.
                    var fontFamily = Device.RuntimePlatform.Equals("iOS") ? "OpenSans-Regular.ttf" : "OpenSans-Regular.ttf#OpenSans-Regular";
                    foreach (var item in sortList)
                    {
                        var any = new SfChip { BindingContext = item, Text = item.Description, Margin = new Thickness(4, 15, 4, 0), WidthRequest = 150, FontFamily = fontFamily, FontSize = 13, FontAttributes = FontAttributes.None, TextColor = Color.Black, BorderWidth = 1.5, BorderColor = Color.FromHex("#004B87"), ShowIcon = false, ShowSelectionIndicator = false, ShowCloseButton = false, SelectionIndicatorColor = Color.White, PressedBackgroundColor = Color.FromHex("#004B87"), BackgroundColor = Color.White, CornerRadius = 20 };
                        // A chip starts filled when any selected filter shares its CodeEsp or its
                        // CodeEng, e.g. a passed filter with CodeEng "Pool" fills the chip built
                        // from poolC.
                        if (selectedFilter.Count > 0 && selectedFilter.Where(x => x.CodeEsp == item.CodeEsp || x.CodeEng == item.CodeEng).FirstOrDefault() != null)
                        {
                            any.ShowIcon = true;
                            any.ShowSelectionIndicator = true;
                            any.BackgroundColor = Color.FromHex("#004B87");
                            any.TextColor = Color.White;
                        }
                        chipGroup.Items.Add(any);
                    }

                    // The clear button is shown only while at least one filter is selected; the
                    // click handler keeps the same rule.
                    if (selectedFilter.Count > 0)
                    {
                        ButtonClearFilter.IsVisible = true;
                    }
                    else
                    {
                        ButtonClearFilter.IsVisible = false;
                    }
                    DynamicStack.Children.Add(chipGroup);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles the clicked chip's option: it finds a match by either code, removes it or adds
        /// the chip's own option, then applies the same filled or plain styling used when the chips
        /// were built.
        /// </summary>
        void ChipGroup_ChipClicked(object sender, EventArgs e)
        {
            SfChip button = (SfChip)sender;
            // The chip's BindingContext is the sortList entry assigned when the chip was created,
            // so this cast relies on chips being built only by this class.
            BookingPreferences booking = (BookingPreferences)button.BindingContext;

            // The entry removed is the one already in the list, which may be an object that came
            // from the caller rather than the chip's own option, so matching uses the codes and
            // not the object reference.
            var existing = selectedFilter.Where(x => x.CodeEsp == booking.CodeEsp || x.CodeEng == booking.CodeEng).FirstOrDefault();
            if (existing != null)
            {
                selectedFilter.Remove(existing);
                button.ShowIcon = false;
                button.ShowSelectionIndicator = false;
                button.BackgroundColor = Color.White;
                button.TextColor = Color.Black;
            }
            else
            {
                selectedFilter.Add(booking);
                button.ShowIcon = true;
                button.ShowSelectionIndicator = true;
                button.BackgroundColor = Color.FromHex("#004B87");
                button.TextColor = Color.White;
            }

            // Recomputed after every toggle, so deselecting the last chip hides the clear button
            // again.
            if (selectedFilter.Count > 0)
            {
                ButtonClearFilter.IsVisible = true;
            }
            else
            {
                ButtonClearFilter.IsVisible = false;
            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Opens the chat page as a further animated popup on top of this one.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the current selection to MessagingCenter subscribers under the message
        /// "selectedFilters", with the running application as sender, then closes this popup.
        /// </summary>
        private async void Show_Clicked(object sender, EventArgs args)
        {
            try
            {
                // Subscribers get the list itself, not a copy.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "selectedFilters", selectedFilter);

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the whole chip group with a fresh one in which every chip is plain, instead of
        /// restyling the existing chips.
        /// </summary>
        void ButtonClearFilter_Clicked(object sender, EventArgs e)
        {
            DynamicStack.Children.Clear();

            if (sortList != null)
            {
                var chipGroup = new SfChipGroup() { Type = SfChipsType.Choice, ChipBackgroundColor = Color.White, ShowIcon = false, SelectionIndicatorColor = Color.White, SelectedChipBackgroundColor = Color.FromHex("#004B87") };
                var flex = new FlexLayout()
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    AlignContent = FlexAlignContent.Start,
                    JustifyContent = FlexJustify.Start,
                    AlignItems = FlexAlignItems.Start
                };

                chipGroup.ChipPadding = new Thickness(0, 8, 0, 0);
                // The new group needs its own click subscription, or the rebuilt chips would not
                // toggle.
                chipGroup.ChipClicked += ChipGroup_ChipClicked;
                chipGroup.ChipLayout = flex;
                var fontFamily = Device.RuntimePlatform.Equals("iOS") ? "OpenSans-Regular.ttf" : "OpenSans-Regular.ttf#OpenSans-Regular";
                foreach (var item in sortList)
                {
                    // Same chip styling as in the constructor but without the selected-state
                    // check, so each chip starts unselected.
                    var any = new SfChip { BindingContext = item, Text = item.Description, Margin = new Thickness(4, 15, 4, 0), WidthRequest = 150, FontFamily = fontFamily, FontSize = 13, FontAttributes = FontAttributes.None, TextColor = Color.Black, BorderWidth = 1.5, BorderColor = Color.FromHex("#004B87"), ShowIcon = false, ShowSelectionIndicator = false, ShowCloseButton = false, SelectionIndicatorColor = Color.White, PressedBackgroundColor = Color.FromHex("#004B87"), BackgroundColor = Color.White, CornerRadius = 20 };
                    chipGroup.Items.Add(any);
                }
                DynamicStack.Children.Add(chipGroup);

                ButtonClearFilter.IsVisible = false;
                // Emptied only after the rebuild; the new chips never consult the list, so this
                // order has no effect on their styling.
                selectedFilter.Clear();
            }
        }
    }
}
