/*
 * Shows one image whose source is the view's binding context, read as a string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomMultimediaCellView : ContentView
	{
        private string bindingRestaurantImage;

        public CustomMultimediaCellView ()
		{
			InitializeComponent ();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context that is not a string throws InvalidCastException here, while a null
            // context casts to null.
            bindingRestaurantImage = (string)this.BindingContext;
            ImageGallery.Source = bindingRestaurantImage;
        }
	}
}
