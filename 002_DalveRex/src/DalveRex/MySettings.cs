using System.Configuration;

namespace DalveRex.My
{
    // My.Settings of the VB project (Settings.settings, all user-scoped): the IPS address and the 16 IPS variable ids.
    [System.Runtime.CompilerServices.CompilerGenerated()]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class MySettings : ApplicationSettingsBase
    {
        private static readonly MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDUsername { get { return (int)this["IPS_IDUsername"]; } set { this["IPS_IDUsername"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDPlaceCall { get { return (int)this["IPS_IDPlaceCall"]; } set { this["IPS_IDPlaceCall"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDFinishCall { get { return (int)this["IPS_IDFinishCall"]; } set { this["IPS_IDFinishCall"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDAnswerCall { get { return (int)this["IPS_IDAnswerCall"]; } set { this["IPS_IDAnswerCall"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDSendMT { get { return (int)this["IPS_IDSendMT"]; } set { this["IPS_IDSendMT"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDSendMessage { get { return (int)this["IPS_IDSendMessage"]; } set { this["IPS_IDSendMessage"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDReceiveMT { get { return (int)this["IPS_IDReceiveMT"]; } set { this["IPS_IDReceiveMT"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDWhoIsOnline { get { return (int)this["IPS_IDWhoIsOnline"]; } set { this["IPS_IDWhoIsOnline"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDUserOnline { get { return (int)this["IPS_IDUserOnline"]; } set { this["IPS_IDUserOnline"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDCS_Ringing { get { return (int)this["IPS_IDCS_Ringing"]; } set { this["IPS_IDCS_Ringing"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDCS_Progress { get { return (int)this["IPS_IDCS_Progress"]; } set { this["IPS_IDCS_Progress"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDWhoIsCalling { get { return (int)this["IPS_IDWhoIsCalling"]; } set { this["IPS_IDWhoIsCalling"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDPlayFile { get { return (int)this["IPS_IDPlayFile"]; } set { this["IPS_IDPlayFile"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDSetPlayFile { get { return (int)this["IPS_IDSetPlayFile"]; } set { this["IPS_IDSetPlayFile"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDRecFile { get { return (int)this["IPS_IDRecFile"]; } set { this["IPS_IDRecFile"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("0")]
        public int IPS_IDSetRecFile { get { return (int)this["IPS_IDSetRecFile"]; } set { this["IPS_IDSetRecFile"] = value; } }

        [UserScopedSetting(), DefaultSettingValue("False")]
        public bool MiniStartup { get { return (bool)this["MiniStartup"]; } set { this["MiniStartup"] = value; } }

        // The IP-Symcon server; this machine until configured otherwise.
        [UserScopedSetting(), DefaultSettingValue("127.0.0.1")]
        public string IPS_IPAdress { get { return (string)this["IPS_IPAdress"]; } set { this["IPS_IPAdress"] = value; } }
    }

    [System.Runtime.CompilerServices.CompilerGenerated()]
    internal static class MySettingsProperty
    {
        internal static MySettings Settings
        {
            get { return MySettings.Default; }
        }
    }
}
