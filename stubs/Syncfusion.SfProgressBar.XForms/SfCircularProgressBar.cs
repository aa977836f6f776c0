// Stand-in for Syncfusion.Xamarin.SfProgressBar (not served by any registry here): SfCircularProgressBar, a ring
// showing Progress between Minimum and Maximum, with a view in its middle (Content). Nothing is drawn here; the device
// prints the progress values.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfCircularProgressBar : ContentView
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create("Minimum", typeof(double), typeof(SfCircularProgressBar), 0d);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create("Maximum", typeof(double), typeof(SfCircularProgressBar), 100d);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create("Progress", typeof(double), typeof(SfCircularProgressBar), 0d);
        public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create("ProgressColor", typeof(Color), typeof(SfCircularProgressBar), Color.Default);
        public static readonly BindableProperty TrackColorProperty = BindableProperty.Create("TrackColor", typeof(Color), typeof(SfCircularProgressBar), Color.Default);
        public static readonly BindableProperty IndicatorInnerRadiusProperty = BindableProperty.Create("IndicatorInnerRadius", typeof(double), typeof(SfCircularProgressBar), 0.75d);
        public static readonly BindableProperty TrackInnerRadiusProperty = BindableProperty.Create("TrackInnerRadius", typeof(double), typeof(SfCircularProgressBar), 0.75d);
        public static readonly BindableProperty TrackOuterRadiusProperty = BindableProperty.Create("TrackOuterRadius", typeof(double), typeof(SfCircularProgressBar), 1d);

        public SfCircularProgressBar()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public Color ProgressColor
        {
            get { return (Color)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        public Color TrackColor
        {
            get { return (Color)GetValue(TrackColorProperty); }
            set { SetValue(TrackColorProperty, value); }
        }

        public double IndicatorInnerRadius
        {
            get { return (double)GetValue(IndicatorInnerRadiusProperty); }
            set { SetValue(IndicatorInnerRadiusProperty, value); }
        }

        public double TrackInnerRadius
        {
            get { return (double)GetValue(TrackInnerRadiusProperty); }
            set { SetValue(TrackInnerRadiusProperty, value); }
        }

        public double TrackOuterRadius
        {
            get { return (double)GetValue(TrackOuterRadiusProperty); }
            set { SetValue(TrackOuterRadiusProperty, value); }
        }
    }
}
