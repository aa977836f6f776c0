/*
 * Shows a hotel's room types as a list. The hotel comes from the page's BindingContext, which must
 * be a HotelInformation set before the page appears; otherwise loading fails and the no-content
 * view is shown. Each time the page appears it fetches the room types, then fetches details per
 * room to fill each thumbnail and long description, and binds the list. Tapping a row opens that
 * room's detail page, and another handler opens a chat popup.
 */
using System.Collections.Generic;
using System;
using Xamarin.Forms;
using DALVEREX.Helpers;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using VelreTo;
using VelreTo.Source.Models.DALVEREX;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.Home
{
    public partial class CatalogueRooms : ContentPage
    {
        private List<GenericRoomType> roomTypesList;
        /// <summary>
        /// Assigned only in OnBindingContextChanged and read by the loading and tap code.
        /// </summary>
        private HotelInformation hotelDetails;

        public CatalogueRooms()
        {
            InitializeComponent();

            TitleLabel.Text = VelreTo.I18n.L10n.Localize("AllRooms", "");

            roomTypesList = new List<GenericRoomType>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                // Announces this page's name through MessagingCenter every time it appears.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "CatalogueRooms");

                if (roomTypesList == null)
                {
                    roomTypesList = new List<GenericRoomType>();
                }

                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;

                // Refetched on every appearance, replacing any earlier list.
                roomTypesList = await DALVEREXService.GetRoomTypes(hotelDetails.BrandCode, hotelDetails.HotelCode);



                if (roomTypesList != null)
                {
                    foreach (var room in roomTypesList)
                    {
                        // One awaited request per room, run one after another, so loading time
                        // grows with the room count.
                        GenericRoomType roomdetails = await DALVEREXService.GetRoomTypesDetails(hotelDetails.BrandCode, hotelDetails.HotelCode, room.Code);
                        // Uses the URL of the first gallery image whose Type contains "Main" and
                        // whose Url contains "2x"; a null or empty gallery, or no match, gives an
                        // empty string.
                        room.Thumbnail = roomdetails.Gallery != null ? roomdetails.Gallery.Count > 0 ? roomdetails.Gallery.Exists(image => (image.Type.Contains("Main") && image.Url.Contains("2x"))) ? roomdetails.Gallery.Find(image => (image.Type.Contains("Main") && image.Url.Contains("2x"))).Url : string.Empty : string.Empty : string.Empty;
                        room.LongDescription = !string.IsNullOrEmpty(roomdetails.LongDescription) ? roomdetails.LongDescription : string.Empty;

                    }
                    FullRooms_ListView.IsVisible = true;
                    FullRooms_ListView.BindingContext = roomTypesList;
                }
                else
                {
                    // Only a null result shows no-content; an empty list is still bound and shown.
                    StackNoContent.IsVisible = true;
                    FullRooms_ListView.IsVisible = false;
                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing hotel or a request error, hides the loader and
                // shows no-content.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                FullRooms_ListView.IsVisible = false;
                StackNoContent.IsVisible = true;
            }
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            hotelDetails = (HotelInformation)BindingContext;
        }
        async void CatalogueRoom_Tapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                GenericRoomType roomTapped = (GenericRoomType)args.Item;
                // Brand code, hotel code and room code, in that order, become the detail page's
                // BindingContext.
                var parameter = new List<string> { hotelDetails.BrandCode, hotelDetails.HotelCode, roomTapped.Code };

                var catalogueRoomDetail = new RoomDetailsHome { BindingContext = parameter };
                // After navigation the selection is cleared so the row does not stay selected.
                await Navigation.PushAsync(catalogueRoomDetail);
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
            }
        }
        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens the chat as a popup over this page; errors are ignored.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception ex)
            {
            }
        }
    }
}
