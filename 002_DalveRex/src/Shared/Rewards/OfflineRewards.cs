using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelreTo.Core.Entities;
using VelreTo.Core.Models.ApiGateway;
using Xamarin.Forms;

// Types the first part of MyRewards (DalveRex/Views/RenvaRex/Rewards/MyRewards.xaml.cs, its offline catalogue) uses and
// no file of the project defines; written from its lines, with only the members it uses.
namespace VelreTo.Core.Resource
{
    public static class ControlResource
    {
        public static string IGSres(string key)
        {
            return VelreTo.I18n.L10n.Localize(key, key);
        }
    }
}

namespace VelreTo.Core.Entities
{
    public class ErrorEntity
    {
        public int Codigo { get; set; }
    }
}

namespace VelreTo.Core.Entities.Rewards
{
    /// <summary>
    /// Local table of the catalogue categories, by position.
    /// </summary>
    public static class Categories
    {
        static readonly List<MyRewards_GenericModel> table = new List<MyRewards_GenericModel>();

        public static MyRewards_GenericModel Get(int index)
        {
            lock (table)
            {
                return index >= 0 && index < table.Count ? table[index] : null;
            }
        }

        public static void clearTable()
        {
            lock (table)
            {
                table.Clear();
            }
        }
    }

    /// <summary>
    /// Local table of the catalogue products, by category.
    /// </summary>
    public static class Results
    {
        static readonly List<MyRewards_GenericModel> table = new List<MyRewards_GenericModel>();

        public static MyRewards_GenericModel GetByCategory(int index, string category)
        {
            lock (table)
            {
                return table.Where(p => p.category == category).Skip(index).FirstOrDefault();
            }
        }

        public static void Update(MyRewards_GenericModel product)
        {
            lock (table)
            {
                table.RemoveAll(p => p.name == product.name && p.category == product.category);
                table.Add(product);
            }
        }

        public static void clearTable()
        {
            lock (table)
            {
                table.Clear();
            }
        }
    }
}

namespace VelreTo.Core.Utils
{
    public static class JSON
    {
        public static async Task<T> Get<T>(string uri)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    return JsonConvert.DeserializeObject<T>(await client.GetStringAsync(uri));
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }

    public static class GetPermissions
    {
        public static void SaveJSON(string key, string json)
        {
            Application.Current.Properties[key] = json;
        }
    }

    public static class SentryUtils
    {
        public static void Notify(Exception exception, string message, string file)
        {
            System.Diagnostics.Debug.WriteLine(file + ": " + message + ": " + exception);
        }
    }
}

namespace VelreTo.Core.Models.ApiGateway
{
    public class MyRewards_GenericModel
    {
        public int id { get; set; }
        public string userIdentifierNumber { get; set; }
        public string name { get; set; }
        public string currency { get; set; }
        public string image_url { get; set; }
        public string ProductId { get; set; }
        public List<string> type { get; set; }
        public string price { get; set; }
        public string category { get; set; }
        public string text { get; set; }
        public double? xAxis { get; set; }
        public double? yAxis { get; set; }
        public ILineItemResult lineItemResult { get; set; }
    }

    public class RewardsItemCategoryResults
    {
        public string category { get; set; }
        public List<IItemResult> items { get; set; }
    }

    public class ILineItemResult : RewardsItemCategoryResults
    {
    }

    public class RewardsItemResults
    {
        public List<IItemResult> items { get; set; }
    }

    public class IItemResult
    {
        public string merchantLongDescription { get; set; }
        public string merchantReference { get; set; }
        public string UserIdentifierNumber { get; set; }
        public string name { get; set; }
        public string currency { get; set; }
        public string productId { get; set; }
        public decimal price { get; set; }
        public int quantity { get; set; }
        public string url_image_asset { get; set; }
        public string categoryTag { get; set; }
        public List<string> offerTypes { get; set; }
    }

    public class ProductsCategories
    {
    }

    public class MyRewards_Category
    {
        public ErrorEntity Resultado { get; set; }
        public int total_resultados { get; set; }
        public List<MyRewards_CategoryGroup> categorias { get; set; }
    }

    public class MyRewards_CategoryGroup
    {
        public List<MyRewards_CategoryProduct> productos { get; set; }
    }

    public class MyRewards_CategoryProduct
    {
        public string nombre { get; set; }
        public List<MyRewards_CategoryTag> etiquetas { get; set; }
    }

    public class MyRewards_CategoryTag
    {
        public string texto { get; set; }
        public string theme_image_url { get; set; }
    }
}

namespace VelreTo.Core.Models.BuildDTO
{
    /// <summary>
    /// Address of one page of a catalogue's categories.
    /// </summary>
    public class ProductCategoriesRest
    {
        public ProductCategoriesRest(int size, string account, int identifier, int page, int categoryRegister, int productRegister)
        {
            Uri = (System.Environment.GetEnvironmentVariable("DALVEREX_API_URL") ?? "https://dalverex.loyalty.example/api/") + "RenvaRex/Rewards/Catalogs/Categories?account=" + System.Uri.EscapeDataString(account ?? "")
                + "&identifier=" + identifier + "&page=" + page + "&size=" + size + "&from=" + categoryRegister + "&product=" + productRegister;
        }

        public string Uri { get; }
    }
}

namespace VelreTo.Core.Services
{
    public static class CurrentUserConfig
    {
        public static string CUENTASA
        {
            get { return VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"); }
        }
    }

    public class LanguageSetting
    {
        public string code { get; set; }
        public string flagImage { get; set; }
    }

    public static class Settings
    {
        public static readonly List<LanguageSetting> Languages = new List<LanguageSetting>
        {
            new LanguageSetting { code = "es", flagImage = "mexico.jpg" },
            new LanguageSetting { code = "en", flagImage = "usaflag.jpg" }
        };

        public static LanguageSetting DefaultLanguage
        {
            get { return Languages[0]; }
        }
    }
}
