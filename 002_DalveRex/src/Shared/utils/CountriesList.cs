using System.Collections.Generic;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX.utils
{
    /// <summary>
    /// The countries listed first (after Mexico and the United States) in the country pickers of the forms.
    /// </summary>
    public class CountriesList
    {
        public List<Countries> countries = new List<Countries>
        {
            new Countries { CodeIso2 = "CA", CodeIso3 = "CAN", Name = "Canada" },
            new Countries { CodeIso2 = "ES", CodeIso3 = "ESP", Name = "España" },
            new Countries { CodeIso2 = "CO", CodeIso3 = "COL", Name = "Colombia" },
            new Countries { CodeIso2 = "AR", CodeIso3 = "ARG", Name = "Argentina" }
        };
    }
}
