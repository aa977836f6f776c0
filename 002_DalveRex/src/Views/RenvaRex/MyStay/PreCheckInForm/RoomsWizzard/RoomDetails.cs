/*
 * Shows one available room during pre-check-in, taking it from the page's BindingContext as an
 * AvailableRooms. When the binding context changes, the page fills the title, main image, gallery
 * button and the select button's look. OnAppearing then fills the description and amenity rows, so
 * the context must be set before the page appears. Selecting the room broadcasts "SelectRoom" with
 * the room and pops the page. Other handlers close the page, open a gallery bound to the same
 * room, or push a chat popup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DALVEREX.CustomControls;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Microsoft.AppCenter.Analytics.Analytics;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm.RoomsWizzard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomDetails : ContentPage
    {   
        public RoomDetails()
        {
            InitializeComponent();
            // Without a back button, the page is left through the close and select handlers.
            NavigationPage.SetHasBackButton(this, false);
        }

        /// <summary>
        /// Assigned only in OnBindingContextChanged and read by every later handler and
        /// OnAppearing.
        /// </summary>
        AvailableRooms bindingRoomType;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast sits outside the try, so a context of another non-null type throws here
            // uncaught.
            bindingRoomType = (AvailableRooms)this.BindingContext;

            try
            {
                // Announced as "RoomDetailsPreCheckIn" here, while OnAppearing sends
                // "RoomDetails".
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RoomDetailsPreCheckIn");

                LabelTitle.Text = !string.IsNullOrEmpty(bindingRoomType.Name) ? bindingRoomType.Name : string.Empty;
                LabelName.Text = !string.IsNullOrEmpty(bindingRoomType.Name) ? bindingRoomType.Name : string.Empty;


                ImageGallery.Source = "Gallery.svg";
                // The gallery icon shows only when the room has at least one image.
                ImageGallery.IsVisible = bindingRoomType.Images != null && bindingRoomType.Images.Count > 0 ? true : false;

                ImageGallery.Effects.Add(new ViewShadowEffect
                {
                    DistanceX = (float)2.0,
                    DistanceY = (float)5.0,
                    Color = Color.FromHex("#1C1E1F"),
                });

                RoomImage.Source = (bindingRoomType.Images != null && bindingRoomType.Images.Count > 0) ? getImageUrl(bindingRoomType) : string.Empty;

                var parameter = new Dictionary<string, object>()
                {
                    { "Destination", GlobalVariables.PreCheckIn.Destination },
                    { "CheckOut", GlobalVariables.PreCheckIn.BookingDetails.EndDate.ToShortDateString()},
                    { "CheckIn",  GlobalVariables.PreCheckIn.BookingDetails.StartDate.ToShortDateString()}
                };

                // The button takes the white outlined style only once some room has been picked.
                // It reads the confirm label when this room's number matches the picked room, and
                // the change-room label otherwise.
                if (GlobalVariables.PreCheckIn.SelectedRoom != null)
                {
                    ButtonSelectRoom.TextColor = Color.FromHex("004B87");
                    ButtonSelectRoom.BackgroundColor = Color.White;
                    ButtonSelectRoom.BorderColor = Color.FromHex("004B87");
                    ButtonSelectRoom.BorderWidth = 2.0;
                    ButtonSelectRoom.Text = ((bindingRoomType.RoomNum == GlobalVariables.PreCheckIn.SelectedRoom.RoomNum) ? L10n.Localize("ConfirmRequestTitle", "") : L10n.Localize("PreCheckInChangeRoom", ""));
                }
            }
            catch(Exception e) {
                
            }
        }

        /// <summary>
        /// Searches the bound room's images for the first one whose type contains "Main" and whose
        /// URL contains "3x". If none matches, Find gives null and an empty string is returned.
        /// </summary>
        private string getImageUrl(AvailableRooms room)
        {
            var mainImage = bindingRoomType.Images
                .Find(image => image.ImageType.Contains("Main") && image.Url.Contains("3x"));

            if (mainImage != null && !string.IsNullOrEmpty(mainImage.Url))
            {
                return mainImage.Url;
            }

            return string.Empty;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RoomDetails");
                // The indicator and shadow are hidden again after the loop or in the catch, so
                // they never stay on.
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                CloseImage.Source = "WhiteClose.svg";
                // Cleared so that appearing again does not duplicate the amenity rows.
                DynamicStack_Amenities.Children.Clear();

                var servicesArray = bindingRoomType.ServicesArray;
                var brand = GlobalVariables.PreCheckIn.BookingDetails.BrandCode;
                var property = GlobalVariables.PreCheckIn.BookingDetails.HotelCode;

                DescriptionTitle.IsVisible = !string.IsNullOrEmpty(bindingRoomType.Description) ? true : false;
                LabelDescription.Text = !string.IsNullOrEmpty(bindingRoomType.Description) ? bindingRoomType.Description : string.Empty;

                if (string.IsNullOrEmpty(bindingRoomType.Description))
                {
                    // With no description, its row collapses to zero height instead of leaving a
                    // gap.
                    DescriptionRow.Height = new GridLength(0);
                }

                // A null ServicesArray throws here, which leaves the amenity list empty through
                // the catch.
                foreach (var item in servicesArray)
                {
                    // Entries containing ">", "/" or "&", or the markers standardRoom or
                    // suiteRoom, are skipped. For example, "WiFi" is shown but "Bath/Shower" is
                    // not.
                    if (!string.IsNullOrEmpty(item) && !item.Contains(">") && !item.Contains("/") && !item.Contains("&") && !string.IsNullOrEmpty(item) && !item.Contains("standardRoom") && !item.Contains("suiteRoom"))
                    {
                        DynamicStack_Amenities.Children.Add(new StringCellView
                        {
                            BindingContext = item
                        });
                    }
                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;

            }
            catch (Exception e)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        private async void Handle_GalleryTapped(object sender, EventArgs e)
        {
            try
            {
                // The gallery page receives the same room object as its context.
                await Navigation.PushAsync(new RoomsGallery { BindingContext = bindingRoomType });
                
            }
            catch (Exception ex)
            { 
            }
        }

        private async void Reserve_Clicked(object sender, EventArgs args)
        {
            try
            {
                
                // MessagingCenter delivers synchronously, so SelectRoom subscribers receive the
                // room before this page is popped.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectRoom", bindingRoomType);
                await Navigation.PopAsync();

            }
            catch (Exception ex)
            {
            }
        }


        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The chat view opens as a popup over this page, not as a pushed page.
                await PopupNavigation.PushAsync(new PopUp.ChatWebView());
            }
            catch (Exception ex)
            {
            }
        }


    }
}
