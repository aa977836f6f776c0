/*
 * Fills a room-type card in a catalogue list from its binding context. The constructor adds a
 * shadow effect to the stack layout, and each binding-context change sets the image, name,
 * description and separator line. Any exception during binding is swallowed, so the card can be
 * left partly filled.
 */
using System;
using VelreTo.Source.Models.DALVEREX;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogueRoomCellView : ContentView
    {
        GenericRoomType bindingRoomType;
        public CatalogueRoomCellView()
        {
            InitializeComponent();

            // Android gets a shadow radius of 25, every other platform 15.
            float radius = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            StackEffects.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = radius,
                IsStackLayout = true
            });
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                // A context of another type throws here and a null one throws at the next line,
                // both ending in the empty catch.
                bindingRoomType = (GenericRoomType)BindingContext;

                if (bindingRoomType.IsLast)
                {
                    BoxViewLine.IsVisible = false;
                }

                RoomImage.Source = !string.IsNullOrEmpty(bindingRoomType.Thumbnail) ? (ImageSource)bindingRoomType.Thumbnail : string.Empty;

                LabelName.Text = bindingRoomType.Name;

                // Falls back from the short description to the long one, then to an empty string.
                LabelDescription.Text = !string.IsNullOrEmpty(bindingRoomType.ShortDescription) ? bindingRoomType.ShortDescription : (!string.IsNullOrEmpty(bindingRoomType.LongDescription) ? bindingRoomType.LongDescription : string.Empty);


                // Sets visibility both ways, so a reused card that was last shows its line again.
                BoxViewLine.IsVisible = !bindingRoomType.IsLast;
            }
            catch (Exception) { }

        }
    }
}
