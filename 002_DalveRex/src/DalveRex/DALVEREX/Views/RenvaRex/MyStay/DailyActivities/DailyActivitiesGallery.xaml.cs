/*
 * Shows the images of one daily activity taken from the binding context: each appearance rebuilds
 * the gallery stack from its images, or, when there are none, shows a no-gallery label instead of
 * the scroll view and top button. Handlers pop the page, scroll to the top or push a chat popup,
 * and swallow any exception.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.MyStay;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.MyStay
{
  public partial class DailyActivitiesGallery : ContentPage
  {
    public System.Action<ContentPage> PushPage;

    DailyActivity bindingDailyActivity;

    public DailyActivitiesGallery()
    {
      InitializeComponent();

      // Without a back button, the close image is the page's way back.
      NavigationPage.SetHasBackButton(this, false);

    }

    protected override void OnBindingContextChanged()
    {
      base.OnBindingContextChanged();

      // A context that is not a DailyActivity makes this cast throw.
      bindingDailyActivity = (DailyActivity)BindingContext;

      // Only the escaped ampersand is decoded, e.g. "Arts &amp; Crafts" becomes "Arts & Crafts".
      LabelTitle.Text = bindingDailyActivity.Name.Contains("&amp;")
               ? bindingDailyActivity.Name.Replace("&amp;", "&")
               : bindingDailyActivity.Name;

    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      try
      {

        MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "DailyActivitiesGallery");

        CloseImage.Source = "WhiteClose.svg";

        if (bindingDailyActivity.Images.Count > 0)
        {
          // Clearing first stops repeated appearances from adding the images twice.
          StackGallery.Children.Clear();
          foreach (VelreTo.Source.Models.DALVEREX.ActivityImage img in bindingDailyActivity.Images)
          {
            CustomControls.CustomMultimediaCellView custonView = new CustomControls.CustomMultimediaCellView
            {
              BindingContext = img.Url,
            };

            StackGallery.Children.Add(custonView);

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
        ;
      }
    }

    async void Handle_CloseTapped(object sender, System.EventArgs e)
    {
      try
      {
        await Navigation.PopAsync();
      }
      catch (Exception)
      {
        ;
      }
    }

    void Handle_GoToTopTaped(object sender, System.EventArgs e)
    {
      try
      {
        ScrollGallery.ScrollToAsync(0, 0, true);
      }
      catch (Exception)
      {
        ;
      }
    }

    // =============== Opens chat PopUp when the button is clicked
    async void OpenWebView_Handler(object sender, EventArgs e)
    {
      try
      {

        await PopupNavigation.PushAsync(new ChatWebView(), true);

      }
      catch (Exception)
      {
        ;
      }
    }

  }
}
