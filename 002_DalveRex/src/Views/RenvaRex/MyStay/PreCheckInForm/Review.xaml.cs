using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using FFImageLoading.Svg.Forms;
using DALVEREX.Resources;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Review : ContentView
  {
  }
}
