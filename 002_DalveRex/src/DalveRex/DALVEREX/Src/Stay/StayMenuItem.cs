using Xamarin.Forms;

namespace DALVEREX.Stay
{
	/// <summary>
	///  Clase generica para el menú del módulo Stay
	/// </summary>
	public class StayMenuItem
	{
		/// <summary>
		/// Inicializa una nueva instancia de la clase <see cref="DALVEREX.Stay.StayMenuItem"/>.
		/// </summary>
		public StayMenuItem()
		{

		}

		/// <summary>
		/// Obtiene o establece el titulo del menu
		/// </summary>
		/// <value>El descriptivo.</value>
		public string Caption { get; set; }

		/// <summary>
		/// Obtiene o establece el valor que sirve como referencia de la pagina 
		/// a la que se redireccionara, dependiendo del idioma seleccionado
		/// </summary>
		/// <value>El valor.</value>
		public StayScreenMenu Value { get; set; }
	}
}
