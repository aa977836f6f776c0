/*
 * Sends events to Firebase Analytics on Android. The two shorter LogEvent overloads both pass
 * their data to the dictionary overload. That overload picks a Bundle setter from each value's
 * type name and then adds membership fields taken from FRCODE and the current reservation.
 * SetUserId sets the analytics user id. Every method gets FirebaseAnalytics from the current
 * activity's app context and swallows every exception, so errors never reach callers.
 */
using System;
using Android.App;
using Android.OS;
using Firebase;
using Firebase.Analytics;
using DALVEREX.Droid.NativeServices;
using DALVEREX.utils;
using VelreTo;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(FirebaseEvents))]

namespace DALVEREX.Droid.NativeServices
{
    public class FirebaseEvents : IFirebaseAnalytics
    {
        public void LogEvent(string eventId)
        {
            try
            {
                // A null dictionary makes the target overload log the bare event, with no Bundle
                // and no is_member field.
                LogEvent(eventId, null);
            }
            catch (Exception ex)
            {
            }
        }

        public void LogEvent(string eventId, string paramName, string value)
        {
            try
            {
                // Wraps the one pair in a dictionary; a null value is skipped later, but is_member
                // is still added.
                LogEvent(eventId, new System.Collections.Generic.Dictionary<string, object>() { { paramName, value } });
            }
            catch (Exception ex)
            {
            }
        }

        public void SetUserId(string userId)
        {
            try
            {
                FirebaseAnalytics fa = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
                fa.SetUserId(userId);
            }
            catch (Exception ex)
            {
            }
        }

        public void LogEvent(string eventId, System.Collections.Generic.Dictionary<string, object> parameters)
        {
            try
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

                // With no parameters the membership block is skipped as well.
                if (parameters == null)
                    firebaseAnalytics.LogEvent(eventId, null);
                else
                {
                    Bundle eventParams = new Bundle();

                    foreach (var param in parameters)
                    {
                        if (param.Value != null)
                        {
                            // Matches on the full type name, such as "System.String". A value
                            // whose type name contains none of the four substrings, such as a bool
                            // ("System.Boolean"), is skipped.
                            if (param.Value.GetType().ToString().Contains("String"))
                            {
                                eventParams.PutString(param.Key, param.Value.ToString());
                                continue;
                            }

                            if (param.Value.GetType().ToString().Contains("Int"))
                            {
                                // Unboxing with this cast needs the boxed value to be exactly that
                                // type.
                                eventParams.PutInt(param.Key, (int)param.Value);
                                continue;
                            }

                            if (param.Value.GetType().ToString().Contains("Float"))
                            {
                                eventParams.PutFloat(param.Key, (float)param.Value);
                                continue;
                            }

                            if (param.Value.GetType().ToString().Contains("Double"))
                            {
                                eventParams.PutDouble(param.Key, (double)param.Value);
                                continue;
                            }
                        }
                    }

                    // Same membership rule as the Facebook events, but with snake_case keys.
                    bool isMember = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE")) &&
                                    DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST";
                    eventParams.PutString("is_member", isMember.ToString());

                    if (isMember)
                    {
                        VelreTo.Source.Models.CustomerData data = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData;

                        if (data != null)
                        {
                            // If any of these values is null, ToString throws and the catch drops
                            // the whole event.
                            eventParams.PutString("member_first_name", data.FirstName.ToString());
                            eventParams.PutString("member_last_name", data.LastName.ToString());
                            eventParams.PutString("member_code", data.MemberNumber.ToString());
                        }
                    }

                    firebaseAnalytics.LogEvent(eventId, eventParams);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
