namespace SKYPE4COMLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("74A50AB8-1E6F-4246-8933-08E4FBBCF4E5"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TAttachmentStatus")]
    public enum TAttachmentStatus
    {
        apiAttachUnknown = -1,
        apiAttachSuccess = 0,
        apiAttachPendingAuthorization = 1,
        apiAttachRefused = 2,
        apiAttachNotAvailable = 3,
        apiAttachAvailable = 4
    }

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TCallIoDeviceType"), Guid("8B0D63F5-57EC-4305-8F0D-517B6E85BAD2")]
    public enum TCallIoDeviceType
    {
        callIoDeviceTypeUnknown = -1,
        callIoDeviceTypeSoundcard = 0,
        callIoDeviceTypePort = 1,
        callIoDeviceTypeFile = 2
    }

    [Guid("47E3ACA4-04BD-4A4B-AB17-7EBF9FD7F5DE"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TCallStatus")]
    public enum TCallStatus
    {
        clsUnknown = -1,
        clsUnplaced = 0,
        clsRouting = 1,
        clsEarlyMedia = 2,
        clsFailed = 3,
        clsRinging = 4,
        clsInProgress = 5,
        clsOnHold = 6,
        clsFinished = 7,
        clsMissed = 8,
        clsRefused = 9,
        clsBusy = 10,
        clsCancelled = 11,
        clsLocalHold = 12,
        clsRemoteHold = 13,
        clsVoicemailBufferingGreeting = 14,
        clsVoicemailPlayingGreeting = 15,
        clsVoicemailRecording = 0x10,
        clsVoicemailUploading = 0x11,
        clsVoicemailSent = 0x12,
        clsVoicemailCancelled = 0x13,
        clsVoicemailFailed = 20,
        clsTransferring = 0x15,
        clsTransferred = 0x16
    }

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TChatMessageStatus"), Guid("6CF9ED72-45D0-479E-936A-EB34B748661E")]
    public enum TChatMessageStatus
    {
        cmsUnknown = -1,
        cmsSending = 0,
        cmsSent = 1,
        cmsReceived = 2,
        cmsRead = 3
    }

    [Guid("28B277BA-2D86-467D-BB47-A805A15585C1"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TChatMessageType")]
    public enum TChatMessageType
    {
        cmeUnknown = -1,
        cmeCreatedChatWith = 0,
        cmeSawMembers = 1,
        cmeAddedMembers = 2,
        cmeSetTopic = 3,
        cmeSaid = 4,
        cmeLeft = 5,
        cmeEmoted = 6,
        cmePostedContacts = 7,
        cmeGapInChat = 8,
        cmeSetRole = 9,
        cmeKicked = 10,
        cmeSetOptions = 11,
        cmeKickBanned = 12,
        cmeJoinedAsApplicant = 13,
        cmeSetPicture = 14,
        cmeSetGuidelines = 15
    }

    [Guid("4015AAE2-C9AD-40E6-A06C-A1609840CCDD"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TGroupType")]
    public enum TGroupType
    {
        grpUnknown = -1,
        grpCustomGroup = 0,
        grpAllUsers = 1,
        grpAllFriends = 2,
        grpSkypeFriends = 3,
        grpSkypeOutFriends = 4,
        grpOnlineFriends = 5,
        grpPendingAuthorizationFriends = 6,
        grpRecentlyContactedUsers = 7,
        grpUsersWaitingMyAuthorization = 8,
        grpUsersAuthorizedByMe = 9,
        grpUsersBlockedByMe = 10,
        grpUngroupedFriends = 11,
        grpSharedGroup = 12,
        grpProposedSharedGroup = 13
    }

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TOnlineStatus"), Guid("93F10C8A-D3E5-4E62-9315-1A5D21C9DBC3")]
    public enum TOnlineStatus
    {
        olsUnknown = -1,
        olsOffline = 0,
        olsOnline = 1,
        olsAway = 2,
        olsNotAvailable = 3,
        olsDoNotDisturb = 4,
        olsSkypeOut = 5,
        olsSkypeMe = 6
    }

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TSmsMessageType"), Guid("48A2B076-BA6A-433B-8065-314987C89CC1")]
    public enum TSmsMessageType
    {
        smsMessageTypeUnknown = -1,
        smsMessageTypeIncoming = 0,
        smsMessageTypeOutgoing = 1,
        smsMessageTypeCCRequest = 2,
        smsMessageTypeCCSubmit = 3
    }

    [Guid("34F2A71C-D453-4199-AB29-5B6E17B3FB5E"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TSmsTargetStatus")]
    public enum TSmsTargetStatus
    {
        smsTargetStatusUnknown = -1,
        smsTargetStatusUndefined = 0,
        smsTargetStatusAnalyzing = 1,
        smsTargetStatusAcceptable = 2,
        smsTargetStatusNotRoutable = 3,
        smsTargetStatusDeliveryPending = 4,
        smsTargetStatusDeliverySuccessful = 5,
        smsTargetStatusDeliveryFailed = 6
    }

    [Guid("FBAB58DC-9C60-4EE6-9826-26EE2335DD0A"), TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TUserStatus")]
    public enum TUserStatus
    {
        cusUnknown = -1,
        cusOffline = 0,
        cusOnline = 1,
        cusAway = 2,
        cusNotAvailable = 3,
        cusDoNotDisturb = 4,
        cusInvisible = 5,
        cusLoggedOut = 6,
        cusSkypeMe = 7
    }

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_AttachmentStatusEventHandler")]
    public delegate void _ISkypeEvents_AttachmentStatusEventHandler([In] TAttachmentStatus Status);

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_CallStatusEventHandler")]
    public delegate void _ISkypeEvents_CallStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] Call pCall, [In] TCallStatus Status);

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_MessageStatusEventHandler")]
    public delegate void _ISkypeEvents_MessageStatusEventHandler([MarshalAs(UnmanagedType.Interface), In] ChatMessage pMessage, [In] TChatMessageStatus Status);

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_OnlineStatusEventHandler")]
    public delegate void _ISkypeEvents_OnlineStatusEventHandler([MarshalAs(UnmanagedType.Interface), In] User pUser, [In] TOnlineStatus Status);

    [TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_SmsTargetStatusChangedEventHandler")]
    public delegate void _ISkypeEvents_SmsTargetStatusChangedEventHandler([MarshalAs(UnmanagedType.Interface), In] SmsTarget pTarget, [In] TSmsTargetStatus Status);

    [ComImport, TypeIdentifier, Guid("76036886-436C-405F-A96E-7835CCFB82F3")]
    public interface ICall
    {
        [DispId(3)]
        string PartnerHandle { [DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(4)]
        string PartnerDisplayName { [DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(7)]
        SKYPE4COMLib.TCallStatus Status { [DispId(7)] get; [DispId(7)] [param: In] set; }

        [DispId(0x10)]
        void Finish();
        [DispId(0x11)]
        void Answer();
        [IndexerName("InputDevice"), DispId(0x23)]
        string this[[In] SKYPE4COMLib.TCallIoDeviceType DeviceType] { [DispId(0x23)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x23)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0x24)]
        string get_OutputDevice([In] SKYPE4COMLib.TCallIoDeviceType DeviceType);
        [DispId(0x24), SpecialName]
        void set_OutputDevice([In] SKYPE4COMLib.TCallIoDeviceType DeviceType, [MarshalAs(UnmanagedType.BStr), In] string pVal);
    }

    [Guid("4CFF5C70-3C95-4566-824A-FA164586D535"), ComImport, TypeIdentifier]
    public interface IChatMessage
    {
        [DispId(4)]
        string FromDisplayName { [DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(5)]
        SKYPE4COMLib.TChatMessageType Type { [DispId(5)] get; }

        [DispId(8)]
        string Body { [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(8)]
        get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(8)]
        set; }
    }

    [TypeIdentifier, Guid("838731B0-88E7-4BED-81DC-B35CA8433341"), ComImport]
    public interface IClient
    {
        [DispId(1)]
        void Start([DefaultParameterValue(false), In, Optional] bool Minimized, [DefaultParameterValue(false), In, Optional] bool Nosplash);
        [DispId(4)]
        bool IsRunning { [DispId(4)] get; }
    }

    [Guid("82D97F2A-0E17-40F3-8E01-24937F936FF4"), ComImport, TypeIdentifier]
    public interface ISmsMessage
    {
        [DispId(12)]
        string Body { [return: MarshalAs(UnmanagedType.BStr)] [DispId(12)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(12)] set; }
        [DispId(15)]
        void Send();
    }

    [ComImport, TypeIdentifier, Guid("D0BC5168-A518-4192-9D20-0B907B23C4D1")]
    public interface IUser
    {
        [DispId(1)]
        string Handle { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; [DispId(1)] [param: MarshalAs(UnmanagedType.BStr), In] set; }

        [DispId(2)]
        string FullName { [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        get; }
    }
}
