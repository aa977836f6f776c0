/*
 * Shows one pre-check-in room as a card with a shadow. Each time the binding context changes, it
 * reads an AvailableRooms item and fills the image, name, room number, capacity and bed labels
 * from it. The card is highlighted when its room number matches the selected room held in the
 * shared DALVEREXService.PreCheckIn state.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreCheckInRoomCellView : ContentView
    {
        AvailableRooms bindingRoom;

        public PreCheckInRoomCellView()
        {
            this.InitializeComponent();

            // The shadow radius is 25 on Android and 15 on other platforms.
            float blur = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            this.MainStack.Effects.Add(new ViewShadowEffect { Color = Color.FromHex("#000000"), DistanceX = 0, DistanceY = 0, Radius = blur, IsStackLayout = true });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                bindingRoom = (AvailableRooms)BindingContext;

                if (bindingRoom != null)
                {
                    if (bindingRoom.IsLast)
                        this.BoxViewLine.IsVisible = false;

                    this.HotelImage.Source = bindingRoom.Images != null && bindingRoom.Images.Count > 0 ? bindingRoom.Images[0].Url : string.Empty;

                    this.LabelName.Text = bindingRoom.Name;

                    // With no images, the image source is empty and the stack is black, not white.
                    this.MainStack.BackgroundColor = bindingRoom.Images != null && bindingRoom.Images.Count > 0 ? Color.White : Color.Black;

                    this.LabelNumber.Text = L10n.Localize("RoomNumber", "").ToUpper() + " " + bindingRoom.RoomNum;
                    this.LabelPeople.Text = !string.IsNullOrEmpty(bindingRoom.Capacity) ? L10n.Localize("UpTo","") + " " +  bindingRoom.Capacity + " " + L10n.Localize("People","") : string.Empty;

                    // Beds is parsed as an integer. "1" gives the singular word, any other number
                    // gives the plural, and an empty value gives no word.
                    var bedsWord = string.IsNullOrEmpty(bindingRoom.Beds) ? "" : Convert.ToInt32(bindingRoom.Beds) == 1 ? L10n.Localize("Bed", "") : L10n.Localize("Beds", "");
                    this.LabelBed.Text = bindingRoom.Beds + " " + bedsWord;
                    // Visibility is set both ways, so a view rebound from a last item to a
                    // non-last item shows its line again.
                    this.BoxViewLine.IsVisible = !bindingRoom.IsLast;

                    // Clearing the colour first removes the highlight left from an earlier binding
                    // before it is checked again.
                    this.BackgroundColor = Color.Transparent;
                    if (bindingRoom.RoomNum == DALVEREXService.PreCheckIn.SelectedRoom.RoomNum)
                    {
                        this.BackgroundColor = Color.FromHex("#F0EFEF");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
