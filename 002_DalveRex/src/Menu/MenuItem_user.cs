/*
 * Holds one drawer entry: its shown title, its icon file and the page type to open.
 */
using System;
using Xamarin.Forms;
using VelreTo.I18n;

namespace DALVEREX.Menu
{
    public class MenuItem
    {
		public MenuItem()
		{
			
		}

        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
