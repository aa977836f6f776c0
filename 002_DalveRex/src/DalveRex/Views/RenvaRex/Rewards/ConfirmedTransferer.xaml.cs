/*
 * Shows the confirmation screen after a rewards transfer, using the bound ConfirmationRewards for
 * the transaction identifier, email and points spent, and the shared service for the customer's
 * balance. OnBindingContextChanged has to run before OnAppearing, which reads the stored binding
 * object. The balance is read, refreshed after a delay and cached for ten minutes. When the server
 * has not yet shown the deduction, a locally computed figure is displayed instead. Leaving the
 * page empties the rewards cart and returns to the navigation root.
 */
using System;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelreTo.Source.Models.Rewards;
using System.Threading.Tasks;

namespace DALVEREX.Views.RenvaRex.Rewards
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmedTransferer : ContentPage
	{
		private ConfirmationRewards bindingRewards;
		private double totalAmount;
		private int totalPts;

		public ConfirmedTransferer()
		{
			InitializeComponent();
			// With the back button hidden, the close tap, which pops to the root, is the page's
			// way out.
			NavigationPage.SetHasBackButton(this, false);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// If the context is not a ConfirmationRewards, the cast throws; if it is null,
			// OnAppearing later fails and only hides the spinner.
			bindingRewards = (ConfirmationRewards) this.BindingContext;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			MessagingCenter.Send<DALVEREXApp, string>(
				(DALVEREXApp) Application.Current, "PushedPage", "ConfirmedTransferer"
			);
			try
			{
				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;

				CloseImage.Source = "WhiteClose.svg";

				TitleLabel.Text = VelreTo.I18n.L10n.Localize("SuccesfulTransaction", "");
				LabelConfirmed.Text = VelreTo.I18n.L10n.Localize("YourTransactionMade", "");
				// Shows the first non-empty value among TxnId, OrderId and TrackingId, else an
				// empty string.
				LabelId.Text = !String.IsNullOrEmpty(bindingRewards.TxnId) ? bindingRewards.TxnId : !String.IsNullOrEmpty(bindingRewards.OrderId) ? bindingRewards.OrderId : !String.IsNullOrEmpty(bindingRewards.TrackingId) ? bindingRewards.TrackingId : String.Empty;
				var oldPoints = Convert.ToInt32(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
				await VelreTo.DALVEREXAppCore.DALVEREXService.Inquiry(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
				var newvalue = Convert.ToInt32(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                totalPts = Convert.ToInt32(bindingRewards.PointsUsed);
				// An unchanged balance means the deduction is not yet applied, so points used are
				// subtracted: old 5000, new 5000, used 1200 gives 3800; a new value of 3800 is
				// shown as is.
				var pointsToShow = (oldPoints == newvalue) ? oldPoints - totalPts : newvalue;

				PointsTitle.Text = VelreTo.I18n.L10n.Localize("AvailablePoints", "");
				LabelEmail.Text = bindingRewards.Email;
				try
				{
					// Waits 3.5 seconds before querying again, and caches the inquiry and customer
					// results under FRCODE keys.
					await Task.Delay(3500);
					var response = await VelreTo.DALVEREXAppCore.DALVEREXService.Inquiry(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
					if (response != null)
					{
						VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation = response;
						utils.CacheManager.saveData("RetrieveDataPointsFRCODE", response, TimeSpan.FromMinutes(10));
					}
					var cus = await VelreTo.DALVEREXAppCore.DALVEREXService.SearchCustomer(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
					if (cus != null)
						utils.CacheManager.saveData("SearchCustomerFRCODE", cus, TimeSpan.FromMinutes(10));
					// A null response counts as 0 points, which only matches pointsToShow when
					// that is also 0.
					var points = (response != null) ? int.Parse(response.CustomerData.AvailablePoints) : 0;
					// A refreshed balance equal to the expected one is shown, with negatives as 0
					// pts; otherwise the expected figure is shown.
					LabelPoints.Text = (points == pointsToShow) ? (points >= 0 ? points.ToString("N0") + " pts" : "0 pts") : pointsToShow.ToString("N0") + " pts";
					// While the server still reports more than expected, the stored balance is
					// overwritten with the expected figure.
					if (points > pointsToShow)
					{
						VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = pointsToShow.ToString();
					}
				}
				catch(Exception f)
				{
					// Any refresh failure falls back to the locally computed figure, with
					// negatives shown as 0 pts.
					LabelPoints.Text = pointsToShow >= 0 ? pointsToShow.ToString("N0") + " pts" : "0 pts";
				}

				StackInfo.IsVisible = true;
				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
			}
			catch(Exception ex)
			{
				// The details panel stays hidden here, so only the spinner is removed.
				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
			}
		}

		async void Handle_CloseTapped(object sender, System.EventArgs e)
		{
			try
			{
				await Navigation.PopToRootAsync();
			}
			catch (Exception ex){ }
		}

		protected override async void OnDisappearing()
		{
			base.OnDisappearing();
			try
			{
				// Clears the old cart's list before replacing it, then pops to the root.
				VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList.Clear();
				VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards = new ShoppingCart();
				await Navigation.PopToRootAsync();
			}
			catch (Exception ex){ }
		}

		private async void OpenWebView_Handler(object sender, System.EventArgs e)
		{
			try
            {
				await PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
			}
            catch (Exception exc)
            {
            }
        }
	}
}
