using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsSignUp : ContentPage
    {
    }
}
