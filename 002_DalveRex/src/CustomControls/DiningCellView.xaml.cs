/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time; the
 * constructor only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using VelreTo.Models;
using FFImageLoading.Forms;
using Syncfusion.XForms.Buttons;

namespace DALVEREX.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DiningCellView : ContentView
	{

		#region INIT
		public DiningCellView()
		{
			InitializeComponent();
		}
        #endregion

    }
}
