/*
 * Sends app events to Facebook's AppEventsLogger. Each non-null parameter goes into a Bundle as a
 * string. The code then adds an IsMember flag worked out from the stored "FRCODE" value and, for
 * members, name and member number from the current reservation. Any exception is caught and
 * ignored, so a failure drops the event silently.
 */
using System;
using Android.App;
using Android.OS;
using Firebase;
using Firebase.Analytics;
using DALVEREX.Droid.NativeServices;
using DALVEREX.utils;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using Xamarin.Forms;
using Xamarin.Facebook.AppEvents;
using System.Collections.Generic;

[assembly: Dependency(typeof(FacebookEvents))]
namespace DALVEREX.Droid.NativeServices
{
    public class FacebookEvents : IFacebookEvents
    {
        public async void AppEvents(string Event, double ValueToSum, Dictionary<string, object> Params)
        {
            try
            {
                var logger = AppEventsLogger.NewLogger(Android.App.Application.Context);

                var eventParams = new Bundle();

                // A null Params throws here, so the catch runs and nothing is logged.
                foreach (KeyValuePair<string, object> param in Params)
                {
                    if (param.Value != null)
                    {
                        eventParams.PutString(param.Key, param.Value.ToString());
                    }
                }

                // Member means FRCODE is non-empty and not "ASGUEST"; a null, empty or "ASGUEST"
                // value gives "False".
                bool isMember = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE")) &&
                    DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST";
                eventParams.PutString("IsMember", isMember.ToString());

                if (isMember)
                {
                    CustomerData data = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData;

                    if (data != null)
                    {
                        // Interpolation turns null names into empty strings instead of throwing.
                        eventParams.PutString("MemberFirstName", $"{data.FirstName}");
                        eventParams.PutString("MemberLastName", $"{data.LastName}");
                        eventParams.PutString("MemberCode", $"{data.MemberNumber}");
                    }
                }

                logger.LogEvent(Event, ValueToSum, eventParams);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
