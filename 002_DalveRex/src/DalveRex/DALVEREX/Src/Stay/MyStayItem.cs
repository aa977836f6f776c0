using Xamarin.Forms;
using VelreTo.Models;

namespace DALVEREX.Stay
{
	/// <summary>
	/// Elemento generico para las listas que replican el menú del módulo Stay.
	/// </summary>
	public class MyStayItem : ViewCell
	{
	    /// <summary>
	    /// Inicializa una nueva instancia de la clase <see cref="DALVEREX.Stay.MyStayItem"/>.
	    /// </summary>
		public MyStayItem()
		{
			// Label para el titulo del menu
			var title = new Label() {
	            FontSize = 15,
				YAlign = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center, 
	            HorizontalOptions = LayoutOptions.StartAndExpand
			};
			title.SetBinding(Label.TextProperty, "Caption");

			// Icono para indicar que el item tiene submenu
	        var icoarrow = new Image {
	            Source = "arrowbtn.png",
			    VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
	        };

			this.View = new StackLayout {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
	            Padding = new Thickness(10),
	            Children = {
	                title, icoarrow
	            }
			};
		}
	}
}
