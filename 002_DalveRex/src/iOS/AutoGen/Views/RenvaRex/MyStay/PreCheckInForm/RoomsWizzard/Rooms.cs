/*
 * This view is the room step of a pre-check-in wizard, where the guest picks a room and moves on.
 * App-wide MessagingCenter channels on Application.Current trigger reloads, selection and
 * continuing. LoadRooms either builds one pre-assigned room from room type details or queries
 * availability, then fills the list. The choice lives in DALVEREXService.PreCheckIn.SelectedRoom,
 * which gates the next button. NextStep sends analytics events and then messages for other
 * listeners to advance the wizard. The rooms list, availabilityList and the asc sort flag are
 * shared by loading, sorting and selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.BL.Helpers;
using VelreTo.I18n;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm.RoomsWizzard
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Rooms : ContentView
  {
    /// <summary>
    /// Guards NextStep against running again while it is in progress. NextStep sets it back to true
    /// both on success and on exception.
    /// </summary>
    private bool enableClicked = true;
    private bool sorted;
    private bool isOpen;
    private Availability availability;
    private CultureInfo info;
    /// <summary>
    /// True while the list shows the reversed order. Every reload or rebind sets it back to false
    /// and rotates SortImage to 0, so the icon matches the order on screen.
    /// </summary>
    private bool asc;
    /// <summary>
    /// The source that sorting and SetSelectedRoom bind to. Each load refills it with the same
    /// items as rooms.
    /// </summary>
    private ObservableCollection<AvailableRooms> availabilityList = new ObservableCollection<AvailableRooms>();
    /// <summary>
    /// Makes the pre-assigned popup in the availability branch appear at most once for this view
    /// instance.
    /// </summary>
    private bool showedPopUp;
    private List<AvailableRooms> rooms = new List<AvailableRooms>();

    public Rooms()
    {
      this.InitializeComponent();

      this.availability = new Availability();

      // Each channel is unsubscribed before subscribing, with Application.Current as the
      // subscriber key. A new Rooms instance therefore replaces the previous instance's handler
      // instead of adding a second one.
      MessagingCenter.Unsubscribe<DALVEREXApp>((object)Xamarin.Forms.Application.Current, "RequestAvailability");
      MessagingCenter.Subscribe<DALVEREXApp>((object)Xamarin.Forms.Application.Current, "RequestAvailability", (Action<DALVEREXApp>)(sender =>
      {
        try
        {
          this.sorted = false;
        }
        catch (Exception ex)
        {
        }
      }), (DALVEREXApp) null);
      

      MessagingCenter.Unsubscribe<DALVEREXApp, bool>((object)Xamarin.Forms.Application.Current, "UpdateRooms");
      // Reloads from CurrentPreCheckIn, resets the sort direction and re-checks the next button.
      // The pull-to-refresh handler at the end of this class sends this message.
      MessagingCenter.Subscribe<DALVEREXApp, bool>((object)Xamarin.Forms.Application.Current, "UpdateRooms", (Action<DALVEREXApp, bool>) ((sender, update) =>
      {
        try
        {
          this.LoadRooms(DALVEREXService.CurrentPreCheckIn);
          this.asc = false;
          this.SortImage.RotateTo(0.0, (uint) 250, (Easing) null);
          this.ButtonNextValidation();
        }
        catch (Exception ex)
        {
        }
      }), (DALVEREXApp) null);

      MessagingCenter.Unsubscribe<DALVEREXApp, AvailableRooms>((object)Xamarin.Forms.Application.Current, "SelectRoom");
      // Stores the message payload as the selection, then rebinds the list so the change shows.
      MessagingCenter.Subscribe<DALVEREXApp, AvailableRooms>((object)Xamarin.Forms.Application.Current, "SelectRoom", (Action<DALVEREXApp, AvailableRooms>) ((sender, SelectedRoom) =>
      {
        try
        {
          DALVEREXService.PreCheckIn.SelectedRoom = SelectedRoom;
          this.SetSelectedRoom();
        }
        catch (Exception ex)
        {
        }
      }), (DALVEREXApp) null);

      MessagingCenter.Unsubscribe<DALVEREXApp>((object)Xamarin.Forms.Application.Current, "ContinuePrecheckin");
      // Calls NextStep with a null sender and null args; NextStep reads neither of them.
      MessagingCenter.Subscribe<DALVEREXApp>((object)Xamarin.Forms.Application.Current, "ContinuePrecheckin", (Action<DALVEREXApp>) (sender  =>
      {
        try
        {
          this.NextStep((object)null, (EventArgs) null);
      }
        catch (Exception ex)
        {
        }
      }), (DALVEREXApp) null);

      this.SetDataHeader();
    }

    /// <summary>
    /// Covers the list with the indicator and shadow overlay and clears its binding. After 1.2 s it
    /// rebinds availabilityList in its original order and scrolls to the first item. Unlike
    /// ButtonNextValidation, it enables the next button without checking SelectedRoom.
    /// </summary>
    public async void SetSelectedRoom()
    {
      try
      {
        this.Indicator.IsVisible = true;
        this.StackShadow.IsVisible = true;
        this.FullRooms_ListView.BindingContext = (object) null;
        this.asc = false;
        this.SortImage.RotateTo(0.0, (uint) 250, (Easing) null);
          await Task.Delay(1200);
          this.FullRooms_ListView.BindingContext = (object)this.availabilityList;
        this.FullRooms_ListView.ScrollTo(this.availabilityList.FirstOrDefault<AvailableRooms>(), ScrollToPosition.Start, false);
        this.ButtonNextData.IsEnabled = true;
        this.ButtonNextData.TextColor = Color.FromHex("#FFFFFF");
        this.ButtonNextData.BackgroundColor = Color.FromHex("#004B87");
        this.Indicator.IsVisible = false;
        this.StackShadow.IsVisible = false;
      }
      catch (Exception ex)
      {
      }
    }

    public void SetDataHeader()
    {
      try
      {
        // Formats the arrival and departure dates in the app's locale with "MMM dd" and passes
        // each result through FirstCharToUpper. The two dates are joined with " - ".
        CultureInfo cultureInfo = new CultureInfo(L10n.Locale, false);
        this.ReservationDates.Text = DALVEREXService.CurrentPreCheckIn.ArrivalDate.ToString(("MMM dd"), (IFormatProvider)cultureInfo).FirstCharToUpper() + " - " + DALVEREXService.CurrentPreCheckIn.DepartureDate.ToString("MMM dd", (IFormatProvider)cultureInfo).FirstCharToUpper();
        // Fills this label with TotalGuest, even though the label is named for a room count.
        this.RoomsCountLabel.Text = DALVEREXService.CurrentPreCheckIn.TotalGuest.ToString();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Has two paths. If a room is already assigned, that single room is built and selected.
    /// Otherwise availability is queried and a room flagged Preassign, if any, is selected. Any
    /// exception switches to the no-content view.
    /// </summary>
    public async void LoadRooms(ReservationRequest request)
    {
      try
      {
        if (DALVEREXService.CurrentPrecheckInSelected.IsRoomAssigned)
        {
          this.Indicator.IsVisible = true;
          this.StackShadow.IsVisible = true;
          var result = await DALVEREXService.GetRoomTypesDetails(DALVEREXService.CurrentPreCheckIn.HotelGroup, DALVEREXService.CurrentPreCheckIn.HotelCode, DALVEREXService.CurrentPreCheckIn.RoomType);

          if (result != null)
          {
            var images = new List<VelreTo.Source.Models.DALVEREX.Image>();
            // Copies each gallery entry's Url and Type into the Image model that AvailableRooms
            // uses.
            foreach (var item in result.Gallery)
            {
              images.Add(
                  new VelreTo.Source.Models.DALVEREX.Image
                  {
                    Url = item.Url,
                    ImageType = item.Type
                  }
                  );
            }
            // Marked Preassign and taken from the reservation's own room number and type. No other
            // room is offered in this branch.
            DALVEREXService.PreCheckIn.SelectedRoom = new AvailableRooms
            {
              Description = result.LongDescription,
              ShortDescription = result.ShortDescription,
              HotelCode = DALVEREXService.CurrentPrecheckInSelected.HotelCode,
              Name = result.Name,
              RoomNum = DALVEREXService.CurrentPreCheckIn.RoomNumber,
              Services = result.Services,
              Preassign = true,
              RoomTypeCode = DALVEREXService.CurrentPreCheckIn.RoomType,
              Images = images
            };
            // rooms and availabilityList both end up holding just this one room.
            rooms = new List<AvailableRooms>() { DALVEREXService.PreCheckIn.SelectedRoom};
            availabilityList.Clear();

            FullRooms_ListView.BindingContext = null;
            foreach (var r in rooms)
            {
              availabilityList.Add(r);
            }

            await Task.Delay(1200);
            StackNoContent.IsVisible = false;
            FullRooms_ListView.IsVisible = true;
            FullRooms_ListView.BindingContext = rooms;
            this.Indicator.IsVisible = false;
            this.StackShadow.IsVisible = false;
            // SetSelectedRoom waits another 1.2 s and rebinds to availabilityList. The popup below
            // therefore appears roughly 2.5 s after this binding.
            this.SetSelectedRoom();
            this.ButtonNextValidation();
            await Task.Delay(1300);

            await Navigation.PushPopupAsync(new PrecheckInRoom(L10n.Localize("RoomPreAssigned", ""), true));

          }
          else
          {
            // If the room type details come back null, only the overlay is hidden. The list and
            // the selection are left as they were.
            this.Indicator.IsVisible = false;
            this.StackShadow.IsVisible = false;
          }
        }
        else
        {
          this.Indicator.IsVisible = true;
          this.StackShadow.IsVisible = true;
          // Both lists are cleared before querying, so an empty result doesn't leave earlier rooms
          // in the source that sorting uses.
          if (rooms != null)
            rooms.Clear();
          if(availabilityList != null)
            availabilityList.Clear();
          // A literal "Z" is appended to the round-trip "o" format of each date before the strings
          // go to the availability service.
          var departureString = request.DepartureDate.ToString("o") + "Z";
          var ArrivalString = request.ArrivalDate.ToString("o") + "Z";
          // "POS" is passed as a fixed code; NextStep sends the same value as groupCode in its
          // analytics.
          rooms = await DALVEREXService.AvailableRoomsPreCheckIn("POS", request.HotelGroup, request.HotelCode, request.PmsCode, ArrivalString, departureString, request.RoomType);
          // Pull-to-refresh is enabled only when the query returned no rooms, so the user can
          // retry from the empty state.
          FullRooms_ListView.IsPullToRefreshEnabled = rooms.Count < 1;
          if (rooms != null && rooms.Count > 0)
          {
            FullRooms_ListView.BindingContext = null;
            foreach (var av in rooms)
            {
              availabilityList.Add(av);
            }

            await Task.Delay(1200);
            StackNoContent.IsVisible = false;
            FullRooms_ListView.IsVisible = true;
            FullRooms_ListView.BindingContext = rooms;
          }
          else
          {
            FullRooms_ListView.IsVisible = false;
            StackNoContent.IsVisible = true;
          }
          this.Indicator.IsVisible = false;
          this.StackShadow.IsVisible = false;

          if(rooms.Count > 0)
          {
            // Picks the first room the service flagged as Preassign.
            var pre = rooms.Where(x => x.Preassign).FirstOrDefault();
            if (pre != null && !showedPopUp)
            {
              DALVEREXService.PreCheckIn.SelectedRoom = rooms.Where(x => x.Preassign).FirstOrDefault();
              DALVEREXService.PreCheckIn.SelectedRoom.Preassign = true;
              showedPopUp = true;
              await Task.Delay(1300);
              // With several rooms, the pre-assigned one is also stored as PreAssignRoom, and the
              // popup uses the "RoomPreAssignedAvailable" text with false. With one room, it uses
              // "RoomPreAssigned" with true, like the assigned-room branch.
              if (rooms.Count > 1)
              {
                DALVEREXService.PreCheckIn.PreAssignRoom = DALVEREXService.PreCheckIn.SelectedRoom;
                await Navigation.PushPopupAsync(new PrecheckInRoom(L10n.Localize("RoomPreAssignedAvailable", ""), false));
              }
              else
              {
                await Navigation.PushPopupAsync(new PrecheckInRoom(L10n.Localize("RoomPreAssigned", ""), true));
              }
            }
            // The selection may also come from the pre-assign step above or from an earlier
            // SelectRoom message.
            if (DALVEREXService.PreCheckIn.SelectedRoom != null)
            {
              this.SetSelectedRoom();
              this.ButtonNextValidation();
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception shows the no-content view with pull-to-refresh enabled, so the user can
        // retry.
        FullRooms_ListView.IsVisible = false;
        Indicator.IsVisible = false;
        this.StackShadow.IsVisible = false;
        StackNoContent.IsVisible = true;
        FullRooms_ListView.IsPullToRefreshEnabled = true;
      }
    }

    /// <summary>
    /// Toggles asc and binds either availabilityList or a LINQ Reverse view of it; the collection
    /// itself is never reordered. Example: with A, B, C, the first tap sets asc to true, rotates
    /// the icon to 180 and shows C, B, A. A second tap shows A, B, C again.
    /// </summary>
    private async void Sortby_Tapped(object sender, EventArgs e)
    {
      try
      {
        Indicator.IsVisible = true;
        this.StackShadow.IsVisible = true;
        // This local variable shadows the rooms field and refers to availabilityList.
        ObservableCollection<AvailableRooms> rooms = availabilityList;
        if (asc)
        {
          SortImage.RotateTo(0.0, 250, null);
        }
        else
        {
          SortImage.RotateTo(180, 250, null);
        }
        asc = !asc;
        FullRooms_ListView.BindingContext = null;
        await Task.Delay(1200);
        this.FullRooms_ListView.BindingContext = !asc ? (IEnumerable<AvailableRooms>)rooms : ((IEnumerable<AvailableRooms>)rooms).Reverse<AvailableRooms>();
        this.FullRooms_ListView.IsVisible = true;
        this.Indicator.IsVisible = false;
        this.StackShadow.IsVisible = false;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Opens RoomDetails bound to the tapped room. Clearing SelectedItem after navigation lets the
    /// same row be tapped again.
    /// </summary>
    private async void AvailabilityRoom_Tapped(object sender, ItemTappedEventArgs args)
    {
      try
      {
        AvailableRooms availabilityRoom = (AvailableRooms)args.Item;

        RoomDetails roomDetails = new RoomDetails()
        {
          BindingContext = availabilityRoom
        };
        await Navigation.PushAsync(roomDetails);
        ((ListView)sender).SelectedItem = null;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Enabled, in the blue color, only when a room is selected; otherwise disabled and grey. Text
    /// stays white in both states.
    /// </summary>
    private void ButtonNextValidation()
    {
      try
      {
        if (DALVEREXService.PreCheckIn.SelectedRoom != null)
        {
          this.ButtonNextData.IsEnabled = true;
          this.ButtonNextData.TextColor = Color.FromHex("#FFFFFF");
          this.ButtonNextData.BackgroundColor = Color.FromHex("#004B87");
        }
        else
        {
          this.ButtonNextData.IsEnabled = false;
          this.ButtonNextData.TextColor = Color.FromHex("#FFFFFF");
          this.ButtonNextData.BackgroundColor = Color.FromHex("#D6D6D6");
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// The InvisibleLoading message is sent with true at the start and false at the end. If
    /// SelectedRoom is null, the property reads throw, and the catch block resets enableClicked and
    /// hides the loading.
    /// </summary>
    private async void NextStep(object sender, EventArgs e)
    {
      try
      {
        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "InvisibleLoading", true);
        if (this.enableClicked)
        {
          this.enableClicked = false;

          Dictionary<string, object> facebookevent = new Dictionary<string, object>();
          // The whole CurrentPreCheckIn is serialized to JSON with Newtonsoft and sent with the
          // room fields to the platform IFacebookEvents service.
          facebookevent["CurrentPreCheckIn"] = JsonConvert.SerializeObject(DALVEREXService.CurrentPreCheckIn);
          facebookevent["RoomType"] = DALVEREXService.PreCheckIn.SelectedRoom.RoomTypeCode;
          facebookevent["Name"] = DALVEREXService.PreCheckIn.SelectedRoom.Name;
          facebookevent["RoomNum"] = DALVEREXService.PreCheckIn.SelectedRoom.RoomNum;
          DependencyService.Get<IFacebookEvents>().AppEvents("SelectedRoomPreCheckIn", 1, facebookevent);

          Dictionary<string, string> analytics = new Dictionary<string, string>();
          analytics["event"] = "Room Selected Precheck In";
          analytics["groupCode"] = "POS";
          // An App Center event under "DALVEREX-FR", whose properties name the action and the
          // group code.
          Analytics.TrackEvent("DALVEREX-FR", analytics);

          // This step doesn't navigate itself; it only posts these two messages for the wizard's
          // subscribers.
          MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "SetNextStep", true);
          MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "SetDataResume", true);
          this.enableClicked = true;
        }
        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "InvisibleLoading", false);
      }
      catch (Exception ex)
      {
        this.enableClicked = true;
        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "InvisibleLoading", false);
      }
    }

    private void BackStep(object sender, EventArgs e)
    {
      try
      {
        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "SetBackStep", true);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Sends UpdateRooms, which this view subscribed to in its constructor, so the list reloads
    /// through LoadRooms. LoadRooms is async void and isn't awaited, so both refresh flags are
    /// cleared at once, and the overlay indicator shows progress instead.
    /// </summary>
    private void FullRooms_ListView_Refreshing(object sender, EventArgs e)
    {
      try
      {

        StackNoContent.IsRefreshing = true;
        StackNoContent.IsVisible = false;
        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "UpdateRooms", true);
        FullRooms_ListView.IsRefreshing = false;
        StackNoContent.IsRefreshing = false;
      }
      catch (Exception ex)
      {
      }
    }
  }
}
