/*
 * Fills a room-rate list and drives an accordion that shows or hides it. Whenever the bound room
 * changes, the rows in ListRates are rebuilt with one two-column row per rate, showing the date on
 * the left and the amount on the right. ExpandContent toggles RatesDetail and animates the
 * accordion icon and panel. DeselectItem clears the selection on a list.
 */
using DALVEREX.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomReservationRatesCellView : ContentView
    {
        public CustomReservationRatesCellView()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // The cast comes before Clear, so if the context is not a GenericBookingRoom the
                // exception skips the clear and the old rows stay.
                var room = (VelreTo.Source.Models.Booking.GenericBookingRoom)BindingContext;
                // Clearing first means a rebind shows only the new room's rates and does not add
                // rows to those of the last room.
                this.ListRates.Children.Clear();
                foreach (var rate in room.Rates)
                {
                    // Each row is 35 units tall, and the star widths of 1 and 2 give the date one
                    // third of the width and the amount two thirds.
                    Grid row = new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 35,
                        Padding = 0,
                        BackgroundColor = Color.Transparent,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            },
                            new ColumnDefinition
                            {
                                Width = new GridLength(2, GridUnitType.Star)
                            }
                        }
                    };
                     // Goes into column 0, row 0, left-aligned. NoWrap keeps the text within the
                     // fixed row height.
                     row.Children.Add(new CustomLabel
                     {
                        Text = rate.DateFormatted,
                        TextColor = Color.Gray,
                        FontFamily = "OpenSans-Regular",
                        FontExtension = ".ttf",
                        HorizontalTextAlignment = TextAlignment.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        FontSize = 14,
                        LineBreakMode = LineBreakMode.NoWrap
                    }, 0, 0);
                    // Goes into column 1, right-aligned, so the amounts line up along the right
                    // edge.
                    row.Children.Add(new CustomLabel
                    {
                        Text = rate.AmountFormatted,
                        TextColor = Color.FromHex("9B8755"),
                        FontFamily = "OpenSans-Regular",
                        FontExtension = ".ttf",
                        HorizontalTextAlignment = TextAlignment.End,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        FontSize = 14,
                        LineBreakMode = LineBreakMode.NoWrap
                    }, 1, 0);
                    this.ListRates.Children.Add(row);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clearing SelectedItem lets the same row be tapped again. The cast assumes the sender is
        /// a CustomListView.
        /// </summary>
        public void DeselectItem(object sender, EventArgs e)
        {
            ((CustomListView)sender).SelectedItem = null;
        }

        private async void ExpandContent(object sender, EventArgs e)
        {
            try
            {
                this.RatesDetail.TranslationY = RatesDetail.IsVisible ? -20 : 0;
                this.RatesDetail.IsVisible = !this.RatesDetail.IsVisible;
                // The rotation is not awaited, so this 250 ms turn runs alongside the 100 ms
                // translate below. The icon turns to 180 when the panel is shown and back to 0
                // when it is hidden.
                this.IconAccordion.RotateTo(this.RatesDetail.IsVisible ? 180 : 0, 250);
                await this.RatesDetail.TranslateTo(0, this.RatesDetail.IsVisible ? 0 : -20, 100);
            }
            catch (Exception) { }
        }
    }
}
