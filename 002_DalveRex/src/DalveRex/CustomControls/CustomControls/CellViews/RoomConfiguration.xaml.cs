/*
 * Shows and edits the number of adults, children and infants for one booked room. When the binding
 * context changes, the control takes the room object, writes a localized room label, and seeds
 * three private counters and their labels, with negative values shown as the minimum. Each plus or
 * minus tap moves its counter within a fixed range: adults from 1 to 3, and children and infants
 * from 0 to 3. The tap also sets the plus and minus icons to their enabled or disabled image and
 * applies the same step to the room object, so the bound model is changed in place. The binding
 * handler and every tap handler swallow any exception they raise.
 */
using VelreTo.Source.Models.Booking;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomConfiguration : ContentView
    {
        /// <summary>
        /// Room taken from BindingContext; the tap handlers write the adjusted counts straight back
        /// into this object. It stays null until a binding context is set.
        /// </summary>
        private BookingRoom bindingRoom;
        /// <summary>
        /// Each counter mirrors the number shown in its label; every handler parses the counter
        /// back from the label text after changing it.
        /// </summary>
        private int AdultCount;
        private int ChildrenCount;
        private int InfantCount;
        public RoomConfiguration()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                // The cast throws if the context is not a BookingRoom; the empty catch below then
                // leaves the labels and icons as they were.
                bindingRoom = (BookingRoom)BindingContext;
                // Both the Spanish and the English word in the room identifier become the
                // localized word, so an identifier in either language displays the same way.
                RoomLabel.Text = bindingRoom.UniqueIdRoom.Replace("Habitación", VelreTo.I18n.L10n.Localize("Room", "")).Replace("Room", VelreTo.I18n.L10n.Localize("Room", ""));
                // Adults start at no less than one, and children and infants at no less than zero;
                // a stored value of 0 adults shows 1 here while the model keeps its 0.
                AdultCount = bindingRoom.Adults > 0 ? bindingRoom.Adults : 1;
                ChildrenCount = bindingRoom.Children > 0 ? bindingRoom.Children : 0;
                InfantCount = bindingRoom.Infants > 0 ? bindingRoom.Infants : 0;
                AdultNumber.Text = bindingRoom.Adults <= 0 ? "1" : bindingRoom.Adults.ToString();
                ChildrenNumber.Text = bindingRoom.Children <= 0 ? "0" : bindingRoom.Children.ToString();
                InfantsNumber.Text = bindingRoom.Infants <= 0 ? "0" : bindingRoom.Infants.ToString();
                // Plus is disabled at three adults, the cap the tap handler enforces, and also
                // when the stored count is zero or less.
                AdultMoreImage.Source = bindingRoom.Adults <= 0 || bindingRoom.Adults >= 3 ? AdultMoreImage.Source = "AddMoreInhabil.svg" : AdultMoreImage.Source = "AddMore.svg";
                AdultMinusImage.Source = bindingRoom.Adults <= 1 ? AdultMinusImage.Source = "SubstractInhabil.svg" : AdultMinusImage.Source = "Substract.svg";
                // Children and infants allow up to three; their minus icon is enabled only above
                // zero.
                ChildrenMoreImage.Source = (bindingRoom.Children >= 0 && bindingRoom.Children < 3) ? "AddMore.svg" : "AddMoreInhabil.svg";
                ChildrenMinusImage.Source = (bindingRoom.Children > 0) ? "Substract.svg" : "SubstractInhabil.svg";
                InfantsMoreImage.Source = (bindingRoom.Infants >= 0 && bindingRoom.Infants < 3) ? "AddMore.svg" : "AddMoreInhabil.svg";
                InfantsMinusImage.Source = (bindingRoom.Infants > 0) ? "Substract.svg" : "SubstractInhabil.svg";
            }
            catch (Exception e)
            {

            }
        }

        private void AdultMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // At three the label text is kept, so the counter parsed on the next line stays 3.
                // Example: count 2 becomes "3", takes the else branch, disables plus and caps the
                // model at 3.
                AdultNumber.Text = AdultCount >= 3 ? AdultNumber.Text : (AdultCount + 1).ToString();
                AdultCount = int.Parse(AdultNumber.Text);
                // Reaching two from one leaves room both to add and to remove, so both icons are
                // enabled and the model rises by one.
                if (AdultCount == 2)
                {
                    AdultMoreImage.Source = "AddMore.svg";
                    AdultMinusImage.Source = "Substract.svg";
                    bindingRoom.Adults = bindingRoom.Adults + 1;
                }
                else
                {
                    AdultMoreImage.Source = "AddMoreInhabil.svg";
                    AdultMinusImage.Source = "Substract.svg";
                    bindingRoom.Adults = bindingRoom.Adults < 3 ? bindingRoom.Adults + 1 : 3;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void AdultMinusTapped(object sender, EventArgs e)
        {
            try
            {
                // Stops at one adult. From 2 the label becomes "1", and the first branch disables
                // minus and floors the model at 1. From 3 the label becomes "2", and both icons
                // stay enabled.
                AdultNumber.Text = AdultCount <= 1 ? AdultNumber.Text : (AdultCount - 1).ToString();
                AdultCount = int.Parse(AdultNumber.Text);
                if (AdultCount == 1)
                {
                    AdultMoreImage.Source = "AddMore.svg";
                    AdultMinusImage.Source = "SubstractInhabil.svg";
                    bindingRoom.Adults = bindingRoom.Adults > 1 ? bindingRoom.Adults - 1 : 1;
                }
                else
                {
                    AdultMoreImage.Source = "AddMore.svg";
                    AdultMinusImage.Source = "Substract.svg";
                    bindingRoom.Adults = bindingRoom.Adults - 1;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void ChildrenMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // Example: 0 becomes 1 and 1 becomes 2, both in the first branch with both icons
                // enabled. 2 becomes 3, which disables plus and caps the model at 3. A tap at 3
                // leaves the number and model at 3.
                ChildrenNumber.Text = ChildrenCount >= 3 ? ChildrenNumber.Text : (ChildrenCount + 1).ToString();
                ChildrenCount = int.Parse(ChildrenNumber.Text);
                if (ChildrenCount > 0 && ChildrenCount < 3)
                {
                    ChildrenMoreImage.Source = "AddMore.svg";
                    ChildrenMinusImage.Source = "Substract.svg";
                    bindingRoom.Children = bindingRoom.Children + 1;
                }
                else
                {
                    ChildrenMoreImage.Source = "AddMoreInhabil.svg";
                    ChildrenMinusImage.Source = "Substract.svg";
                    bindingRoom.Children = bindingRoom.Children < 3 ? bindingRoom.Children + 1 : 3;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void ChildrenMinusTapped(object sender, EventArgs e)
        {
            try
            {
                // Floors at zero. From 1 the label becomes "0", minus is disabled and the model
                // floors at 0; higher counts step down with both icons enabled.
                ChildrenNumber.Text = ChildrenCount <= 0 ? ChildrenNumber.Text : (ChildrenCount - 1).ToString();
                ChildrenCount = int.Parse(ChildrenNumber.Text);
                if (ChildrenCount == 0)
                {
                    ChildrenMoreImage.Source = "AddMore.svg";
                    ChildrenMinusImage.Source = "SubstractInhabil.svg";
                    bindingRoom.Children = bindingRoom.Children > 0 ? bindingRoom.Children - 1 : 0;
                }
                else
                {
                    ChildrenMoreImage.Source = "AddMore.svg";
                    ChildrenMinusImage.Source = "Substract.svg";
                    bindingRoom.Children = bindingRoom.Children - 1;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void InfantsMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // Same steps, limits and icon rules as the children plus button, applied to
                // infants.
                InfantsNumber.Text = InfantCount >= 3 ? InfantsNumber.Text : (InfantCount + 1).ToString();
                InfantCount = int.Parse(InfantsNumber.Text);
                if (InfantCount > 0 && InfantCount < 3)
                {
                    InfantsMoreImage.Source = "AddMore.svg";
                    InfantsMinusImage.Source = "Substract.svg";
                    bindingRoom.Infants = bindingRoom.Infants + 1;
                }
                else
                {
                    InfantsMoreImage.Source = "AddMoreInhabil.svg";
                    InfantsMinusImage.Source = "Substract.svg";
                    bindingRoom.Infants = bindingRoom.Infants < 3 ? bindingRoom.Infants + 1 : 3;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void InfantsMinusTapped(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the children minus button: at 0 the label is kept, and reaching 0
                // disables minus and floors the model at 0.
                InfantsNumber.Text = InfantCount <= 0 ? InfantsNumber.Text : (InfantCount - 1).ToString();
                InfantCount = int.Parse(InfantsNumber.Text);
                if (InfantCount == 0)
                {
                    InfantsMoreImage.Source = "AddMore.svg";
                    InfantsMinusImage.Source = "SubstractInhabil.svg";
                    bindingRoom.Infants = bindingRoom.Infants > 0 ? bindingRoom.Infants - 1 : 0;
                }
                else
                {
                    InfantsMoreImage.Source = "AddMore.svg";
                    InfantsMinusImage.Source = "Substract.svg";
                    bindingRoom.Infants = bindingRoom.Infants - 1;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
