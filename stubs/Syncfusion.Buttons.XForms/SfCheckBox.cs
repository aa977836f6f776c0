// Stand-in for Syncfusion.Xamarin.Buttons (not served by any registry here): SfCheckBox (a tap toggles IsChecked) and
// SfRadioButton (a tap checks it; checking one unchecks the others sharing its GroupKey). StateChanged is raised on
// every change of IsChecked, whether by a tap or by code.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; private set; }
    }

    public class SfCheckBox : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfCheckBox)b).OnStateChanged((bool?)n));
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create("CheckedColor", typeof(Color), typeof(SfCheckBox), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create("UncheckedColor", typeof(Color), typeof(SfCheckBox), Color.Default);

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public Color CheckedColor
        {
            get { return (Color)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }

        public Color UncheckedColor
        {
            get { return (Color)GetValue(UncheckedColorProperty); }
            set { SetValue(UncheckedColorProperty, value); }
        }

        protected override void OnTapped()
        {
            IsChecked = IsChecked != true;
        }

        protected virtual void OnStateChanged(bool? isChecked)
        {
            StateChanged?.Invoke(this, new StateChangedEventArgs(isChecked));
        }
    }

    public class SfRadioGroupKey
    {
        internal readonly List<SfRadioButton> Buttons = new List<SfRadioButton>();
    }

    public class SfRadioButton : SfCheckBox
    {
        public static readonly BindableProperty GroupKeyProperty = BindableProperty.Create("GroupKey", typeof(SfRadioGroupKey), typeof(SfRadioButton), null,
            propertyChanged: (b, o, n) =>
            {
                ((SfRadioGroupKey)o)?.Buttons.Remove((SfRadioButton)b);
                ((SfRadioGroupKey)n)?.Buttons.Add((SfRadioButton)b);
            });

        public SfRadioGroupKey GroupKey
        {
            get { return (SfRadioGroupKey)GetValue(GroupKeyProperty); }
            set { SetValue(GroupKeyProperty, value); }
        }

        protected override void OnTapped()
        {
            IsChecked = true;
        }

        protected override void OnStateChanged(bool? isChecked)
        {
            if (isChecked == true && GroupKey != null)
            {
                foreach (var other in GroupKey.Buttons.ToArray())
                {
                    if (other != this)
                    {
                        other.IsChecked = false;
                    }
                }
            }
            base.OnStateChanged(isChecked);
        }
    }
}
