// Stand-in for Xamarin.Forms.Maps (not served by any registry here): a map that keeps its pins and the region it shows
// (nothing is drawn), with positions, distances and spans, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Xamarin.Forms.Maps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            return obj is Position && Equals((Position)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude, Longitude);
        }

        public static bool operator ==(Position left, Position right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Position left, Position right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public struct Distance : IEquatable<Distance>
    {
        const double MetersPerMile = 1609.344;
        const double MetersPerKilometer = 1000.0;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public double Miles { get { return Meters / MetersPerMile; } }
        public double Kilometers { get { return Meters / MetersPerKilometer; } }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * MetersPerKilometer);
        }

        public bool Equals(Distance other)
        {
            return Meters == other.Meters;
        }

        public override bool Equals(object obj)
        {
            return obj is Distance && Equals((Distance)obj);
        }

        public override int GetHashCode()
        {
            return Meters.GetHashCode();
        }
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 40075.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.983152841195214E-09), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.983152841195214E-09), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public Distance Radius
        {
            get
            {
                double latKm = LatitudeDegrees / 360.0 * EarthCircumferenceKm;
                double lonKm = LongitudeDegrees / 360.0 * EarthCircumferenceKm * Math.Cos(Center.Latitude * Math.PI / 180.0);
                return Distance.FromKilometers(Math.Min(latKm, lonKm) / 2);
            }
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latDegrees = 2 * radius.Kilometers / EarthCircumferenceKm * 360.0;
            double cos = Math.Cos(center.Latitude * Math.PI / 180.0);
            double lonDegrees = cos > 0 ? latDegrees / cos : 180.0;
            return new MapSpan(center, latDegrees, lonDegrees);
        }
    }

    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create("Type", typeof(PinType), typeof(Pin), PinType.Generic);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create("Position", typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create("Address", typeof(string), typeof(Pin), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(Pin), null);

        public event EventHandler MarkerClicked;

        public PinType Type
        {
            get { return (PinType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        // The user tapped the pin's marker (used by the device program).
        public void SendMarkerClick()
        {
            MarkerClicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create("MapType", typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create("IsShowingUser", typeof(bool), typeof(Map), false);
        public static readonly BindableProperty HasScrollEnabledProperty = BindableProperty.Create("HasScrollEnabled", typeof(bool), typeof(Map), true);
        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create("HasZoomEnabled", typeof(bool), typeof(Map), true);

        readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

        public Map()
        {
            _pins.CollectionChanged += OnPinsChanged;
        }

        public Map(MapSpan region) : this()
        {
            MoveToRegion(region);
        }

        public IList<Pin> Pins
        {
            get { return _pins; }
        }

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        public bool HasScrollEnabled
        {
            get { return (bool)GetValue(HasScrollEnabledProperty); }
            set { SetValue(HasScrollEnabledProperty, value); }
        }

        public bool HasZoomEnabled
        {
            get { return (bool)GetValue(HasZoomEnabledProperty); }
            set { SetValue(HasZoomEnabledProperty, value); }
        }

        // The region last moved to; no map tiles exist here.
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null)
                throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanging(nameof(VisibleRegion));
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Pin pin in e.OldItems)
                    RemoveLogicalChild(pin);
            }
            if (e.NewItems != null)
            {
                foreach (Pin pin in e.NewItems)
                    AddLogicalChild(pin);
            }
        }
    }
}

namespace Xamarin
{
    // The Android start-up call of the maps package (Xamarin.FormsMaps.Init(activity, bundle)). Nothing is drawn here,
    // so it only records that it ran; the arguments are taken as plain objects to keep this assembly free of Android types.
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(object activity, object bundle)
        {
            IsInitialized = true;
        }
    }
}
