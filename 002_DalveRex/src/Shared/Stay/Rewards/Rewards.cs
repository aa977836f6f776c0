using DALVEREX.Common;
using VelreTo.I18n;
using Xamarin.Forms;

namespace DALVEREX.Stay.Rewards
{
    /// <summary>
    /// The older rewards page: the member RewardsLogin found (its BindingContext), with the points available.
    /// </summary>
    public class Rewards : DALVEREXContentPage
    {
        public Rewards()
        {
            Title = L10n.LocalizeTitle("MyRewards", string.Empty);
            PageType = HomeScreen.Rewards;

            var name = new Label();
            name.SetBinding(Label.TextProperty, "CustomerData.Name");
            var member = new Label();
            member.SetBinding(Label.TextProperty, "CustomerData.MemberId");
            var points = new Label();
            points.SetBinding(Label.TextProperty, "CustomerData.AvailablePoints");
            Content = new StackLayout { Children = { name, member, points } };
        }
    }
}
