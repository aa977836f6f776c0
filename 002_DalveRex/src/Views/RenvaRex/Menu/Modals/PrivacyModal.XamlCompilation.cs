using VelreTo;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrivacyModal : ContentPage
	{
	}
}
