// Stand-in for Syncfusion.Licensing (not served by any registry here). The licence check stays in force: a key can only
// be checked against Syncfusion's signature, which this stand-in does not hold, and no key was bought for this build,
// so every registered key is refused. Like the real controls, the first Syncfusion control created in an unlicensed
// app shows the licence notice once (LicenseMessage, also written to standard error); the control works on.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static readonly object gate = new object();
        static string registeredKey;

        /// <summary>The licence notice once it has been shown (null before the first control is created).</summary>
        public static string LicenseMessage { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            lock (gate)
            {
                registeredKey = licenseKey;
            }
        }

        /// <summary>Called by each control as it is created; true when the app holds a valid licence.</summary>
        public static bool ValidateLicense(string control)
        {
            lock (gate)
            {
                // No key can be verified here (see above), so the app is never licensed.
                if (LicenseMessage == null)
                {
                    LicenseMessage = "Syncfusion licence: " + (string.IsNullOrEmpty(registeredKey) ? "no licence key was registered" : "the registered licence key is not valid")
                        + "; this app uses " + control + " without a licence.";
                    Console.Error.WriteLine(LicenseMessage);
                }
                return false;
            }
        }
    }
}
