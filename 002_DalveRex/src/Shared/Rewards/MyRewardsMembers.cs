using System.Collections.Generic;
using System.Linq;
using DALVEREX.CustomControls.CellViews;
using VelreTo.Core.Models.ApiGateway;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    /// <summary>
    /// Members the three parts of MyRewards use and none of them declares (written from their lines).
    /// </summary>
    public partial class MyRewards
    {
        /// <summary>
        /// The user typed a search; the offline list then keeps its results.
        /// </summary>
        bool UserSearchedFor;

        /// <summary>
        /// The selected category had no products yet; more are fetched on the next scroll.
        /// </summary>
        bool IsFetchingProduct;

        /// <summary>
        /// Page of the offline categories asked for next.
        /// </summary>
        int CategoryPage = 1;

        /// <summary>
        /// Category tags the offline list shows.
        /// </summary>
        readonly List<string> t1 = new List<string>();

        /// <summary>
        /// Empties the search results shown in the dynamic stack.
        /// </summary>
        void Cleardynamic()
        {
            UserSearchedFor = false;
            DynamicStack.Children.Clear();
        }

        /// <summary>
        /// The service answered nothing usable: hide the loading shade and show the category the user was on from the catalogue cache.
        /// </summary>
        void HandleOffline(bool fromCategory)
        {
            Indicator.IsVisible = false;
            StackShadow.IsVisible = false;
            var category = fromCategory ? VelreTo.DALVEREXAppCore.DALVEREXService.LastCategorySelected : null;
            if (category == null && categoryList != null)
            {
                category = categoryList.FirstOrDefault(c => !string.IsNullOrEmpty(c.Description));
            }
            if (category != null)
            {
                LoadOfflineProducts(category);
            }
        }
    }

    /// <summary>
    /// The cart of the offline catalogue: the rewards cart.
    /// </summary>
    public class GetCart : RewardsCart
    {
    }

    /// <summary>
    /// Detail of a product of the offline catalogue: the reward's detail page.
    /// </summary>
    public class ProductDetail : RewardsItemDetail
    {
        public ProductDetail(MyRewards_GenericModel product)
        {
            BindingContext = new GenericItemRewards { Id = product.ProductId, Name = product.name, Thumbnail = product.image_url, ProductType = "Product" };
        }
    }
}

namespace DALVEREX.Views.RenvaRex.Rewards
{
    public partial class RewardsCategoryList
    {
        /// <summary>
        /// The list opened again when the rewards home changes language.
        /// </summary>
        public RewardsCategoryList() : this(false)
        {
        }
    }
}
