/*
 * Shows a hotel's gallery images in a scrolling stack. The hotel comes from the binding context,
 * which also sets the title. Each time the page appears, it announces itself through
 * MessagingCenter and rebuilds the stack from images whose type contains "Gallery". Taps scroll
 * back to the top or pop the page.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelGallery : ContentPage
    {
        public Action<ContentPage> PushPage;
        HotelInformation bindingHotel;

        public HotelGallery()
        {
            InitializeComponent();
            // With the back button hidden, the close image tap is the way off this page.
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The direct cast throws if the binding context is anything other than a
            // HotelInformation.
            bindingHotel = (HotelInformation)BindingContext;
            LabelTitle.Text = bindingHotel.HotelName;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "HotelGallery");
                CloseImage.Source = "WhiteClose.svg";

                if (bindingHotel.Images.Count > 0)
                {
                    // OnAppearing runs on every return to this page, so clearing first keeps cells
                    // from being added twice.
                    StackGallery.Children.Clear();
                    foreach (HotelImage item in bindingHotel.Images)
                    {
                        // This is a case-sensitive substring match, so any type containing
                        // "Gallery" qualifies.
                        if (item.ImageType.Contains("Gallery"))
                        {
                            var imageGallery = new CustomMultimediaCellView
                            {
                                BindingContext = item.Url,
                            };

                            StackGallery.Children.Add(imageGallery);
                        }
                    }
                }
                else
                {
                    // An empty image list swaps the scroll view and top button for the no-gallery
                    // label.
                    LabelNoGallery.IsVisible = true;
                    ScrollGallery.IsVisible = false;
                    ButtonTop.IsVisible = false;
                }
            }
            catch (Exception)
            {
                //Continue
            }
        }

        void Handle_GoToTopTaped(object sender, EventArgs e)
        {
            try
            {
                // The scroll is not awaited, so the catch only sees exceptions thrown before the
                // first await.
                ScrollGallery.ScrollToAsync(0, 0, true);
            }
            catch (Exception)
            {
                //Continue
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
                //Continue
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
