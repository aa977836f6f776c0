using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// One available room type (GenericRoomType) of the availability list: image, name, member rate and points (the list handles the tap).
    /// </summary>
    public class BookingRoomCellView : ContentView
    {
        readonly Xamarin.Forms.Image roomImage = new Xamarin.Forms.Image { HeightRequest = 150 };
        readonly CustomLabel labelName = new CustomLabel();
        readonly CustomLabel labelRate = new CustomLabel();

        public BookingRoomCellView()
        {
            Content = new StackLayout { Children = { roomImage, labelName, labelRate } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var room = BindingContext as GenericRoomType;
            if (room != null)
            {
                roomImage.Source = !string.IsNullOrEmpty(room.Thumbnail) ? room.Thumbnail : null;
                labelName.Text = room.Name;
                // as RoomDetails shows it: a guest sees the rate without the member label and no points
                labelRate.Text = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") == "ASGUEST"
                    ? (room.MemberRatePaymentDetail ?? string.Empty).Replace(VelreTo.I18n.L10n.Localize("FRMemberRate", ""), string.Empty)
                    : room.MemberRatePaymentDetail + (string.IsNullOrEmpty(room.PointsPaymentDetail) ? "" : " / " + room.PointsPaymentDetail);
            }
        }
    }
}
