/*
 * Shows a room's title and a vertical list of its gallery images, with buttons to close the page
 * and to scroll back to the top. The room arrives through BindingContext: OnBindingContextChanged
 * casts and stores it, and OnAppearing reads it, so the context must be set before the page
 * appears. Every time the page appears it rebuilds the image cells, or hides the gallery and shows
 * a no-gallery label when the room has no gallery items. The message handler and OnAppearing apply
 * the same check: when guest-mode search is on and the stored FRCODE value differs from the fixed
 * code, they pop back to the navigation root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.DALVEREX;
using static VelreTo.DALVEREXAppCore;
using DALVEREX.CustomControls;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomGallery : ContentPage
    {
        public Action<ContentPage> PushPage;
        /// <summary>
        /// Holds the room cast from BindingContext, which OnAppearing reads when it builds the
        /// gallery.
        /// </summary>
        GenericRoomType bindingRoom;

        public RoomGallery()
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            //Update Booking Flow for a New User Booking
            MessagingCenter.Unsubscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateBookingFlow");
            // Unsubscribing just before this leaves only one handler for this subscriber and
            // message, so a newly built RoomGallery replaces the handler of an earlier one.
            MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateBookingFlow", async (tap) =>
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            bindingRoom = (GenericRoomType)BindingContext;

            // Turns the HTML entity into a plain ampersand, so "Suite &amp; Spa" is shown as
            // "Suite & Spa".
            LabelTitle.Text = bindingRoom.Name.Contains("&amp;") ? bindingRoom.Name.Replace("&amp;", "&") : bindingRoom.Name;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }

                MessagingCenter.Send(Xamarin.Forms.Application.Current as DALVEREX.DALVEREXApp, "PushedPage", "RoomGallery");

                CloseImage.Source = "WhiteClose.svg";

                // The branch depends only on Count, so a gallery whose items all fail the filter
                // below leaves the stack empty without showing the no-gallery label.
                if (bindingRoom.Gallery.Count > 0)
                {
                    // Clears the cells left from an earlier appearance so they are not duplicated.
                    // ToList takes a snapshot, so removing cells does not change the collection
                    // while it is being enumerated.
                    foreach (var OldCell in StackGallery.Children.OfType<CustomMultimediaCellView>().ToList())
                        StackGallery.Children.Remove(OldCell);

                    foreach (var Gallery in bindingRoom.Gallery)
                    {
                        //Get only the Gallery Images
                        if (Gallery.Type.Contains("Gallery") && Gallery.Url.Contains("R3x"))
                        {
                            // Each image URL that passes the filter becomes the binding context of
                            // its own cell.
                            CustomMultimediaCellView Stack = new CustomMultimediaCellView { BindingContext = Gallery.Url };
                            StackGallery.Children.Add(Stack);
                        }
                    }
                }
                else
                {
                    LabelNoGallery.IsVisible = true;
                    ScrollGallery.IsVisible = false;
                    ButtonTop.IsVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Returns to the previous page on the navigation stack.
                await Navigation.PopAsync();
            }
            catch (Exception)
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
                // Scrolls to the top-left corner with animation.
                ScrollGallery.ScrollToAsync(0, 0, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
