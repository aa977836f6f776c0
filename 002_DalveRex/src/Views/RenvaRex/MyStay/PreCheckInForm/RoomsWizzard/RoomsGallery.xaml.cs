/*
 * Shows the gallery images of the room given as binding context, on a page with no back button.
 * Binding sets the title; each appearance rebuilds the image list, or shows a no-gallery message
 * when the room has no images. A close tap pops the page, and a top button scrolls back up.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm.RoomsWizzard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomsGallery : ContentPage
    {
        public Action<ContentPage> PushPage;
        private AvailableRooms bindingRoom;
        
        public RoomsGallery()
		{
			InitializeComponent();
			// The back button is hidden, so the close tap handler is the way off this page.
			NavigationPage.SetHasBackButton(this, false);
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The binding context must be an AvailableRooms, or the cast throws.
            bindingRoom = (AvailableRooms)BindingContext;
            // Turns the encoded ampersand back into one, so "Bed &amp; Breakfast" shows as "Bed &
            // Breakfast".
            LabelTitle.Text = bindingRoom.Name.Contains("&amp;") ? bindingRoom.Name.Replace("&amp;", "&") : bindingRoom.Name;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Announces this page through MessagingCenter, with the current application as
                // sender.
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "RoomGalleryPreCheckIn");
                CloseImage.Source = "WhiteClose.svg";

                if (bindingRoom.Images.Count > 0)
                {
                    // Clearing first keeps cells from piling up when the page appears again.
                    StackGallery.Children.Clear();
                    foreach (VelreTo.Source.Models.DALVEREX.Image image in bindingRoom.Images)
                        if (image.ImageType.Contains("Gallery"))
                            StackGallery.Children.Add(new CustomMultimediaCellView { BindingContext = image.Url });
                }
                else
                {
                    LabelNoGallery.IsVisible = true;
                    ScrollGallery.IsVisible = false;
                    ButtonTop.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void Handle_GoToTopTaped(object sender, System.EventArgs e)
        {
            try
            {
                // Scrolls to the top with animation; the call is not awaited.
                ScrollGallery.ScrollToAsync(0, 0, true);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
