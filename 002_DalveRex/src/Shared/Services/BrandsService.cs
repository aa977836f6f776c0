using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Essentials;

namespace Api.Source.Services
{
    /// <summary>
    /// The chain's brands for the hotel list;
    /// without a connection, the copy the preferences hold.
    /// </summary>
    public static class BrandsService
    {
        const string PreferencesKey = "BrandsList";

        public static async Task<List<Brand>> GetBrands(bool addAll = false)
        {
            var brands = await DALVEREXAppCore.DALVEREXService.GetBrands("POS") ?? new List<Brand>();
            if (addAll && !brands.Exists(brand => brand.BrandCode == "All"))
            {
                brands.Insert(0, new Brand { BrandCode = "All", Name = L10n.Localize("ViewAll", "") });
            }
            return brands;
        }

        public static List<Brand> ReadListFromPreferences()
        {
            var json = Preferences.Get(PreferencesKey, "");
            return string.IsNullOrEmpty(json) ? new List<Brand>() : JsonConvert.DeserializeObject<List<Brand>>(json);
        }
    }
}
