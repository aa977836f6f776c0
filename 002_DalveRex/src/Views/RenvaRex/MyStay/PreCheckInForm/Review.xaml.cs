using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using FFImageLoading.Svg.Forms;
using DALVEREX.Helper;
using DALVEREX.Resources;
using DALVEREX.ViewModels;
using DALVEREX.Views.RenvaRex.MyStay.CheckIn.Booking;
using DALVEREX.Services.Models;
using DALVEREX.Functions;
using DALVEREX.Services.Request;
using DALVEREX.Services;
using VelreTo.Core.Models.Syncfusion;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Review : ContentView
  {
    public Review()
    {
      InitializeComponent();
    }
  }
}
