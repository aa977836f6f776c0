using Syncfusion.Licensing;

namespace DALVEREX.utils
{
    /// <summary>
    /// Checks the licence of the app's component suite (Syncfusion); an unlicensed app gets the suite's licence notice.
    /// </summary>
    public class LicenseHelper
    {
        public static LicenseHelper Instance { get; } = new LicenseHelper();

        public bool IsLicensed { get; private set; }

        public bool Validate()
        {
            IsLicensed = SyncfusionLicenseProvider.ValidateLicense("RenvaRex");
            return IsLicensed;
        }
    }
}
