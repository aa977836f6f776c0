/*
 * Shows one room type's details on a page. The binding context supplies a list of strings, and its
 * first three entries are passed to the service to fetch the room. Each time the page appears, the
 * title, description, main image and amenity list are refilled from that result. Tapping the
 * gallery icon opens a gallery page for the fetched room, the close icon pops this page, and
 * another handler opens a chat popup. Exceptions in these steps are caught and ignored.
 */
using System;
using System.Collections.Generic;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomDetailsHome : ContentPage
    {
        GenericRoomType bindingRoom;
        List<string> bindingString;
        public RoomDetailsHome()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The context must be a List<string> with at least three entries for the fetch in
            // OnAppearing.
            bindingString = (List<string>)BindingContext;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells app-level MessagingCenter subscribers that the RoomDetails page was
                // pushed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RoomDetails");
                CloseImage.Source = "WhiteClose.svg";
                // Cleared first so that showing the page again does not duplicate the amenity
                // cells.
                DynamicStack_Amenities.Children.Clear();
                if (bindingString.Count > 0)
                    bindingRoom = await VelreTo.DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(bindingString[0], bindingString[1], bindingString[2]);

                LabelTitle.Text = !string.IsNullOrEmpty(bindingRoom.Name) ? bindingRoom.Name : string.Empty;
                LabelName.Text = !string.IsNullOrEmpty(bindingRoom.Name) ? bindingRoom.Name : string.Empty;
                LabelDescription.Text = !string.IsNullOrEmpty(bindingRoom.LongDescription) ? bindingRoom.LongDescription : string.Empty;

                ImageGallery.Source = "Gallery.svg";
                ImageGallery.IsVisible = bindingRoom.Gallery.Count > 0;
                ImageGallery.Effects.Add(new ViewShadowEffect() { DistanceX = 2, DistanceY = 5, Color = Color.FromHex("#1C1E1F") });
                var standardUrl = bindingRoom.ServicesArray;
                // Uses the first gallery entry whose Type contains "Main" and whose Url contains
                // "2x". If there is no match or the gallery is empty, the source is an empty
                // string.
                RoomImage.Source = bindingRoom.Gallery.Count > 0 ? bindingRoom.Gallery.Find(image => image.Type.Contains("Main") && image.Url.Contains("2x"))?.Url ?? string.Empty : string.Empty;

                foreach (string url in standardUrl)
                {
                    // Keeps only non-empty entries without ">", "/", "&", "standardRoom" or
                    // "suiteRoom". For example, "Free WiFi" becomes a cell, while "a/b" is
                    // skipped.
                    if (!string.IsNullOrEmpty(url) && !url.Contains(">") && !url.Contains("/") && !url.Contains("&") &&
                        !string.IsNullOrEmpty(url) && !url.Contains("standardRoom") && !url.Contains("suiteRoom"))
                        DynamicStack_Amenities.Children.Add(new StringCellView { BindingContext = url });
                }
            }
            catch (Exception) { }
        }

        async void Handle_GalleryTapped(object sender, EventArgs e)
        {
            try
            {
                // The gallery page receives the room fetched in OnAppearing as its context.
                await Navigation.PushAsync(new RoomGalleryHome() { BindingContext = bindingRoom });
            }
            catch (Exception) { }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception) { }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Shows the chat view as an animated popup.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception) { }
        }
    }
}
