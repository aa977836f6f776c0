/*
 * Builds a Xamarin.Forms terms page from its XAML markup at run time and then binds named elements
 * to fields of the page class, so the rest of the class can reach those controls directly. All of
 * the work happens in one method, in two steps whose order matters. First, LoadFromXaml creates
 * the elements and registers their x:Name values in the page's name scope. Then each FindByName
 * lookup resolves one of those names. The lookups cover a scroll view, eight grids (each followed
 * by its numbered labels), a stack layout and an activity indicator.
 */
namespace DALVEREX.Views.RenvaRex.Menu.Modals
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsModal : ContentPage
    {
        /// <summary>
        /// Loads the markup tied to TermsModal while the app runs, rather than relying on the
        /// build-time compilation that the XamlCompilation attribute above asks for. It then
        /// assigns every control field in one pass. Each lookup depends only on the load, not on
        /// the lookups before it, so the order of the FindByName lines among themselves does not
        /// matter.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // The resource is located by the type passed as the second argument, not by the
            // runtime type of this, so a class derived from TermsModal would still get
            // TermsModal's markup. This call must come before every lookup below, because the
            // names enter the page's name scope only while the markup loads; a lookup moved above
            // it finds nothing.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TermsModal));
            // Each FindByName fetches the element registered under the given name and casts it to
            // the requested type. A name missing from the markup leaves the field null. An element
            // of another type makes the cast throw. The string must match the markup's x:Name
            // exactly, case included, so renaming a control in one place requires the same rename
            // in the other.
            ScrollMaster = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "ScrollMaster");
            // The general conditions section is looked up as a grid and then as 28 labels numbered
            // 1 to 28 with no gaps. A label added to the markup gets a field value here only if a
            // matching lookup line is added as well.
            GridGeneralConditions = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridGeneralConditions");
            // Every numbered label is requested as the app's CustomLabel rather than the stock
            // Label. The markup must declare each of them with that control, or the cast for that
            // name fails when the page loads.
            LabelConditions1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions1");
            LabelConditions2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions2");
            LabelConditions3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions3");
            LabelConditions4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions4");
            LabelConditions5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions5");
            LabelConditions6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions6");
            LabelConditions7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions7");
            LabelConditions8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions8");
            LabelConditions9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions9");
            LabelConditions10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions10");
            LabelConditions11 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions11");
            LabelConditions12 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions12");
            LabelConditions13 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions13");
            LabelConditions14 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions14");
            LabelConditions15 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions15");
            LabelConditions16 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions16");
            LabelConditions17 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions17");
            LabelConditions18 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions18");
            LabelConditions19 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions19");
            LabelConditions20 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions20");
            LabelConditions21 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions21");
            LabelConditions22 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions22");
            LabelConditions23 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions23");
            LabelConditions24 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions24");
            LabelConditions25 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions25");
            LabelConditions26 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions26");
            LabelConditions27 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions27");
            LabelConditions28 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelConditions28");
            // Numbering restarts at 1 in every section. Label names stay unique only because each
            // one carries its section prefix, here Classic, and this section has a single label.
            GridClassic = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridClassic");
            LabelClassic1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelClassic1");
            // The Gold section has four labels, LabelGold1 to LabelGold4, bound after their grid
            // in the same grid-then-labels pattern as the other sections.
            GridGold = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridGold");
            LabelGold1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGold1");
            LabelGold2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGold2");
            LabelGold3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGold3");
            LabelGold4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGold4");
            // The Platinum section has five labels, LabelPlatinum1 to LabelPlatinum5, one more
            // than the Gold and Black sections on either side of it.
            GridPlatinum = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridPlatinum");
            LabelPlatinum1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelPlatinum1");
            LabelPlatinum2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelPlatinum2");
            LabelPlatinum3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelPlatinum3");
            LabelPlatinum4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelPlatinum4");
            LabelPlatinum5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelPlatinum5");
            // The Black section has four labels, LabelBlack1 to LabelBlack4, following the same
            // grid-then-labels pattern.
            GridBlack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridBlack");
            LabelBlack1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelBlack1");
            LabelBlack2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelBlack2");
            LabelBlack3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelBlack3");
            LabelBlack4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelBlack4");
            // The Awards section has 13 labels, LabelAwards1 to LabelAwards13, the most of any
            // section except general conditions.
            GridAwards = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridAwards");
            LabelAwards1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards1");
            LabelAwards2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards2");
            LabelAwards3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards3");
            LabelAwards4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards4");
            LabelAwards5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards5");
            LabelAwards6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards6");
            LabelAwards7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards7");
            LabelAwards8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards8");
            LabelAwards9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards9");
            LabelAwards10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards10");
            LabelAwards11 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards11");
            LabelAwards12 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards12");
            LabelAwards13 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelAwards13");
            // The grid here is named GridGroupAccount, but its labels use the shorter prefix
            // LabelGroup rather than LabelGroupAccount. A search by the grid's name alone will not
            // find LabelGroup1 to LabelGroup10.
            GridGroupAccount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridGroupAccount");
            LabelGroup1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup1");
            LabelGroup2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup2");
            LabelGroup3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup3");
            LabelGroup4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup4");
            LabelGroup5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup5");
            LabelGroup6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup6");
            LabelGroup7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup7");
            LabelGroup8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup8");
            LabelGroup9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup9");
            LabelGroup10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelGroup10");
            // The business account section follows the same naming split as the group section: the
            // grid is GridBusinessAccount, while its only label is LabelBusiness1.
            GridBusinessAccount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridBusinessAccount");
            LabelBusiness1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "LabelBusiness1");
            // The last two lookups use stock Xamarin.Forms types, a StackLayout and an
            // ActivityIndicator, rather than CustomLabel. As with the grids, the markup must
            // declare exactly these types for the casts to succeed.
            StackShadow = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "StackShadow");
            // An ActivityIndicator animates only while its IsRunning property is true. This method
            // just binds the field, so the indicator starts in whatever state the markup gives it.
            Indicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator>(this, "Indicator");
        }
    }
}
