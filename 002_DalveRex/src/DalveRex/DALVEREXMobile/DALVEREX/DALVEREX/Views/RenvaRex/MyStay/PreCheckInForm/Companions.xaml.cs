/*
 * Builds the companions step of a pre-check-in form, with one optional name cell for each extra
 * adult and for each child, and keeps a shared companions array on the app service in step with
 * those cells. The constructor lays out the cells and fills the array from the reservation's guest
 * list. It then listens for messages that set the holder's name and that replace or clear a
 * companion slot by its index. NextStep asks for confirmation when companions are expected but
 * none is named. Otherwise it reports the data to Facebook events and App Center and signals the
 * host to move forward, while BackStep signals the host to go back.
 */
using System;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.utils;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Companions : ContentView {
        /// <summary>
        /// Stops NextStep from running again while its awaited work is in progress. It is set back
        /// to true at the end of the guarded block and in the catch.
        /// </summary>
        private bool enableClicked = true;

        public Companions() {
            this.InitializeComponent();

            // Allocates the companions array that the ChangeCompanionName handler below writes
            // into by index.
            this.AddCompanions();

            this.FirstAdultTitle.Text = L10n.Localize("ReservationHolder", "");

            // Subscribe LabelName Event
            MessagingCenter.Subscribe<DALVEREXApp, string>(Application.Current, "SetFirstNameCompanion", async (sender, name) => {
                try {
                    this.FirstAdultName.Text = name;
                } catch (Exception) {
                }
            });

            // Subscribe Change Companion Name Event
            MessagingCenter.Subscribe<DALVEREXApp, CompanionsModel>(Application.Current, "ChangeCompanionName", async (sender, companion) => {
                try {
                    if (string.IsNullOrEmpty(companion.Name)) {
                        // An empty name sets the slot to null, so NextStep no longer counts it. An
                        // index outside the array throws, and the catch swallows it.
                        DALVEREXService.PreCheckIn.companions[companion.Index] = null;
                    } else {
                        DALVEREXService.PreCheckIn.companions[companion.Index] = companion;
                    }
                } catch (Exception) {
                }
            });
        }

        private void AddCompanions() {
            try {
                int adults = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.AdultsQuantity;
                int children = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ChildrenQuantity;
                // One running index spans both loops, so adults fill the first slots and children
                // follow them.
                int index = 0;

                if (DALVEREXAppCore.DALVEREXService.PreCheckIn == null) {
                    DALVEREXAppCore.DALVEREXService.PreCheckIn = new PreCheckInModel();
                }

                // The reservation holder has no slot. For example, 3 adults and 2 children give (3
                // - 1) + 2 = 4 slots, and 1 adult with no children gives an empty array.
                DALVEREXAppCore.DALVEREXService.PreCheckIn.companions = new CompanionsModel[(adults - 1) + children];

                // Dynamic Adults Companion
                for (int i = 0; i < adults - 1; i++) {
                    // The cell gets its array slot index. The label numbering starts again at 1
                    // for each group.
                    this.DynamicAdultsCompanion.Children.Add(new CompanionCellView($"{L10n.Localize("Adult", "")} {i + 1} {L10n.Localize("Optional", "")}", index));

                    // Send names to PreCheckInModel
                    if (DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList != null && DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList.Count > index) {
                        DALVEREXAppCore.DALVEREXService.PreCheckIn.companions[index] = new CompanionsModel {
                            Name = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList[index],
                            Index = index,
                            IsAdult = true,
                        };
                    }
                    index++;
                }

                // Dynamic Younger Companion
                for (int i = 0; i < children; i++) {
                    // Children take the slots after the adults, so the first child uses index
                    // adults - 1.
                    this.DynamicYoungerCompanion.Children.Add(new CompanionCellView($"{L10n.Localize("YoungerCompanion", "")} {i + 1} {L10n.Localize("Optional", "")}", index));

                    // Send names to PreCheckInModel
                    if (DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList != null && DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList.Count > index) {
                        DALVEREXAppCore.DALVEREXService.PreCheckIn.companions[index] = new CompanionsModel {
                            Name = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.GuestList[index],
                            Index = index,
                            IsAdult = false,
                        };
                    }
                    index++;
                }
            } catch (Exception) {
            }
        }

        private async void NextStep(object sender, EventArgs e) {
            try {
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "InvisibleLoading", true);
                if (this.enableClicked) {
                    this.enableClicked = false;

                    // Check any companion
                    bool companionExist = false;
                    // A slot counts only if it is non-null and its name is not blank.
                    foreach (var companion in DALVEREXAppCore.DALVEREXService.PreCheckIn.companions) {
                        if (companion != null) {
                            if (!string.IsNullOrWhiteSpace(companion.Name)) {
                                companionExist = true;
                            }
                        }
                    }

                    bool confirmationShown = false;
                    // Confirmation applies only when companions are expected. With a single adult
                    // and no children, the step moves on even though the array is empty.
                    if (DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.AdultsQuantity > 1 ||
                        DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ChildrenQuantity > 0) {
                        if (!companionExist) {
                            // Hides the loading indicator before the popup, because this path does
                            // not move forward.
                            MessagingCenter.Send(((DALVEREXApp)Application.Current), "InvisibleLoading", false);
                            await PopupNavigation.PushAsync(new ConfirmationPopUp());
                            confirmationShown = true;
                        }
                    }

                    // If the popup was shown, this method neither advances nor reports analytics.
                    // The popup decides what happens next.
                    if (!confirmationShown) {
                        // The service state and the companions array are serialized to JSON
                        // strings for the Facebook event parameters.
                        var facebookDictionary = new Dictionary<string, object> {
                            {"CurrentPreCheckIn", JsonConvert.SerializeObject(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn) },
                            {"Companions", JsonConvert.SerializeObject(DALVEREXService.PreCheckIn.companions)},
                        };

                        DependencyService.Get<IFacebookEvents>().AppEvents("CompanionsPreCheckIn", 1, facebookDictionary);

                        MessagingCenter.Send(((DALVEREXApp)Application.Current), "SetNextStep", true);

                        var dictionaryAnalytics = new Dictionary<string, string>
                        {
                            { "event", "Companions Precheck in" },
                            { "groupCode", "POS" },
                        };

                        Analytics.TrackEvent("DALVEREX-FR", dictionaryAnalytics);
                    }

                    this.enableClicked = true;
                }
            } catch (Exception) {
                // Resetting the guard and hiding the loading indicator here leaves the button
                // usable after a failure.
                this.enableClicked = true;
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "InvisibleLoading", false);
            }
        }

        private void BackStep(object sender, EventArgs e) {
            try {
                // Only signals the host to go back. The companions array keeps its current
                // entries.
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "SetBackStep", true);
            } catch (Exception) {
            }
        }
    }
}
