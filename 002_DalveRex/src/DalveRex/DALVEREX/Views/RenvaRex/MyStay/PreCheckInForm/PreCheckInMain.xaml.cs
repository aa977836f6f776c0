/*
 * Runs a step-by-step pre-check-in for a reservation, showing one step view at a time and keeping
 * a shared index, the header labels and a circular progress bar in line with it. Step titles and
 * step views sit in two lists with matching indexes; when a payment is involved, a payment step is
 * put at the front and every later index moves up by one. Child views move the wizard by sending
 * MessagingCenter messages, which this page subscribes to on appearing and drops on disappearing;
 * the handlers call the forward and back helpers or jump straight to the companions or room step.
 * The confirm message saves, authorizes and reloads the pre-check-in, trims the navigation stack
 * and then announces the confirmation.
 */
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models.DALVEREX;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DALVEREX.DALVEREXApp;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
    /// <summary>
    ///  Description: PreCheckInMain Xaml class.
    /// </summary>		
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreCheckInMain : ContentPage
    {
        //----------------------------------------- INITIALIZATION AND LIFE CYCLE PAGE

        int ActualIndex = 0;
        /// <summary>
        /// Views for each step, with the same indexes as steps, so stepViews[ActualIndex] shows the
        /// step titled steps[ActualIndex]; the two lists must always be changed together.
        /// </summary>
        List<ContentView> stepViews;
        /// <summary>
        /// Titles are localized once, when the page is built; ActiveNextTab compares them against a
        /// fresh Localize("ChooseRoom") call, so both must use the same key.
        /// </summary>
        List<string> steps = new List<string>() { L10n.Localize("PreCheckInData", ""), L10n.Localize("Companions", ""), L10n.Localize("ChooseRoom", ""), L10n.Localize("PreCheckInReview", "") };
        /// <summary>
        /// Stays null when the constructor gets no reservation; it is later passed to the review
        /// view and to the update and authorize calls.
        /// </summary>
        ReservationRequest reservation;
        bool isFromPaymentForm;
        /// <summary>
        /// Set the first time ActiveNextTab reaches the room step, so that path sends UpdateRooms
        /// only once per page instance.
        /// </summary>
        bool requestRooms = false;
        /// <summary>
        /// Method: PreCheckInMain Constructor.
        /// </summary>
        public PreCheckInMain(ReservationRequest reservation = null, bool isFromPaymentForm = false)
        {
            InitializeComponent();
            ActualIndex = 0;

            //It has the reservations object
            if (reservation != null)
            {
                this.reservation = reservation;
                // Broadcast only when a reservation was given, so views listening for
                // "ReservationData" can fill themselves from it.
                MessagingCenter.Send<DALVEREXApp, ReservationRequest>(Application.Current as DALVEREXApp, "ReservationData", reservation);
            }
            // The order here sets the step order; Step0 is added in front only in the payment
            // variant below.
            stepViews = new List<ContentView>() { Step1, Step2, Step3, Step4 };

            // Payment variant: titles become Payment, Data, Companions, Room, Review and views
            // become Step0 to Step4, so the room step moves from index 2 to index 3.
            if (isFromPaymentForm || !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TransactionId))
            {
                Step0.IsVisible = true;
                Step1.IsVisible = false;
                steps.Insert(0, L10n.Localize("PaymentTitle", ""));
                stepViews.Insert(0, Step0);
                // One progress unit per step, because Progress is always set to ActualIndex + 1.
                CircularProgressBar.Maximum = 5;
                MessagingCenter.Send<DALVEREXApp, string>(Application.Current as DALVEREXApp, "SetBackButtonText", L10n.Localize("Back",""));
            }
            //Set the first state (after the payment step, when there is one)
            Step.Text = steps[0];
            // Example: "1 of 5" in the payment variant and "1 of 4" otherwise; steps[1] always
            // exists because the list holds at least four titles.
            StepNum.Text = "1 " + L10n.Localize("PrecheckInOf", "") + " " + steps.Count;
            StepNext.Text = L10n.Localize("Next", "") + ": " + steps[1];
            // A transaction id already present means payment is done, so the wizard opens on the
            // data step at index 1; the same check above has already added the payment step, so
            // the indexes line up.
            if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TransactionId))
            {
                ActualIndex = 1;
                // A progress of 2 out of 5 shows the payment step as passed.
                CircularProgressBar.Progress = ActualIndex + 1;
                Step.Text = steps[1];
                StepNum.Text = "2 " + L10n.Localize("PrecheckInOf", "") + " " + steps.Count;
                StepNext.Text = L10n.Localize("Next", "") + ": " + steps[2];
                Step0.IsVisible = false;
                Step1.IsVisible = true;
            }
            // The constructor uses the parameter; the message handlers and ActiveBackTab read this
            // field.
            this.isFromPaymentForm = isFromPaymentForm;

            if (Device.RuntimePlatform == "iOS")
                MainGrid.Padding = new Thickness(0, 45, 0, 0);
            else
                MainGrid.Padding = new Thickness(0, 20, 0, 0);
        }

        /// <summary>
        /// Method: OnBackButtonPressed.
        /// Description: Disable the back button of the device.
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so the page is only left through
            // ActiveBackTab or the finish and confirm flows.
            return true;
        }

        /// <summary>
        /// Method OnAppearing.
        /// Description: Ceates the observers of the screen.
        /// </summary>
        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Subscriptions are made again each time the page appears and are paired with the
            // unsubscribes in OnDisappearing; errors while subscribing are swallowed.
            try
            {
                /* Observer: InvisibleLoading
                 * Description: call the loading of the messagecenter.
                 * sender: DALVEREXApp.
                 * state: boolean.
                 */
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "InvisibleLoading", async (DALVEREXApp sender, bool state) =>
                {
                    //Show or hide the invisible loading
                    StackShadowInvisible.IsVisible = state;

                });

                /* Observer: SetLoadingBackground
                 * Description: Show the loading while the app is waiting for the response of the server.
                 * sender: DALVEREXApp.
                 * state: boolean.
                 */
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetLoadingBackground", async (DALVEREXApp sender, bool state) =>
                {
                    //Show or hide the loading background
                    StackShadow.IsVisible = state;
                    // SetLoadingBackground shows both the shadow and the spinner, while
                    // InvisibleLoading only toggles the transparent shield.
                    Indicator.IsVisible = state;

                });


                /* Observer: FinishPreCheckIn
                * Description: Go back to the main page.
                * sender: DALVEREXApp.
                */
                MessagingCenter.Subscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "FinishPreCheckIn", async (DALVEREXApp sender) =>
                {
                    // Each branch removes pages from the top down and keeps the first three
                    // entries; starting at the highest index keeps the lower indexes valid.
                    // Example: a stack of six pages loses indexes 5, 4 and 3.
                    if (isFromPaymentForm)
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[i]);
                            }
                        }
                        else
                        {
                            for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[i]);
                            }
                        }
                    }
                    else
                    {
                        for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[i]);
                        }
                    }
                });


                /* Observer: PreCheckInFormConfirm
                * Description: the review step confirms: sends the guest data and the chosen room, goes back to the stay and shows the pre-check-in done.
                * sender: DALVEREXApp.
                */
                MessagingCenter.Subscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "PreCheckInFormConfirm", async (DALVEREXApp sender) =>
                {
                    try
                    {
                        // The loading overlay is shown before the server calls and is hidden only
                        // on failure; on success the page is popped.
                        StackShadow.IsVisible = true;
                        Indicator.IsVisible = true;
                        // The three calls run one after another, each awaited, so a failed update
                        // skips authorization and the search and goes to the catch, which shows
                        // the error message.
                        await DALVEREXAppCore.DALVEREXService.UpdateReservation(reservation, DALVEREXAppCore.DALVEREXService.PreCheckIn);
                        await DALVEREXAppCore.DALVEREXService.AuthorizePrecheckIn(reservation, DALVEREXAppCore.DALVEREXService.PreCheckIn);
                        var done = await DALVEREXAppCore.DALVEREXService.SearchPreCheckIn(DALVEREXAppCore.DALVEREXService.CurrentSearchPreCheckIn);
                        // Hotel group, code and name are copied from the reservation onto the
                        // pre-check-in just found before it becomes the current one.
                        done.HotelGroup = reservation.HotelGroup;
                        done.HotelCode = reservation.HotelCode;
                        done.HotelName = reservation.HotelName;
                        DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn = done;
                        // Kept in a local so the loop below works on the same navigation object
                        // after FinishPreCheckIn has trimmed the stack.
                        var navigation = Navigation;
                        // This page's own FinishPreCheckIn subscriber also runs and removes every
                        // page above the third entry.
                        MessagingCenter.Send(Application.Current as DALVEREXApp, "FinishPreCheckIn");
                        // Pops without animation until one page is left or the top page is a
                        // PreCheckInResult or a Stays page.
                        while (navigation.NavigationStack.Count > 1 && !(navigation.NavigationStack[navigation.NavigationStack.Count - 1] is PreCheckInGuest.PreCheckInResult || navigation.NavigationStack[navigation.NavigationStack.Count - 1] is Stays))
                        {
                            await navigation.PopAsync(false);
                        }
                        // Sent only after the stack has been popped down.
                        MessagingCenter.Send(Application.Current as DALVEREXApp, "ConfirmationPreCheckIn", true);
                    }
                    catch (Exception ex)
                    {
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        await DisplayAlert("RenvaRex", ex.Message, "Ok");
                    }
                });

                // The bool payloads of SetNextStep, SetBackStep, SetSecondStep and
                // UpdateSelectedRoom are ignored; only the message counts.
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetNextStep", async (DALVEREXApp sender, bool tappedItem) =>
                {
                    ActiveNextTab();
                });

                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetBackStep", async (DALVEREXApp sender, bool tappedItem) =>
                {
                    ActiveBackTab();
                });

                // Jumps straight to the companions step, which is index 2 with the payment step
                // and index 1 without it.
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetSecondStep", async (DALVEREXApp sender, bool tappedItem) =>
                {
                    if (isFromPaymentForm || !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TransactionId))
                    {
                        ActualIndex = 2;
                    }
                    else
                    {
                        ActualIndex = 1;
                    }
                    Step.Text = steps[ActualIndex];
                    CircularProgressBar.Progress = ActualIndex + 1;
                    StepNum.Text = (ActualIndex+1) + " " + L10n.Localize("PrecheckInOf", "") + " " + steps.Count;
                    // In both variants steps[ActualIndex + 1] is the room step, so this index is
                    // in range.
                    StepNext.Text = L10n.Localize("Next", "") + ": " + steps[ActualIndex + 1];
                    Step1.IsVisible = false;
                    Step2.IsVisible = true;
                    Step3.IsVisible = false;
                    Step3.IsVisible = false;
                    // Hides the shield that DisableTabItemMovement shows on a backward tab tap.
                    StackShadowInvisible.IsVisible = false;
                });

                // Jumps to the room step (index 3 with payment, 2 without) and asks for a room
                // reload on every call, whatever requestRooms says.
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "UpdateSelectedRoom", async (DALVEREXApp sender, bool tappedItem) =>
                {
                    MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "UpdateRooms", true);
                    if (isFromPaymentForm || !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TransactionId))
                    {
                        ActualIndex = 3;
                    }
                    else
                    {
                        ActualIndex = 2;
                    }
                    Step.Text = steps[ActualIndex];
                    CircularProgressBar.Progress = ActualIndex + 1;
                    StepNum.Text = (ActualIndex + 1) + " " + L10n.Localize("PrecheckInOf", "") + " " + steps.Count;
                    StepNext.IsVisible = true;
                    // From index 2 or 3 the next title is the review step; for example, with 4
                    // steps index 2 reads steps[3].
                    if(ActualIndex < steps.Count)
                        StepNext.Text = (L10n.Localize("Next", "") + ": " + steps[(ActualIndex + 1)]);
                    Step1.IsVisible = false;
                    Step2.IsVisible = false;
                    Step4.IsVisible = false;
                    Step3.IsVisible = true;
                });
            }
            catch (Exception e)
            {
                
            }
        }
        /// <summary>
        /// Method OnDisppearing.
        /// Description: Clean all observers when the screen disppeared.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            try
            {
                // Each unsubscribe uses the same generic arguments as its subscribe; if they
                // differed, the old handler would stay registered and run again next to the new
                // one on the next appearance.
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetLoadingBackground");
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetNextStep");
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "UpdateSelectedRoom");
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetBackStep");
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "SetSecondStep");
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "InvisibleLoading");
                MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "FinishPreCheckIn");
                MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "PreCheckInFormConfirm");

            }
            catch (Exception e)
            {
                
            }
        }

        //----------------------------------------- COMPONENT EVENTS

        private void DisableTabItemMovement(object sender, Syncfusion.XForms.TabView.TabItemTappedEventArgs e)
        {
            // Tabs only move backward: a tap on a tab whose title, read as a number, is below the
            // current index is allowed and becomes the new index, and any other tap is cancelled.
            // Example: at index 3, tapping tab "1" sets ActualIndex to 1, while tapping "3" is
            // cancelled.
            try
            {
                // Tab titles must be numbers; a parse failure is swallowed by the catch and leaves
                // Cancel as it was.
                if (int.Parse(e.TabItem.Title) < ActualIndex)
                {
                    // The shield blocks input until one of the step handlers hides it again.
                    StackShadowInvisible.IsVisible = true;
                    ActualIndex = int.Parse(e.TabItem.Title);
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ee)
            {
            }
        }

        /// <summary>
        /// Goes back one step; going back from the first step leaves the wizard instead.
        /// </summary>
        private async void ActiveBackTab()
        {
            try
            {
                // The index is lowered before the range check, so backing out of step 0 gives -1
                // and takes the leaving branch.
                ActualIndex = ActualIndex - 1;
                if (ActualIndex >= 0 && ActualIndex < steps.Count)
                {
                    Step.Text = steps[ActualIndex];
                    CircularProgressBar.Progress = ActualIndex + 1;
                    StepNext.IsVisible = (!(ActualIndex == steps.Count - 1));
                    if (ActualIndex < steps.Count)
                        StepNext.Text = (L10n.Localize("Next",   "") + ": " + steps[(ActualIndex + 1)]);
                    StepNum.Text = (ActualIndex + 1) + " " + L10n.Localize("PrecheckInOf", "") + " " + steps.Count;
                    // Every view is hidden first, then only the one matching the new index is
                    // shown.
                    Step1.IsVisible = false;
                    Step2.IsVisible = false;
                    Step4.IsVisible = false;
                    Step3.IsVisible = false;
                    Step0.IsVisible = false;
                    stepViews[ActualIndex].IsVisible = true;
                    StackShadowInvisible.IsVisible = false;
                }
                else
                {
                    // Leaving after a payment-form start: on iOS every page above the second entry
                    // is removed; on other platforms pages above the third entry are removed and
                    // then one more page is popped.
                    if (isFromPaymentForm)
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            for (int i = Navigation.NavigationStack.Count - 1; i > 1; i--)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[i]);
                            }
                        }
                        else
                        {
                            for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[i]);
                            }
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        // Without a payment-form start, only this page is popped.
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Moves forward one step while the index is in range, and prepares the review and room
        /// steps when they are reached.
        /// </summary>
        private void ActiveNextTab()
        {
            try
            {
                if (ActualIndex >= 0 && ActualIndex < steps.Count)
                {
                    ActualIndex = ActualIndex + 1;
                    Step.Text = steps[ActualIndex];
                    CircularProgressBar.Progress = ActualIndex + 1;
                    StepNext.IsVisible = (!(ActualIndex == steps.Count - 1));
                    // The next label is updated only when a later step exists; for example, with 4
                    // steps, moving to index 3 hides StepNext and leaves its text as it was.
                    if (ActualIndex < steps.Count - 1)
                        StepNext.Text = (L10n.Localize("Next", ""  ) + ": " + steps[(ActualIndex + 1)]);
                    StepNum.Text = (ActualIndex + 1) + " " + L10n.Localize("PrecheckInOf", "" ) + " " + steps.Count;
                    Step0.IsVisible = false;
                    Step1.IsVisible = false;
                    Step2.IsVisible = false;
                    Step4.IsVisible = false;
                    Step3.IsVisible = false;
                    stepViews[ActualIndex].IsVisible = true;
                    StackShadowInvisible.IsVisible = false;
                    // The review view is filled from the reservation each time it is reached going
                    // forward.
                    if (stepViews[ActualIndex] == Step4) Step4.ShowForm(reservation);
                    
                    // The room step is found by its localized title, and the flag makes this
                    // request go out only once.
                    if(steps[ActualIndex] == L10n.Localize("ChooseRoom", "") && !requestRooms)
                    {
                        requestRooms = true;
                        MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "UpdateRooms", true);
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        //Open the Chatbot modal
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The chat view opens as a popup through Rg.Plugins.Popup on top of this page; any
                // failure is swallowed.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception ee)
            { }
        }

    }
}
