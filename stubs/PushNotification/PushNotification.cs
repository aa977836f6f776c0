// Stand-in for the PushNotification plugin (PushNotification.Plugin / .Abstractions; not served by any registry here):
// the listener interface DALVEREXPushNotificationListener implements and the DeviceType it is told. Nothing in the
// project registers with a push service, so no sender is stood in for.
using Newtonsoft.Json.Linq;

namespace PushNotification.Plugin.Abstractions
{
    public enum DeviceType
    {
        Android,
        iOS
    }

    public interface IPushNotificationListener
    {
        void OnMessage(JObject values, DeviceType deviceType);
        void OnRegistered(string token, DeviceType deviceType);
        void OnUnregistered(DeviceType deviceType);
        void OnError(string message, DeviceType deviceType);
        bool ShouldShowNotification();
    }
}

namespace PushNotification.Plugin
{
}
