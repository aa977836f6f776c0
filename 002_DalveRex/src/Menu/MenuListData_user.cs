/*
 * Builds the fixed list of six drawer entries in display order. Each entry has a localized title,
 * an icon file and the page type that NavigateTo instantiates when it is tapped. Titles are
 * localized once, when the list is constructed, so a language change only shows after a new list
 * is built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using VelreTo.I18n;

namespace DALVEREX.Menu
{
	public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            this.Add(new MenuItem()
            {
                Title = L10n.Localize("Stay", string.Empty),
                IconSource = "stay_white.png",
                TargetType = typeof(DALVEREX.Stay.Stay),
            });

            this.Add(new MenuItem()
            {
                Title = L10n.Localize("Search", string.Empty),
                IconSource = "search_white.png",
                TargetType = typeof(DALVEREX.Search.Search),
            });

            // This entry opens the same page type as the Search entry; only its title and icon
            // differ.
            this.Add(new MenuItem()
            {
                Title = L10n.Localize("Reserve", string.Empty),
                IconSource = "reserve_white.png",
                TargetType = typeof(DALVEREX.Search.Search),
            });

            this.Add(new MenuItem()
            {
                Title = L10n.Localize("AllInclusive", string.Empty),
                IconSource = "allinclusive_white.png",
                TargetType = typeof(DALVEREX.AllInclusive.AllInclusive),
            });

			this.Add(new MenuItem()
			{
				Title = L10n.Localize("Rewards", string.Empty),
				IconSource = "rewards_white.png",
                TargetType = typeof(DALVEREX.Rewards.RewardsLogin),
			});

            this.Add(new MenuItem()
            {
                Title = L10n.Localize("More", string.Empty),
                IconSource = "more_white.png",
                TargetType = typeof(DALVEREX.More.More),
            });
        }
    }
}
