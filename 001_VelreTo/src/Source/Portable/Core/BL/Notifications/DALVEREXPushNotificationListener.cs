using System;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using PushNotification.Plugin;
using PushNotification.Plugin.Abstractions;
using System.Collections.Generic;
using Xamarin.Forms;

namespace VelreTo.BL.Notifications
{
	public class DALVEREXPushNotificationListener : IPushNotificationListener
	{
        public DALVEREXPushNotificationListener()
        {
        }

        public bool ShouldShowNotification()
        {
            return false;
        }

        public static void ShowPendingNotifications()
        {
            string message = DALVEREXAppCore.DALVEREXService.RetrieveData("notification");
            if (!string.IsNullOrWhiteSpace(message))
            {
                DALVEREXAppCore.DALVEREXService.StoreData("notification", string.Empty);
                DALVEREXAppCore.DialogService.Alert(message, "Casa Serena", "OK");
            } else
            {
            }
        }

		public void OnMessage(IDictionary<string, object> Parameters, DeviceType deviceType)
		{
            string message = null;
            if (Parameters.ContainsKey("text"))
            {
                   message = Parameters["text"].ToString();
            }
			if (string.IsNullOrWhiteSpace(message) && Parameters.ContainsKey("message"))
            {
                message = Parameters["message"].ToString();
            }
      
            DALVEREXAppCore.DALVEREXService.HandleNotification(message);
        }


        public void OnRegistered(string token, DeviceType deviceType)
        {
            VelreTo.Source.Models.NotificationDevice deviceInfo = null;
            deviceInfo = new VelreTo.Source.Models.NotificationDevice();
            deviceInfo.HotelCode = DALVEREXAppCore.DALVEREXService.HotelCode;
            deviceInfo.BrandCode = "fa";
            deviceInfo.DeviceType = deviceType.ToString();
            deviceInfo.DeviceId = token;
            if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
            {
                deviceInfo.ReservationId = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
                deviceInfo.CheckIn = DALVEREXAppCore.DALVEREXService.CurrentReservation.Arrival;
                deviceInfo.CheckOut = DALVEREXAppCore.DALVEREXService.CurrentReservation.Departure;
                deviceInfo.GuestType = DALVEREXAppCore.DALVEREXService.CurrentReservation.GuestType;
                deviceInfo.GroupCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.GroupCode;
                deviceInfo.RoomNumber = DALVEREXAppCore.DALVEREXService.CurrentReservation.RoomNumber;
                deviceInfo.GuestName = DALVEREXAppCore.DALVEREXService.CurrentReservation.GuestName;
            }
            DALVEREXAppCore.DALVEREXService.NotificationDevice = deviceInfo;
            var result = DALVEREXAppCore.DALVEREXService.RegisterNotificationDevice(deviceInfo);
            return;
        } 

        public void OnUnregistered(DeviceType deviceType)
        {
            try
            {
                DALVEREXAppCore.DALVEREXService.NotificationDevice = null;
            }catch(Exception ex)
            {
                
            }
        }

        public void OnError(string message, DeviceType deviceType)
        {
            
        }

        public void OnMessage(JObject values, DeviceType deviceType)
        {
            
        }
    }
}
