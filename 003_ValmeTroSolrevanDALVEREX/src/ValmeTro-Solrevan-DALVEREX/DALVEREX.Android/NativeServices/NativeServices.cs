/*
 * Implements the shared native-services interface for Android and registers it with the
 * Xamarin.Forms dependency service. Callers get calendar entries for bookings, cookie clearing, a
 * phone dialer, the app version, keyboard hiding and a bottom safe-area value. AddCalendar checks
 * calendar permissions, picks the first calendar row and inserts one event. It appends the new
 * event id to a list kept on the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views.InputMethods;
using Android.Webkit;
using AndroidX.Core.Content;
using DALVEREX.Droid.NativeServices;
using DALVEREX.Helpers;
using Java.Util;
using Xamarin.Forms;

[assembly: Dependency(typeof(NativeServices))]

namespace DALVEREX.Droid.NativeServices
{
    public class NativeServices : INativeServices
    {
        const string permissionRead = Manifest.Permission.ReadCalendar;
        const string permissionWrite = Manifest.Permission.WriteCalendar;
        /// <summary>
        /// Ids accumulate across calls on the same instance, and AddCalendar returns this same list
        /// rather than a copy.
        /// </summary>
        List<string> listaIdEventos = new List<string>();

        public async Task<List<string>> AddCalendar(VelreTo.Source.Models.Booking.BookingEvent booking)
        {
            try
            {
                // A permission request is made only if read or write is missing; either one absent
                // triggers the combined calendar request.
                if ((ContextCompat.CheckSelfPermission(Forms.Context, permissionRead) != Permission.Granted)
                       || (ContextCompat.CheckSelfPermission(Forms.Context, permissionWrite) != Permission.Granted))
                {
                    await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Calendar);
                }

                var uri = CalendarContract.Calendars.ContentUri;
                long eventID = 0;
                string[] projection =
                {
                       "_id",
                       "calendar_displayName",
                       "account_name"

                };
                var cursor = Android.App.Application.Context.ContentResolver.Query(uri, projection, null, null, null);

                // The event goes into whichever calendar the provider returns first.
                cursor.MoveToPosition(0);
                var calId = cursor.GetInt(cursor.GetColumnIndex(projection[0]));

                var eventValues = new ContentValues();
                eventValues.Put("calendar_id", calId);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Title, "Reserve at: " + booking.Hotel);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Description, "Reservation Code: " + booking.ReservationID + " - Booking made through Solrevan Rewards App");
                // Start and end are converted to epoch milliseconds through GetDateTimeMS, using
                // each parsed date's year, month, day, hour and minute.
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtstart, GetDateTimeMS(DateTime.Parse(booking.StartDate).Year, DateTime.Parse(booking.StartDate).Month, DateTime.Parse(booking.StartDate).Day, DateTime.Parse(booking.StartDate).Hour, (DateTime.Parse(booking.StartDate).Minute)));
                eventValues.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, "UTC");
                var endDate = DateTime.Parse(booking.EndDate);
                eventValues.Put(CalendarContract.Events.InterfaceConsts.Dtend, GetDateTimeMS(endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute));

                // The insert returns a content URI whose last path segment is the new event row
                // id, parsed here to a long.
                eventID = long.Parse(Android.App.Application.Context.ContentResolver.Insert(CalendarContract.Events.ContentUri, eventValues).LastPathSegment);

                listaIdEventos.Add(eventID.ToString());
            }
            catch (Exception ex)
            {
            }
            // If anything above throws, the list is returned without a new id.
            return listaIdEventos;
        }

        /// <summary>
        /// Builds a time in the device's default time zone, starting from the current instant with
        /// the given fields overwritten.
        /// </summary>
        long GetDateTimeMS(int yr, int month, int day, int hr, int min)
        {
            var c = Calendar.GetInstance(Java.Util.TimeZone.Default);

            c.Set(CalendarField.DayOfMonth, day);
            c.Set(CalendarField.HourOfDay, hr);
            c.Set(CalendarField.Minute, min);
            // Java Calendar months are zero-based, so month 3 (March) is stored as 2.
            c.Set(CalendarField.Month, --month);
            c.Set(CalendarField.Year, yr);

            return c.TimeInMillis;
        }

        public void ClearCookies()
        {
            // Removes every cookie held by the WebView cookie manager.
            CookieManager.Instance.RemoveAllCookie();
        }

        public void MakePhoneCall(string phone)
        {
            // The number is percent-encoded, so "+1 555" becomes "tel:%2B1%20555".
            var uri = Android.Net.Uri.Parse("tel:" + System.Uri.EscapeDataString(phone));
            // The dial action only opens the dialer with the number filled in; the user still
            // places the call.
            var intent = new Intent(Intent.ActionDial, uri);
            Forms.Context.StartActivity(intent);
        }

        /// <summary>
        /// Returns the manifest version name, or an empty string if the package lookup throws.
        /// </summary>
        public string GetVersion()
        {
            var version = string.Empty;
            try
            {
                var app = Android.App.Application.Context;
                version = app.PackageManager
                                          .GetPackageInfo(app.PackageName, 0)
                                          .VersionName;
            }
            catch (Exception)
            {
            }
            return version;
        }


        public void HideKeyboard()
        {
            try
            {
                var context = Android.App.Application.Context;
                var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                // Nothing happens unless the application context is an Activity.
                if (inputMethodManager != null && context is Activity)
                {
                    var activity = context as Activity;
                    // The token is null when no view has focus.
                    var token = activity.CurrentFocus?.WindowToken;
                    inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always reports zero, so callers add no bottom inset on Android.
        /// </summary>
        public float BottomSafeArea()
        {
            return 0;
        }
    }
}
