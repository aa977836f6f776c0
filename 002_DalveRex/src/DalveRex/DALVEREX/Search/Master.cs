/*
 * A bindable collection of Venue items that also carries a category name and a short name for the
 * group. Both name getters return an empty string when the value is null.
 */
using System.Collections.ObjectModel;
using VelreTo;
using VelreTo.Models;
using DALVEREX.Common;

namespace DALVEREX.Search
{
	public class Master : ObservableCollection<Venue>
    {
        private string catName;
		private string shortName;

		public Master()
        {
        }
        public string CatName
        {
            get
            {
                // A null value reads back as empty, so bindings never receive null.
                if (catName == null)
                {
                return string.Empty;
                }
                else
                {
                    return catName;
                }
            }
            set { catName = value; }
        }

		public string ShortName
		{
			get
			{
				if (shortName == null)
				{
					return string.Empty;
				}
				else
				{
					return shortName;
				}
			}
			set { shortName = value; }
		}
    }
}
