/*
 * Fills a country row's flag, dial code and name labels from the PhonePrefix in its binding
 * context each time that context changes.
 */
using System;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryCellView : ContentView
    {
        private PhonePrefix bindingPhone;

        public CountryCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                bindingPhone = (PhonePrefix)BindingContext;
                Flag.Text = bindingPhone.Flag;
                Code.Text = bindingPhone.DialCode;
                // An empty or null LocalizedName falls back to Name, so LocalizedName "" with Name
                // "Spain" shows "Spain".
                CountryName.Text = string.IsNullOrEmpty(bindingPhone.LocalizedName) ? bindingPhone.Name : bindingPhone.LocalizedName;
            }
            catch (Exception)
            {
            }
        }
    }
}
