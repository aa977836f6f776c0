// Stand-in for Syncfusion.Xamarin.Buttons (not served by any registry here): SfChip and SfChipGroup. The group lays its
// Items out in its ChipLayout (a wrapping FlexLayout unless one is given) and raises ChipClicked, with the chip as
// sender, when one of them is tapped.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SfChipsType
    {
        Input,
        Choice,
        Filter,
        Action
    }

    public class SfChip : SfButton
    {
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create("ShowCloseButton", typeof(bool), typeof(SfChip), false);
        public static readonly BindableProperty ShowSelectionIndicatorProperty = BindableProperty.Create("ShowSelectionIndicator", typeof(bool), typeof(SfChip), false);
        public static readonly BindableProperty SelectionIndicatorColorProperty = BindableProperty.Create("SelectionIndicatorColor", typeof(Color), typeof(SfChip), Color.Default);
        public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create("PressedBackgroundColor", typeof(Color), typeof(SfChip), Color.Default);

        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }

        public bool ShowSelectionIndicator
        {
            get { return (bool)GetValue(ShowSelectionIndicatorProperty); }
            set { SetValue(ShowSelectionIndicatorProperty, value); }
        }

        public Color SelectionIndicatorColor
        {
            get { return (Color)GetValue(SelectionIndicatorColorProperty); }
            set { SetValue(SelectionIndicatorColorProperty, value); }
        }

        public Color PressedBackgroundColor
        {
            get { return (Color)GetValue(PressedBackgroundColorProperty); }
            set { SetValue(PressedBackgroundColorProperty, value); }
        }
    }

    public class SfChipGroup : ContentView
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create("Type", typeof(SfChipsType), typeof(SfChipGroup), SfChipsType.Input);
        public static readonly BindableProperty ChipLayoutProperty = BindableProperty.Create("ChipLayout", typeof(Layout<View>), typeof(SfChipGroup), null,
            propertyChanged: (b, o, n) => ((SfChipGroup)b).OnChipLayoutChanged((Layout<View>)o, (Layout<View>)n));
        public static readonly BindableProperty ChipPaddingProperty = BindableProperty.Create("ChipPadding", typeof(Thickness), typeof(SfChipGroup), default(Thickness));
        public static readonly BindableProperty ChipBackgroundColorProperty = BindableProperty.Create("ChipBackgroundColor", typeof(Color), typeof(SfChipGroup), Color.Default);
        public static readonly BindableProperty SelectedChipBackgroundColorProperty = BindableProperty.Create("SelectedChipBackgroundColor", typeof(Color), typeof(SfChipGroup), Color.Default);
        public static readonly BindableProperty SelectionIndicatorColorProperty = BindableProperty.Create("SelectionIndicatorColor", typeof(Color), typeof(SfChipGroup), Color.Default);
        public static readonly BindableProperty ShowIconProperty = BindableProperty.Create("ShowIcon", typeof(bool), typeof(SfChipGroup), false);

        readonly ObservableCollection<SfChip> items = new ObservableCollection<SfChip>();

        public SfChipGroup()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
            items.CollectionChanged += OnItemsChanged;
            ChipLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
        }

        public event EventHandler ChipClicked;

        public ObservableCollection<SfChip> Items
        {
            get { return items; }
        }

        public SfChipsType Type
        {
            get { return (SfChipsType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public Layout<View> ChipLayout
        {
            get { return (Layout<View>)GetValue(ChipLayoutProperty); }
            set { SetValue(ChipLayoutProperty, value); }
        }

        public Thickness ChipPadding
        {
            get { return (Thickness)GetValue(ChipPaddingProperty); }
            set { SetValue(ChipPaddingProperty, value); }
        }

        public Color ChipBackgroundColor
        {
            get { return (Color)GetValue(ChipBackgroundColorProperty); }
            set { SetValue(ChipBackgroundColorProperty, value); }
        }

        public Color SelectedChipBackgroundColor
        {
            get { return (Color)GetValue(SelectedChipBackgroundColorProperty); }
            set { SetValue(SelectedChipBackgroundColorProperty, value); }
        }

        public Color SelectionIndicatorColor
        {
            get { return (Color)GetValue(SelectionIndicatorColorProperty); }
            set { SetValue(SelectionIndicatorColorProperty, value); }
        }

        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }

        void OnChipLayoutChanged(Layout<View> oldLayout, Layout<View> newLayout)
        {
            foreach (var chip in items)
            {
                oldLayout?.Children.Remove(chip);
                newLayout?.Children.Add(chip);
            }
            Content = newLayout;
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SfChip chip in e.OldItems)
                {
                    chip.Clicked -= OnChipClicked;
                    ChipLayout?.Children.Remove(chip);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset && ChipLayout != null)
            {
                foreach (var chip in ChipLayout.Children.OfType<SfChip>().ToList())
                {
                    chip.Clicked -= OnChipClicked;
                    ChipLayout.Children.Remove(chip);
                }
            }
            if (e.NewItems != null)
            {
                foreach (SfChip chip in e.NewItems)
                {
                    chip.Clicked += OnChipClicked;
                    ChipLayout?.Children.Add(chip);
                }
            }
        }

        void OnChipClicked(object sender, ClickedEventArgs e)
        {
            ChipClicked?.Invoke(sender, EventArgs.Empty);
        }
    }
}
