/*
 * Shows the gallery of one room. Setting the binding context stores the room and fills the title,
 * so it must be set before the page appears. Each time the page appears, it rebuilds the image
 * stack from the room's gallery or shows a no-gallery label instead. The close tap pops the page,
 * and the top tap scrolls back to the start.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomGalleryHome : ContentPage
    {
        /// <summary>
        /// Set in OnBindingContextChanged and read in OnAppearing.
        /// </summary>
        private GenericRoomType bindingRoom;

        public RoomGalleryHome()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingRoom = (GenericRoomType)BindingContext;

            // Decodes the HTML ampersand entity, so "Spa &amp; Pool" shows as "Spa & Pool".
            LabelTitle.Text = bindingRoom.Name.Contains("&amp;") ? bindingRoom.Name.Replace("&amp;", "&") : bindingRoom.Name;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells app-level subscribers that the page named "RoomGallery" was pushed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RoomGallery");
                CloseImage.Source = "WhiteClose.svg";

                if (bindingRoom.Gallery.Count > 0)
                {
                    // Clearing first stops the cells from piling up when the page appears again.
                    StackGallery.Children.Clear();
                    foreach (var i in bindingRoom.Gallery)
                    {
                        // A cell is made only for entries whose Type contains "Gallery" and whose
                        // Url contains "R3x". The URL string becomes the cell's binding context.
                        if (i.Type.Contains("Gallery") && i.Url.Contains("R3x"))
                        {
                            var galleryImage = new CustomMultimediaCellView
                            {
                                BindingContext = i.Url
                            };
                            StackGallery.Children.Add(galleryImage);
                        }
                    }

                }
                else
                {
                    // With an empty gallery, the label replaces the scroll view and the top
                    // button.
                    LabelNoGallery.IsVisible = true;
                    ScrollGallery.IsVisible = false;
                    ButtonTop.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
            }

        }
        async void Handle_CloseTapped(object sender, EventArgs e)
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
        void Handle_GoToTopTaped(object sender, EventArgs e)
        {
            try
            {
                 // Scrolls to the top with animation, without awaiting the result.
                 ScrollGallery.ScrollToAsync(0, 0, true);
            }
            catch (Exception ex)
            {
            }


        }


    }

}
