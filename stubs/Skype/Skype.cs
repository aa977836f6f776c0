// Stand-in for the Skype client behind Skype4COM (SKYPE4COMLib; COM cannot be activated under mono, and Skype's desktop
// API is gone): the classes of the interop that DalveRex's Interop.SKYPE4COMLib.cs lacks (Skype, Call, User, Group,
// ChatMessage, SmsMessage, SmsTarget, Convert), implementing its interfaces. It keeps contacts, calls, chat messages and
// SMS, and raises the Skype events on the thread that created it, as Skype4COM does. The far side (a contact coming
// online, calling, answering, hanging up, writing) is driven from outside: by the methods under "Far side" or, with
// DALVEREX_SKYPE_CONSOLE=1, by lines typed on standard input (see SkypeConsole.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace SKYPE4COMLib
{
    public interface ISmsTarget
    {
        string Number { get; }

        TSmsTargetStatus Status { get; }
    }

    public class Skype
    {
        private static readonly object gate = new object();
        private readonly SynchronizationContext context;
        private readonly List<User> contacts = new List<User>();
        private readonly List<Call> calls = new List<Call>();
        private readonly List<ChatMessage> messages = new List<ChatMessage>();
        private readonly List<SmsMessage> sms = new List<SmsMessage>();
        private bool attached;

        public Skype()
        {
            context = SynchronizationContext.Current;
            Client = new Client();
            Convert = new Convert();
            CurrentUser = new User(Environment.UserName, Environment.UserName);
            CurrentUserStatus = TUserStatus.cusOffline;
            Last = this;
            if (Environment.GetEnvironmentVariable("DALVEREX_SKYPE_CONSOLE") == "1")
            {
                SkypeConsole.Start(this);
            }
        }

        // The Skype object created last (the one DalveRex is attached to).
        public static Skype Last { get; private set; }

        public event _ISkypeEvents_AttachmentStatusEventHandler AttachmentStatus;

        public event _ISkypeEvents_CallStatusEventHandler CallStatus;

        public event _ISkypeEvents_MessageStatusEventHandler MessageStatus;

        public event _ISkypeEvents_OnlineStatusEventHandler OnlineStatus;

        public event _ISkypeEvents_SmsTargetStatusChangedEventHandler SmsTargetStatusChanged;

        // Raised with a line for each thing that happened (used by the console channel).
        public event Action<string> Log;

        public Client Client { get; private set; }

        public Convert Convert { get; private set; }

        public User CurrentUser { get; private set; }

        public TUserStatus CurrentUserStatus { get; private set; }

        public GroupCollection HardwiredGroups
        {
            get
            {
                lock (gate)
                {
                    return new GroupCollection(new List<Group>
                    {
                        new Group(TGroupType.grpAllUsers, contacts.ToList()),
                        new Group(TGroupType.grpOnlineFriends, contacts.Where(u => u.OnlineStatus == TOnlineStatus.olsOnline).ToList())
                    });
                }
            }
        }

        public IList<Call> Calls
        {
            get { lock (gate) { return calls.ToList(); } }
        }

        public IList<ChatMessage> Messages
        {
            get { lock (gate) { return messages.ToList(); } }
        }

        public IList<SmsMessage> SmsMessages
        {
            get { lock (gate) { return sms.ToList(); } }
        }

        public void Attach(int Protocol = 5, bool Wait = true)
        {
            if (!Client.IsRunning)
            {
                throw new COMException("Skype client is not running");
            }
            Raise(() => AttachmentStatus?.Invoke(TAttachmentStatus.apiAttachPendingAuthorization), "attach PENDINGAUTHORIZATION");
            attached = true;
            Raise(() => AttachmentStatus?.Invoke(TAttachmentStatus.apiAttachSuccess), "attach SUCCESS (protocol " + Protocol + ")");
        }

        public void ChangeUserStatus(TUserStatus newVal)
        {
            CheckAttached();
            CurrentUserStatus = newVal;
            OnLog("own status " + Convert.UserStatusToText(newVal));
        }

        public Call PlaceCall(string Target, string Target2 = "", string Target3 = "", string Target4 = "")
        {
            CheckAttached();
            if (CurrentUserStatus == TUserStatus.cusOffline || CurrentUserStatus == TUserStatus.cusLoggedOut)
            {
                throw new COMException("ERROR 9901: cannot call while offline");
            }
            Call call;
            lock (gate)
            {
                call = new Call(this, calls.Count + 1, Contact(Target), true);
                calls.Add(call);
            }
            call.SetStatus(TCallStatus.clsRouting);
            call.SetStatus(TCallStatus.clsRinging);
            return call;
        }

        public ChatMessage SendMessage(string Username, string Text)
        {
            CheckAttached();
            ChatMessage message = new ChatMessage(CurrentUser, Contact(Username), Text);
            lock (gate)
            {
                messages.Add(message);
            }
            SetMessageStatus(message, TChatMessageStatus.cmsSending);
            SetMessageStatus(message, TChatMessageStatus.cmsSent);
            return message;
        }

        public SmsMessage CreateSms(TSmsMessageType MessageType, string TargetNumbers)
        {
            CheckAttached();
            SmsMessage message = new SmsMessage(this, MessageType, TargetNumbers);
            lock (gate)
            {
                sms.Add(message);
            }
            return message;
        }

        // Far side: a contact changes its online status.
        public User ContactOnline(string handle, string fullName, bool online = true)
        {
            User user = Contact(handle);
            if (!string.IsNullOrEmpty(fullName))
            {
                user.FullName = fullName;
            }
            user.OnlineStatus = online ? TOnlineStatus.olsOnline : TOnlineStatus.olsOffline;
            Raise(() => OnlineStatus?.Invoke(user, user.OnlineStatus), user.Handle + " " + Convert.OnlineStatusToText(user.OnlineStatus));
            return user;
        }

        // Far side: a contact calls us.
        public Call IncomingCall(string handle)
        {
            CheckAttached();
            Call call;
            lock (gate)
            {
                call = new Call(this, calls.Count + 1, Contact(handle), false);
                calls.Add(call);
            }
            call.SetStatus(TCallStatus.clsRinging);
            return call;
        }

        // Far side: the called party picks up.
        public void RemoteAnswer(Call call)
        {
            if (!call.Outgoing || call.Status != TCallStatus.clsRinging)
            {
                throw new InvalidOperationException("call " + call.Id + " is not ringing at the far side");
            }
            call.SetStatus(TCallStatus.clsInProgress);
        }

        // Far side: the other party hangs up (an unanswered incoming call is then missed).
        public void RemoteHangUp(Call call)
        {
            if (call.Status == TCallStatus.clsInProgress)
            {
                call.SetStatus(TCallStatus.clsFinished);
            }
            else if (call.Status == TCallStatus.clsRinging || call.Status == TCallStatus.clsRouting)
            {
                call.SetStatus(call.Outgoing ? TCallStatus.clsRefused : TCallStatus.clsMissed);
            }
            else
            {
                throw new InvalidOperationException("call " + call.Id + " has already ended");
            }
        }

        // Far side: a contact writes to us.
        public ChatMessage IncomingChat(string handle, string body)
        {
            CheckAttached();
            ChatMessage message = new ChatMessage(Contact(handle), CurrentUser, body);
            lock (gate)
            {
                messages.Add(message);
            }
            SetMessageStatus(message, TChatMessageStatus.cmsReceived);
            return message;
        }

        internal User Contact(string handle)
        {
            lock (gate)
            {
                User user = contacts.FirstOrDefault(u => string.Equals(u.Handle, handle, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    user = new User(handle, handle);
                    contacts.Add(user);
                }
                return user;
            }
        }

        internal void OnCallStatus(Call call)
        {
            TCallStatus status = call.Status;
            Raise(() => CallStatus?.Invoke(call, status), "call " + call.Id + " " + call.PartnerHandle + " " + Convert.CallStatusToText(status));
        }

        internal void OnSmsTargetStatus(SmsTarget target)
        {
            TSmsTargetStatus status = target.Status;
            Raise(() => SmsTargetStatusChanged?.Invoke(target, status), "sms to " + target.Number + " " + Convert.SmsTargetStatusToText(status));
        }

        internal void OnLog(string line)
        {
            Log?.Invoke(line);
        }

        private void SetMessageStatus(ChatMessage message, TChatMessageStatus status)
        {
            message.Status = status;
            Raise(() => MessageStatus?.Invoke(message, status), "chat " + message.FromHandle + " -> " + message.ToHandle + " " + Convert.ChatMessageStatusToText(status) + ": " + message.Body);
        }

        private void CheckAttached()
        {
            if (!attached)
            {
                throw new COMException("Wait timeout: not attached to Skype");
            }
        }

        private void Raise(Action raise, string line)
        {
            OnLog(line);
            if (context != null)
            {
                context.Post(_ => raise(), null);
            }
            else
            {
                raise();
            }
        }
    }

    public class Client : IClient
    {
        public bool IsRunning { get; private set; }

        public void Start(bool Minimized = false, bool Nosplash = false)
        {
            IsRunning = true;
        }
    }

    public class User : IUser
    {
        internal User(string handle, string fullName)
        {
            Handle = handle;
            FullName = fullName;
            OnlineStatus = TOnlineStatus.olsOffline;
        }

        public string Handle { get; set; }

        public string FullName { get; internal set; }

        public TOnlineStatus OnlineStatus { get; internal set; }
    }

    public class Group
    {
        internal Group(TGroupType type, IList<User> users)
        {
            Type = type;
            Users = new UserCollection(users);
        }

        public TGroupType Type { get; private set; }

        public UserCollection Users { get; private set; }

        public UserCollection OnlineUsers
        {
            get { return new UserCollection(Users.Where(u => u.OnlineStatus == TOnlineStatus.olsOnline).ToList()); }
        }
    }

    public class UserCollection : ReadOnlyCollection<User>
    {
        internal UserCollection(IList<User> users) : base(users)
        {
        }
    }

    public class GroupCollection : ReadOnlyCollection<Group>
    {
        internal GroupCollection(IList<Group> groups) : base(groups)
        {
        }
    }

    public class Call : ICall
    {
        private readonly Skype skype;
        private readonly Dictionary<TCallIoDeviceType, string> input = new Dictionary<TCallIoDeviceType, string>();
        private readonly Dictionary<TCallIoDeviceType, string> output = new Dictionary<TCallIoDeviceType, string>();
        private TCallStatus status = TCallStatus.clsUnplaced;
        private DateTime recordingSince;

        internal Call(Skype skype, int id, User partner, bool outgoing)
        {
            this.skype = skype;
            Id = id;
            Partner = partner;
            Outgoing = outgoing;
            PlayedFiles = new List<string>();
        }

        public int Id { get; private set; }

        public bool Outgoing { get; private set; }

        public User Partner { get; private set; }

        // Files whose sound was sent into the call.
        public List<string> PlayedFiles { get; private set; }

        public string PartnerHandle
        {
            get { return Partner.Handle; }
        }

        public string PartnerDisplayName
        {
            get { return Partner.FullName; }
        }

        public TCallStatus Status
        {
            get { return status; }
            set { SetStatus(value); }
        }

        [System.Runtime.CompilerServices.IndexerName("InputDevice")]
        public string this[TCallIoDeviceType DeviceType]
        {
            get { string v; return input.TryGetValue(DeviceType, out v) ? v : ""; }
            set
            {
                CheckInProgress();
                if (DeviceType == TCallIoDeviceType.callIoDeviceTypeFile && value != "")
                {
                    long length = new FileInfo(value).Length;
                    PlayedFiles.Add(value);
                    skype.OnLog("call " + Id + " plays " + value + " (" + length + " bytes)");
                }
                input[DeviceType] = value;
            }
        }

        public void Answer()
        {
            if (Outgoing || status != TCallStatus.clsRinging)
            {
                throw new COMException("ERROR 22: cannot answer call " + Id + " (" + skype.Convert.CallStatusToText(status) + ")");
            }
            SetStatus(TCallStatus.clsInProgress);
        }

        public void Finish()
        {
            if (status == TCallStatus.clsInProgress)
            {
                SetStatus(TCallStatus.clsFinished);
            }
            else if (status == TCallStatus.clsRinging || status == TCallStatus.clsRouting)
            {
                SetStatus(Outgoing ? TCallStatus.clsCancelled : TCallStatus.clsRefused);
            }
            else
            {
                throw new COMException("ERROR 24: call " + Id + " is not active");
            }
        }

        public string get_OutputDevice(TCallIoDeviceType DeviceType)
        {
            string v;
            return output.TryGetValue(DeviceType, out v) ? v : "";
        }

        public void set_OutputDevice(TCallIoDeviceType DeviceType, string pVal)
        {
            CheckInProgress();
            output[DeviceType] = pVal;
            if (DeviceType == TCallIoDeviceType.callIoDeviceTypeFile && pVal != "")
            {
                recordingSince = DateTime.Now;
                WriteWave(pVal, 0);
                skype.OnLog("call " + Id + " records to " + pVal);
            }
        }

        internal void SetStatus(TCallStatus newStatus)
        {
            status = newStatus;
            if (newStatus == TCallStatus.clsFinished)
            {
                string file = get_OutputDevice(TCallIoDeviceType.callIoDeviceTypeFile);
                if (file != "")
                {
                    WriteWave(file, (int)(DateTime.Now - recordingSince).TotalSeconds * 8000);
                }
            }
            skype.OnCallStatus(this);
        }

        private void CheckInProgress()
        {
            if (status != TCallStatus.clsInProgress)
            {
                throw new COMException("ERROR 25: call " + Id + " is not in progress");
            }
        }

        // The call's sound as 8 kHz 16-bit mono PCM (the far side of this stand-in is silent).
        private static void WriteWave(string path, int samples)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new[] { 'R', 'I', 'F', 'F' });
                w.Write(36 + samples * 2);
                w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(8000);
                w.Write(16000);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(new[] { 'd', 'a', 't', 'a' });
                w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
            }
        }
    }

    public class ChatMessage : IChatMessage
    {
        private readonly User from;
        private readonly User to;

        internal ChatMessage(User from, User to, string body)
        {
            this.from = from;
            this.to = to;
            Body = body;
            Type = TChatMessageType.cmeSaid;
            Timestamp = DateTime.Now;
        }

        public string FromHandle
        {
            get { return from.Handle; }
        }

        public string ToHandle
        {
            get { return to.Handle; }
        }

        public string FromDisplayName
        {
            get { return from.FullName; }
        }

        public TChatMessageType Type { get; private set; }

        public TChatMessageStatus Status { get; internal set; }

        public DateTime Timestamp { get; private set; }

        public string Body { get; set; }
    }

    public class SmsMessage : ISmsMessage
    {
        private readonly Skype skype;

        internal SmsMessage(Skype skype, TSmsMessageType type, string targetNumbers)
        {
            this.skype = skype;
            Type = type;
            Targets = targetNumbers.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => new SmsTarget(n)).ToList();
            Body = "";
        }

        public TSmsMessageType Type { get; private set; }

        public List<SmsTarget> Targets { get; private set; }

        public string Body { get; set; }

        public bool IsSent { get; private set; }

        public void Send()
        {
            if (Type != TSmsMessageType.smsMessageTypeOutgoing || IsSent)
            {
                throw new COMException("ERROR 530: SMS cannot be sent");
            }
            IsSent = true;
            skype.OnLog("sms \"" + Body + "\" to " + string.Join(",", Targets.Select(t => t.Number)));
            foreach (SmsTarget target in Targets)
            {
                bool routable = target.Number.Length > 4 && target.Number.StartsWith("+") && target.Number.Substring(1).All(char.IsDigit);
                target.Status = routable ? TSmsTargetStatus.smsTargetStatusDeliveryPending : TSmsTargetStatus.smsTargetStatusNotRoutable;
                skype.OnSmsTargetStatus(target);
                if (routable)
                {
                    target.Status = TSmsTargetStatus.smsTargetStatusDeliverySuccessful;
                    skype.OnSmsTargetStatus(target);
                }
            }
        }
    }

    public class SmsTarget : ISmsTarget
    {
        internal SmsTarget(string number)
        {
            Number = number;
            Status = TSmsTargetStatus.smsTargetStatusUndefined;
        }

        public string Number { get; private set; }

        public TSmsTargetStatus Status { get; internal set; }
    }

    // Texts of the Skype API for the enum values (e.g. clsInProgress <-> "INPROGRESS"); unknown text gives the Unknown value.
    public class Convert
    {
        public TUserStatus TextToUserStatus(string Text)
        {
            return FromText(Text, TUserStatus.cusUnknown);
        }

        public TChatMessageStatus TextToChatMessageStatus(string Text)
        {
            return FromText(Text, TChatMessageStatus.cmsUnknown);
        }

        public TChatMessageType TextToChatMessageType(string Text)
        {
            return FromText(Text, TChatMessageType.cmeUnknown);
        }

        public string CallStatusToText(TCallStatus Status)
        {
            return ToText(Status);
        }

        public string AttachmentStatusToText(TAttachmentStatus Status)
        {
            return ToText(Status);
        }

        public string SmsTargetStatusToText(TSmsTargetStatus Status)
        {
            return ToText(Status);
        }

        public string UserStatusToText(TUserStatus Status)
        {
            return ToText(Status);
        }

        public string OnlineStatusToText(TOnlineStatus Status)
        {
            return ToText(Status);
        }

        public string ChatMessageStatusToText(TChatMessageStatus Status)
        {
            return ToText(Status);
        }

        private static string ToText<T>(T value) where T : struct
        {
            string name = value.ToString();
            int i = 0;
            while (i < name.Length && char.IsLower(name[i]))
            {
                i++;
            }
            return name.Substring(i).ToUpperInvariant();
        }

        private static T FromText<T>(string text, T unknown) where T : struct
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (ToText(value) == (text ?? "").ToUpperInvariant())
                {
                    return value;
                }
            }
            return unknown;
        }
    }
}
