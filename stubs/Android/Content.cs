// Stand-in for Mono.Android (Android.Content, Android.Content.PM, Android.Content.Res, Android.Provider; no registry serves it here): only the members the Android head calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;

namespace Android.Content
{
    // A context delegates to the context it wraps (ContextWrapper behaviour); the Application is the root.
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        Context baseContext;

        protected Context()
        {
        }

        protected internal void AttachBaseContext(Context context)
        {
            baseContext = context;
        }

        Context Base
        {
            get
            {
                if (baseContext == null)
                {
                    throw new InvalidOperationException("Context is not attached to the application yet.");
                }
                return baseContext;
            }
        }

        public virtual Context ApplicationContext { get { return Base.ApplicationContext; } }
        public virtual Resources Resources { get { return Base.Resources; } }
        public virtual AssetManager Assets { get { return Base.Assets; } }
        public virtual PackageManager PackageManager { get { return Base.PackageManager; } }
        public virtual string PackageName { get { return Base.PackageName; } }
        public virtual ContentResolver ContentResolver { get { return Base.ContentResolver; } }
        public virtual Resources.Theme Theme { get { return Base.Theme; } }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Base.GetSystemService(name);
        }

        public virtual void StartActivity(Intent intent)
        {
            if ((intent.Flags & ActivityFlags.NewTask) == 0)
            {
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            }
            Android.App.Instrumentation.ExecStartActivity(this, intent, -1);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type Component { get; set; }
        public ActivityFlags Flags { get; set; }

        public Bundle Extras
        {
            get { return extras; }
        }

        Bundle Ensure()
        {
            if (extras == null)
            {
                extras = new Bundle();
            }
            return extras;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, bool value) { Ensure().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, string value) { Ensure().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Ensure().PutInt(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Ensure().PutParcelable(name, value); return this; }

        public string GetStringExtra(string name)
        {
            return extras == null ? null : extras.GetString(name);
        }

        public IParcelable GetParcelableExtra(string name)
        {
            return extras == null ? null : extras.GetParcelable(name);
        }

        public override string ToString()
        {
            return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
                + (Component != null ? "cmp=" + Component.FullName + " " : "") + (extras != null ? "(has extras) " : "") + "}";
        }
    }

    public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Put(string key, int value) { values[key] = value; }
        public void Put(string key, long value) { values[key] = value; }
        public void Put(string key, string value) { values[key] = value; }

        public IDictionary<string, object> ValueSet()
        {
            return new Dictionary<string, object>(values);
        }
    }

    // The content providers of the device: tables of rows kept per content URI (e.g. the calendar provider).
    public class ContentResolver : Java.Lang.Object
    {
        readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();

        public ContentResolver()
        {
            // The calendar provider starts with the device's own local calendar, as a phone has.
            var calendar = new ContentValues();
            calendar.Put("calendar_displayName", "Calendar");
            calendar.Put("account_name", "Phone");
            Insert(Android.Provider.CalendarContract.Calendars.ContentUri, calendar);
        }

        List<Dictionary<string, object>> Table(Android.Net.Uri uri)
        {
            List<Dictionary<string, object>> rows;
            if (!tables.TryGetValue(uri.ToString(), out rows))
            {
                rows = new List<Dictionary<string, object>>();
                tables[uri.ToString()] = rows;
            }
            return rows;
        }

        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            var rows = Table(url);
            long id = rows.Count == 0 ? 1 : rows.Max(r => Convert.ToInt64(r["_id"])) + 1;
            var row = new Dictionary<string, object>(values.ValueSet());
            row["_id"] = id;
            rows.Add(row);
            return Android.Net.Uri.Parse(url.ToString().TrimEnd('/') + "/" + id);
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return new TableCursor(Table(uri).ToList(), projection);
        }

        sealed class TableCursor : Java.Lang.Object, ICursor
        {
            readonly List<Dictionary<string, object>> rows;
            readonly string[] columns;
            int position = -1;

            public TableCursor(List<Dictionary<string, object>> rows, string[] projection)
            {
                this.rows = rows;
                columns = projection ?? rows.SelectMany(r => r.Keys).Distinct().ToArray();
            }

            public int Count { get { return rows.Count; } }

            public bool MoveToPosition(int position)
            {
                this.position = position;
                return position >= 0 && position < rows.Count;
            }

            public int GetColumnIndex(string columnName)
            {
                return Array.IndexOf(columns, columnName);
            }

            object Value(int columnIndex)
            {
                if (position < 0 || position >= rows.Count)
                {
                    throw new InvalidOperationException("CursorIndexOutOfBoundsException: Index " + position + " requested, with a size of " + rows.Count);
                }
                object value;
                return rows[position].TryGetValue(columns[columnIndex], out value) ? value : null;
            }

            public int GetInt(int columnIndex) { return Convert.ToInt32(Value(columnIndex) ?? 0); }
            public long GetLong(int columnIndex) { return Convert.ToInt64(Value(columnIndex) ?? 0L); }
            public string GetString(int columnIndex) { return Value(columnIndex)?.ToString(); }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Resources(Android.Util.DisplayMetrics displayMetrics)
        {
            DisplayMetrics = displayMetrics;
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; private set; }

        public class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(int[] attrs)
            {
                return new TypedArray(attrs);
            }
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        public TypedArray(int[] attrs)
        {
            Length = attrs == null ? 0 : attrs.Length;
        }

        public int Length { get; private set; }
        public bool Recycled { get; private set; }

        public void Recycle()
        {
            if (Recycled)
            {
                throw new Java.Lang.RuntimeException("TypedArray recycled twice!");
            }
            Recycled = true;
        }
    }

    // The app's assets folder (fonts...), read from a directory the device names.
    public class AssetManager : Java.Lang.Object
    {
        public AssetManager(string root)
        {
            Root = root;
        }

        public string Root { get; private set; }

        public System.IO.Stream Open(string fileName)
        {
            var path = Root == null ? null : System.IO.Path.Combine(Root, fileName);
            if (path == null || !System.IO.File.Exists(path))
            {
                throw new System.IO.FileNotFoundException(fileName);
            }
            return System.IO.File.OpenRead(path);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly Dictionary<string, PackageInfo> installed = new Dictionary<string, PackageInfo>();

        public void Install(PackageInfo info)
        {
            installed[info.PackageName] = info;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            PackageInfo info;
            if (packageName == null || !installed.TryGetValue(packageName, out info))
            {
                throw new NameNotFoundException(packageName);
            }
            return info;
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Calendars
        {
            public static Android.Net.Uri ContentUri { get { return Android.Net.Uri.Parse("content://com.android.calendar/calendars"); } }
        }

        public static class Events
        {
            public static Android.Net.Uri ContentUri { get { return Android.Net.Uri.Parse("content://com.android.calendar/events"); } }

            public static class InterfaceConsts
            {
                public const string Title = "title";
                public const string Description = "description";
                public const string Dtstart = "dtstart";
                public const string EventTimezone = "eventTimezone";
                public const string Dtend = "dtend";
            }
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
        }
    }

    public sealed class Resource
    {
        public sealed class Color
        {
            public const int White = 17170443;
        }
    }
}
