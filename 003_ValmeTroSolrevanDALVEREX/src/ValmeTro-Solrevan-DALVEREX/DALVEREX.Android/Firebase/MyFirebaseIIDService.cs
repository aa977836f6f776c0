using Firebase.Iid;
using VelreTo;
using Xamarin.Forms;

namespace DALVEREX.Droid
{
    /// <summary>
    /// Keeps this device's push token for the app and asks the login page to register it.
    /// </summary>
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            GetToken();
        }

        public void GetToken()
        {
            try
            {
                var token = FirebaseInstanceId.Instance.Token;
                if (string.IsNullOrEmpty(token) || token == DALVEREXAppCore.DALVEREXService.RetrieveData("token_device"))
                {
                    return;
                }
                DALVEREXAppCore.DALVEREXService.StoreData("token_device", token);
                DALVEREXAppCore.DALVEREXService.StoreData("did_token_update", "true");
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "RegisterDeviceToken");
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error firebase token:" + ex.Message);
            }
        }
    }
}
