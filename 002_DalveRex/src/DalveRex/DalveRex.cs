/*
 * Connects a Skype client, driven through SKYPE4COMLib, with an IPS server reached through two
 * SOAP proxies on port 3773. IPS_Connection points both proxies at the entered address, loads
 * starting values from IPS variables and starts a background worker that polls session messages.
 * When a watched variable changes, the worker updates the matching checkbox or text box on the UI
 * thread; the checkbox handlers then act on Skype and write the command variable back to false.
 * Skype events flow the other way: call, message, online and attachment events update shared state
 * fields and monitor boxes, and those changes are written into IPS variables. Variable IDs come
 * from settings or a comma-separated command line and are saved on close. A watchdog ends each
 * session after a quiet period, and the Reconn_delay timer (5000 ms) reconnects.
 */
using DalveRex.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalveRex
{
	public partial class DalveRex : Form
	{
		/// <summary>
		/// Current call. It is set when a call is placed from cbIPS_PlaceCall_CheckedChanged and
		/// when a ringing or routing call arrives in oSkype_CallStatus. The finish, answer, play
		/// and record handlers act on it.
		/// </summary>
		public SKYPE4COMLib.Call oCall;
		
		/// <summary>
		/// Outgoing SMS, created when the target name starts with "+". Its delivery progress comes
		/// back through oSkype_SmsTargetStatusChanged.
		/// </summary>
		public SKYPE4COMLib.ISmsMessage ISmsMessage;
        /// <summary>
        /// SOAP proxy for reading and writing IPS variables by numeric ID. Its Url is replaced in
        /// IPS_Connection before any call.
        /// </summary>
        public IIPSVariableManager.IIPSVariableManagerservice IPSVariablen = new IIPSVariableManager.IIPSVariableManagerservice();
        /// <summary>
        /// SOAP proxy for the IPS message session polled by BackgroundWorker_DoWork. Its Url is set
        /// alongside IPSVariablen.
        /// </summary>
        public IIPSSOAPServer.IIPSSOAPServerservice IPSSoapServer = new IIPSSOAPServer.IIPSSOAPServerservice();
        /// <summary>
        /// True from the in-progress call status until the finished status. It gates FinishCall,
        /// SetPlayFile and SetRecFile, and is mirrored to the CS_Progress variable.
        /// </summary>
        public bool AktiveCall;
        /// <summary>
        /// True from a ringing or routing status until an in-progress, missed, refused or cancelled
        /// status. It is mirrored to the CS_Ringing variable.
        /// </summary>
        public bool Ringing;
        public bool IPS_Connected;
        public bool Skype_Connected;
        /// <summary>
        /// "DisplayName [ Handle ]" of the current call partner, written to the WhoIsCalling
        /// variable while Ringing or AktiveCall is set.
        /// </summary>
        public string PartnerName;
        /// <summary>
        /// Trailing window of the Skype message log that is pushed to IPS through tbIPS_ReceiveMT.
        /// </summary>
        public string ReceiveMessage;
        /// <summary>
        /// Newline-separated list of online contacts as "FullName [ Handle ]". It is built on
        /// attach and edited by oSkype_OnlineStatus.
        /// </summary>
        public string WhoIsOnline;
        /// <summary>
        /// Set just before a chat message is sent so that oSkype_MessageStatus logs the outgoing
        /// echo once and then clears it.
        /// </summary>
        public bool SendMessage;
		public DalveRex()
		{
			// Handlers are attached before InitializeComponent. The designer's property setters
			// wire the control and worker events as each control is assigned.
			FormClosing += DalveRex_FormClosing;
			Load += DalveRex_Load;
			InitializeComponent();
		}

		/// <summary>
		/// Runs on the worker thread for one IPS session. It loops until no qualifying message
		/// arrives within the watchdog time, or until a call throws; it then marks IPS as not
		/// connected so that RunWorkerCompleted can schedule a reconnect.
		/// </summary>
		private void BackgroundWorker_DoWork(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
		{
            // Watchdog reference point. It is reset each time a message with code 10603 arrives,
            // so only silence counts toward the limit.
            DateTime StartTime = DateAndTime.Now;
			try {
				string SID = IPSSoapServer.StartSession(IIPSSOAPServer.TIPSFilterType.ftExcludeFilter);
				// Counts every session start, including reconnects, in the status strip.
				lbRC_Counter.Text = Conversions.ToString(Conversions.ToDouble(lbRC_Counter.Text) + 1);
				while (true) {
					TimeSpan TmSpn = DateAndTime.Now.Subtract(StartTime);
					// Elapsed seconds are rounded. For example, 119.6 s gives 120, which with the
					// default limit of "120" ends the loop.
					int TotalSeconds =checked( (int)Math.Round(Math.Abs(TmSpn.TotalSeconds)));
					lbWatchDogTime.Text = Conversions.ToString(TotalSeconds);
					// tbWatchDogTime is parsed on every pass. Non-numeric text throws, and the
					// catch ends the session.
					if (TotalSeconds >= Conversions.ToDouble(tbWatchDogTime.Text)) {
						break;
					}

					// Fetches whatever messages are queued for this session. An empty array leaves
					// the status text unchanged and the loop simply checks the watchdog again.
					IIPSSOAPServer.TIPSMessage[] IPSServer_Message = IPSSoapServer.GetSessionMessages(SID);
					if (IPSServer_Message.Length > 0) {
						lbIPS_Status.Text = "connected";
						foreach (IIPSSOAPServer.TIPSMessage message in IPSServer_Message) {
							// Only messages with this code reset the watchdog and are dispatched.
							// All others are ignored.
							if (message.Message == 10603) {
								StartTime = DateAndTime.Now;
								ushort messageSender = message.SenderID;
								// Runs the switch on the UI thread and blocks the worker until it
								// finishes. An exception inside, such as a non-numeric ID box, is
								// rethrown here and reaches the catch below.
								Invoke((MethodInvoker)delegate {
								// The sender ID is compared with each configured ID box in order
								// and the first match wins. If two boxes hold the same ID, only
								// the earlier case runs. Setting a checkbox here fires its
								// CheckedChanged handler, which performs the Skype action.
								switch (messageSender) {
									case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDUsername.Text):
                                        tbIPS_Username.Text = IPSVariablen.ReadVariableString(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDPlaceCall.Text):
										cbIPS_PlaceCall.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDFinishCall.Text):
										cbIPS_FinishCall.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDAnswerCall.Text):
										cbIPS_AnswerCall.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDSendMT.Text):
                                        tbIPS_SendMT.Text = IPSVariablen.ReadVariableString(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDSendMessage.Text):
										cbIPS_SendMessage.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDUserOnline.Text):
										cbIPS_UserOnline.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDPlayFile.Text):
                                        tbIPS_PlayFile.Text = IPSVariablen.ReadVariableString(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDSetPlayFile.Text):
										cbIPS_SetPlayFile.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDRecFile.Text):
                                        tbIPS_RecFile.Text = IPSVariablen.ReadVariableString(messageSender);
										break;
                                    case ushort _ when messageSender == Conversions.ToUShort(tbIPS_IDSetRecFile.Text):
										cbIPS_SetRecFile.Checked = IPSVariablen.ReadVariableBoolean(messageSender);
										break;
								}
								});
							}
						}
					}
				}
                // Requires WorkerSupportsCancellation, which the designer enables. DoWork returns
                // right after, and RunWorkerCompleted then starts the reconnect delay.
                BackgroundWorker.CancelAsync();
				lbIPS_Status.Text = "not connected";
				btReconnect.Enabled = true;
			} catch (Exception ex) {
                // Same shutdown as the normal exit, so a failed SOAP call also leads to an
                // automatic reconnect after the delay.
                BackgroundWorker.CancelAsync();
				lbIPS_Status.Text = "not connected";
				btReconnect.Enabled = true;
			}
		}

		/// <summary>
		/// Fires on the UI thread after every session ends, whether by watchdog or by exception.
		/// </summary>
		private void BackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			Reconn_delay.Start();
		}

		/// <summary>
		/// One-shot timer: it is stopped before reconnecting so that it does not fire again while
		/// the new session runs.
		/// </summary>
		private void Reconn_delay_Tick(System.Object sender, System.EventArgs e)
		{
			Reconn_delay.Stop();
			IPS_Connection();
		}

		/// <summary>
		/// Manual reconnect. It cancels a pending delayed reconnect so that only one IPS_Connection
		/// call follows. The button is disabled while a session runs.
		/// </summary>
		private void btReconnect_Click(System.Object sender, System.EventArgs e)
		{
			Reconn_delay.Stop();
			IPS_Connection();
		}

		private void DalveRex_Load(System.Object sender, System.EventArgs e)
		{
			// An empty command line means the IDs and address come from saved settings. Otherwise
			// the arguments replace them.
			if (Operators.CompareString(Interaction.Command(), "", false) == 0) {
				tbIPS_IDUsername.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDUsername);
				tbIPS_IDPlaceCall.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDPlaceCall);
				tbIPS_IDFinishCall.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDFinishCall);
				tbIPS_IDAnswerCall.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDAnswerCall);
				tbIPS_IDSendMT.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDSendMT);
				tbIPS_IDSendMessage.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDSendMessage);
				tbIPS_IDReceiveMT.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDReceiveMT);
				tbIPS_IDWhoIsOnline.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDWhoIsOnline);
				tbIPS_IDUserOnline.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDUserOnline);
				tbIPS_IDCS_Ringing.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDCS_Ringing);
				tbIPS_IDCS_Progress.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDCS_Progress);
				cbMiniStartup.Checked = MySettingsProperty.Settings.MiniStartup;
				tbIPS_IDWhoIsCalling.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDWhoIsCalling);
				tbIPS_IDPlayFile.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDPlayFile);
				tbIPS_IDSetPlayFile.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDSetPlayFile);
				tbIPS_IDRecFile.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDRecFile);
				tbIPS_IDSetRecFile.Text = Conversions.ToString(MySettingsProperty.Settings.IPS_IDSetRecFile);
				// Keeps the designer's default address when no address has been saved.
				if (Operators.CompareString(MySettingsProperty.Settings.IPS_IPAdress, "", false) != 0)
					tbIPS_IPAdress.Text = MySettingsProperty.Settings.IPS_IPAdress;
			} else {
				try {
					// Expects 17 comma-separated fields in this order: address, then Username,
					// UserOnline, PlaceCall, FinishCall, AnswerCall, SendMT, SendMessage,
					// ReceiveMT, WhoIsOnline, CS_Ringing, CS_Progress, WhoIsCalling, PlayFile,
					// SetPlayFile, RecFile and SetRecFile IDs. With fewer fields, the boxes before
					// the missing index are filled and the catch reports the error.
					string[] IPSConfig = Strings.Split(Interaction.Command(), ",");
					tbIPS_IPAdress.Text = IPSConfig[0];
					tbIPS_IDUsername.Text = IPSConfig[1];
					tbIPS_IDUserOnline.Text = IPSConfig[2];
					tbIPS_IDPlaceCall.Text = IPSConfig[3];
					tbIPS_IDFinishCall.Text = IPSConfig[4];
					tbIPS_IDAnswerCall.Text = IPSConfig[5];
					tbIPS_IDSendMT.Text = IPSConfig[6];
					tbIPS_IDSendMessage.Text = IPSConfig[7];
					tbIPS_IDReceiveMT.Text = IPSConfig[8];
					tbIPS_IDWhoIsOnline.Text = IPSConfig[9];
					tbIPS_IDCS_Ringing.Text = IPSConfig[10];
					tbIPS_IDCS_Progress.Text = IPSConfig[11];
					tbIPS_IDWhoIsCalling.Text = IPSConfig[12];
					tbIPS_IDPlayFile.Text = IPSConfig[13];
					tbIPS_IDSetPlayFile.Text = IPSConfig[14];
					tbIPS_IDRecFile.Text = IPSConfig[15];
					tbIPS_IDSetRecFile.Text = IPSConfig[16];
				} catch (Exception ex) {
					MessageBox.Show("Program Arguments are wrong" + ex.ToString());
				}
				// Shown after the argument branch whether or not parsing succeeded.
				MessageBox.Show("IPS Connection installed successfully");
			}
			// Disables the WinForms cross-thread check, so the worker can set label and button
			// properties directly without Invoke.
			CheckForIllegalCrossThreadCalls = false;
			// The first connection attempt happens during Load. Stopping the timer afterwards
			// clears any reconnect delay that is pending at that point.
			IPS_Connection();
			Reconn_delay.Stop();
			try {
				// Assigning the property subscribes the five Skype event handlers through the
				// designer setter.
				oSkype = new SKYPE4COMLib.Skype();
				if (oSkype.Client.IsRunning == false) oSkype.Client.Start(true, false);
				// The second argument false makes Attach return without waiting. The outcome
				// arrives through pSkype_AttachmentStatus, which re-attaches with the same
				// arguments.
				oSkype.Attach((byte)8, false);
			} catch (Exception ex) {
				Interaction.MsgBox("Attach Failed" + ex.ToString(), MsgBoxStyle.Information, null);
			}
			if (cbMiniStartup.Checked)
				this.WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Mirrors the IPS UserOnline variable onto the Skype user status. This is a state rather
		/// than a command, so the variable is not reset afterwards.
		/// </summary>
		private void cbIPS_UserOnline_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_UserOnline.Checked) {
					oSkype.ChangeUserStatus(oSkype.Convert.TextToUserStatus("ONLINE"));
				} else {
					oSkype.ChangeUserStatus(oSkype.Convert.TextToUserStatus("OFFLINE"));
				}
			} catch (Exception ex) {
				tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to change User Status " + ex.ToString() + "\r\n";
			}
		}

		/// <summary>
		/// Command handler. It acts only on the transition to checked, so the later uncheck caused
		/// by the reset does nothing.
		/// </summary>
		private void cbIPS_PlaceCall_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_PlaceCall.Checked == true) {
					if (Operators.CompareString(tbIPS_Username.Text, "", false) != 0) {
						// Places the call only after switching an offline user online.
						if (oSkype.CurrentUserStatus == oSkype.Convert.TextToUserStatus("OFFLINE"))
							oSkype.ChangeUserStatus(oSkype.Convert.TextToUserStatus("ONLINE"));
						oCall = oSkype.PlaceCall(tbIPS_Username.Text, "", "", "");
					} else {
						MessageBox.Show("No valid Username");
					}
                    // Resets the IPS command variable whether or not a call was placed. The next
                    // poll then unchecks the box, ready for the next trigger.
                    IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDPlaceCall.Text), false);
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Place a Call " + ex.ToString() + "\r\n";
			}
		}

		private void cbIPS_FinishCall_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_FinishCall.Checked) {
					// oCall is finished only while a call is ringing or active. The command
					// variable is reset in either case.
					if (AktiveCall | Ringing)
						oCall.Finish();
                    IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDFinishCall.Text), false);
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Finish the Call " + ex.ToString() + "\r\n";
			}
		}

		private void cbIPS_AnswerCall_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_AnswerCall.Checked) {
					// Only a ringing call can be answered. Otherwise the command is simply
					// acknowledged by the reset.
					if (Ringing)
						oCall.Answer();
                    IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDAnswerCall.Text), false);
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Answer the Call " + ex.ToString() + "\r\n";
			}
		}

		private void cbIPS_SendMessage_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_SendMessage.Checked) {
					if (Operators.CompareString(tbIPS_Username.Text, "", false) != 0) {
			
						// A leading "+" treats the target as a phone number and sends an SMS. Any
						// other name gets a chat message.
						if (tbIPS_Username.Text.StartsWith("+") ) {
				
							ISmsMessage = oSkype.CreateSms(SKYPE4COMLib.TSmsMessageType.smsMessageTypeOutgoing, tbIPS_Username.Text);
							ISmsMessage.Body = tbIPS_SendMT.Text;
							ISmsMessage.Send();
						} else {
				
							// Set before sending so that the SENDING/SEND events of this message
							// are logged once in oSkype_MessageStatus. That handler and
							// oSkype_SmsTargetStatusChanged reset the IPS SendMessage variable,
							// not this method.
							SendMessage = true;
							oSkype.SendMessage(tbIPS_Username.Text, tbIPS_SendMT.Text);
						}
					} else {
						MessageBox.Show("No valid Username");
					}
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Send Message " + ex.ToString() + "\r\n";
			}
		}

		private void cbIPS_SetPlayFile_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_SetPlayFile.Checked) {
					if (AktiveCall) {
                        // Routes the call's file device to the path from tbIPS_PlayFile through
                        // the call's indexed device property.
                        oCall[SKYPE4COMLib.TCallIoDeviceType.callIoDeviceTypeFile] = tbIPS_PlayFile.Text;
                    } else {
						MessageBox.Show("No aktive call");
					}
                    // Resets the command variable whether or not a call was active.
                    IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSetPlayFile.Text), false);
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Play the file" + ex.ToString() + "\r\n";
			}
		}

		private void cbIPS_SetRecFile_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (cbIPS_SetRecFile.Checked) {
					if (AktiveCall) {
                        // Directs the call's output to the file in tbIPS_RecFile. The command
                        // variable is left true while recording, and oSkype_CallStatus resets it
                        // when the call finishes.
                        oCall.set_OutputDevice(SKYPE4COMLib.TCallIoDeviceType.callIoDeviceTypeFile, tbIPS_RecFile.Text);
                    } else {
						MessageBox.Show("No aktive call");
                        // With no active call, the command is reset at once.
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSetRecFile.Text), false);
					}
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Record the file" + ex.ToString() + "\r\n";
			}
		}

		private void tbIPS_ReceiveMT_TextChanged(System.Object sender, System.EventArgs e)
		{
			try {
				// ToBoolean on the ID text treats "0" as false, so an ID of 0 means no IPS
				// variable is configured and nothing is written.
				if (Conversions.ToBoolean(tbIPS_IDReceiveMT.Text))
                    IPSVariablen.WriteVariableString(Conversions.ToUShort(tbIPS_IDReceiveMT.Text), tbIPS_ReceiveMT.Text);
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Send the Message Block to IPS " + ex.ToString() + "\r\n";
			}
		}

		private void tbIPS_WhoIsOnline_TextChanged(object sender, EventArgs e)
		{
			try {
				// Same "0 means not configured" gate as the ReceiveMT handler.
				if (Conversions.ToBoolean(tbIPS_IDWhoIsOnline.Text))
                    IPSVariablen.WriteVariableString(Conversions.ToUShort(tbIPS_IDWhoIsOnline.Text), tbIPS_WhoIsOnline.Text);
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Send WhoIsOnline to IPS " + ex.ToString() + "\r\n";
			}
		}

		private void DalveRex_Open_Click(object sender, EventArgs e)
		{
			// Restores the window from the tray icon's menu. The form is hidden from the taskbar,
			// so this is the only route back when it is minimized.
			this.WindowState = FormWindowState.Normal;
		}

		private void DalveRex_Close_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void DalveRex_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
            // Requests cancellation of the polling session before the settings are saved.
            BackgroundWorker.CancelAsync();
			lbIPS_Status.Text = "not connected";
			
			// Each ID is stored only when its box is non-empty. Conversions.ToInteger throws on
			// non-numeric text.
			if (Operators.CompareString(tbIPS_IDUsername.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDUsername = Conversions.ToInteger(tbIPS_IDUsername.Text);
			if (Operators.CompareString(tbIPS_IDPlaceCall.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDPlaceCall = Conversions.ToInteger(tbIPS_IDPlaceCall.Text);
			if (Operators.CompareString(tbIPS_IDFinishCall.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDFinishCall = Conversions.ToInteger(tbIPS_IDFinishCall.Text);
			if (Operators.CompareString(tbIPS_IDAnswerCall.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDAnswerCall = Conversions.ToInteger(tbIPS_IDAnswerCall.Text);
			if (Operators.CompareString(tbIPS_IDSendMT.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDSendMT = Conversions.ToInteger(tbIPS_IDSendMT.Text);
			if (Operators.CompareString(tbIPS_IDSendMessage.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDSendMessage = Conversions.ToInteger(tbIPS_IDSendMessage.Text);
			if (Operators.CompareString(tbIPS_IDReceiveMT.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDReceiveMT = Conversions.ToInteger(tbIPS_IDReceiveMT.Text);
			if (Operators.CompareString(tbIPS_IDWhoIsOnline.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDWhoIsOnline = Conversions.ToInteger(tbIPS_IDWhoIsOnline.Text);
			if (Operators.CompareString(tbIPS_IDUserOnline.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDUserOnline = Conversions.ToInteger(tbIPS_IDUserOnline.Text);
			if (Operators.CompareString(tbIPS_IDCS_Ringing.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDCS_Ringing = Conversions.ToInteger(tbIPS_IDCS_Ringing.Text);
			if (Operators.CompareString(tbIPS_IDCS_Progress.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDCS_Progress = Conversions.ToInteger(tbIPS_IDCS_Progress.Text);
			if (Operators.CompareString(tbIPS_IDWhoIsCalling.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDWhoIsCalling = Conversions.ToInteger(tbIPS_IDWhoIsCalling.Text);
			if (Operators.CompareString(tbIPS_IDPlayFile.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDPlayFile = Conversions.ToInteger(tbIPS_IDPlayFile.Text);
			if (Operators.CompareString(tbIPS_IDSetPlayFile.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDSetPlayFile = Conversions.ToInteger(tbIPS_IDSetPlayFile.Text);
			if (Operators.CompareString(tbIPS_IDRecFile.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDRecFile = Conversions.ToInteger(tbIPS_IDRecFile.Text);
			if (Operators.CompareString(tbIPS_IDSetRecFile.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IDSetRecFile = Conversions.ToInteger(tbIPS_IDSetRecFile.Text);
			MySettingsProperty.Settings.MiniStartup = cbMiniStartup.Checked;
			if (Operators.CompareString(tbIPS_IPAdress.Text, "", false) != 0)
				MySettingsProperty.Settings.IPS_IPAdress = tbIPS_IPAdress.Text;
		}

		
        /// <summary>
        /// Translates Skype call status changes into the AktiveCall and Ringing flags, then
        /// publishes WhoIsCalling, CS_Ringing and CS_Progress to IPS on every event. Statuses not
        /// listed below leave the flags as they are but still republish them.
        /// </summary>
        private void oSkype_CallStatus(SKYPE4COMLib.ICall pCall, SKYPE4COMLib.TCallStatus Status)
        {
			try {
               if (Status == SKYPE4COMLib.TCallStatus.clsInProgress) {
					try {
                        tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " " + pCall.PartnerHandle + " " + oSkype.Convert.CallStatusToText(pCall.Status) + "\r\n";
                        PartnerName = pCall.PartnerDisplayName + " [ " + pCall.PartnerHandle + " ] ";
						// An answered or connected call stops counting as ringing.
						AktiveCall = true;
						Ringing = false;
					} catch (Exception ex) {
                        tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Call Failed" + ex.ToString() + "\r\n";
					}
				}
                if (Status == SKYPE4COMLib.TCallStatus.clsFinished) {
                    tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " " + pCall.PartnerHandle + " " + oSkype.Convert.CallStatusToText(pCall.Status) + "\r\n";
					AktiveCall = false;
                    // Ends a recording command started in cbIPS_SetRecFile_CheckedChanged by
                    // resetting its IPS variable.
                    if (cbIPS_SetRecFile.Checked)
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSetRecFile.Text), false);
				}
                if (Status == SKYPE4COMLib.TCallStatus.clsRinging | Status == SKYPE4COMLib.TCallStatus.clsRouting) {
                    tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " " + pCall.PartnerHandle + " " + oSkype.Convert.CallStatusToText(pCall.Status) + "\r\n";
					// Ringing and routing are the points where an incoming or outgoing call object
					// is captured for the answer and finish handlers.
					oCall = (SKYPE4COMLib.Call)pCall;
                    PartnerName = pCall.PartnerDisplayName + " [ " + pCall.PartnerHandle + " ] ";
					Ringing = true;
				}
                if (Status == SKYPE4COMLib.TCallStatus.clsMissed | Status == SKYPE4COMLib.TCallStatus.clsRefused | Status == SKYPE4COMLib.TCallStatus.clsCancelled) {
					Ringing = false;
				}
				
				// WhoIsCalling holds the partner while a call rings or runs, and an empty string
				// otherwise.
				if ((Ringing | AktiveCall)) {
                    IPSVariablen.WriteVariableString(Conversions.ToUShort(tbIPS_IDWhoIsCalling.Text), PartnerName);
				} else {
                    IPSVariablen.WriteVariableString(Conversions.ToUShort(tbIPS_IDWhoIsCalling.Text), "");
				}

				// Setting these checkboxes only updates the display, because no CheckedChanged
				// handlers are wired to them.
				cbIPS_CS_Ringing.Checked = Ringing;
                IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDCS_Ringing.Text), Ringing);
				
				cbIPS_CS_Progress.Checked = AktiveCall;
                IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDCS_Progress.Text), AktiveCall);
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Query Call Status" + ex.ToString() + "\r\n";
			}
		}

		/// <summary>
		/// Logs every attachment change, re-attaches when Skype reports it is available, and on
		/// success publishes the online contact list and applies the IPS online setting.
		/// </summary>
		private void pSkype_AttachmentStatus(SKYPE4COMLib.TAttachmentStatus Status)
		{
			try {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " " + oSkype.Convert.AttachmentStatusToText(Status) + "\r\n";
			
                if (Status == SKYPE4COMLib.TAttachmentStatus.apiAttachAvailable) {
					try {
                        oSkype.Attach((byte)8, false);
                    } catch (Exception ex) {
                        tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " We Re-attached" + ex.ToString() + "\r\n";
					}
				}

                if (Status == SKYPE4COMLib.TAttachmentStatus.apiAttachSuccess) {
					Skype_Connected = true;
					lbSkype_Status.Text = "connected";
					// Only the all-users hardwired group is read. Its online users are appended to
					// the shared WhoIsOnline string.
					foreach (SKYPE4COMLib.Group oGroup in oSkype.HardwiredGroups) {
						if (oGroup.Type == SKYPE4COMLib.TGroupType.grpAllUsers) {
							foreach (SKYPE4COMLib.User oUser in oGroup.OnlineUsers) {
								WhoIsOnline = WhoIsOnline + oUser.FullName + " [ " + oUser.Handle + " ]\r\n";
							}
						}
					}
					// Setting this text fires tbIPS_WhoIsOnline_TextChanged, which writes the list
					// to IPS.
					tbIPS_WhoIsOnline.Text = WhoIsOnline;
					if (cbIPS_UserOnline.Checked) {
						oSkype.ChangeUserStatus(oSkype.Convert.TextToUserStatus("ONLINE"));
					} else {
						oSkype.ChangeUserStatus(oSkype.Convert.TextToUserStatus("OFFLINE"));
					}
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable To Query Attachment Status" + ex.ToString() + "\r\n";
			}
		}

		
        
		/// <summary>
		/// Logs spoken chat messages that have been received, and own messages flagged by
		/// SendMessage. It then pushes the newest part of the log to IPS and resets the SendMessage
		/// command variable.
		/// </summary>
		private void oSkype_MessageStatus(SKYPE4COMLib.IChatMessage aMsg, SKYPE4COMLib.TChatMessageStatus aStatus)
        {
			try {
				if ((aStatus == oSkype.Convert.TextToChatMessageStatus("RECEIVED") | aStatus == oSkype.Convert.TextToChatMessageStatus("SENDING") | aStatus == oSkype.Convert.TextToChatMessageStatus("SEND")) & aMsg.Type == oSkype.Convert.TextToChatMessageType("SAID")) {
					if (aStatus == oSkype.Convert.TextToChatMessageStatus("RECEIVED")) {
                        tbSkype_ReceiveMT.Text = tbSkype_ReceiveMT.Text + Conversions.ToString(DateAndTime.Now) + " --- " + aMsg.FromDisplayName + " --- " + aMsg.Body + "\r\n";
					}
					// SENDING and SEND both fire for one outgoing message. Clearing SendMessage
					// after the first logs it only once.
					if (((aStatus == oSkype.Convert.TextToChatMessageStatus("SENDING") | aStatus == oSkype.Convert.TextToChatMessageStatus("SEND")) & SendMessage)) {
                        tbSkype_ReceiveMT.Text = tbSkype_ReceiveMT.Text + Conversions.ToString(DateAndTime.Now) + " --- " + aMsg.FromDisplayName + " --- " + aMsg.Body + "\r\n";
						SendMessage = false;
					}
					// The log is split on line breaks. Because every entry ends with "\r\n", the
					// last element is empty.
					string[] ReceiveMTSplit = Strings.Split(tbSkype_ReceiveMT.Text, "\r\n", -1);
					int l = ReceiveMTSplit.Length;
					// With more than 10 elements, elements l-10 to l-1 are kept. For example, with
					// l = 15, index 5 is taken first, then k counts from 9 down to 1, adding
					// indices 6 to 14.
					if (l > 10) {
						ReceiveMessage = ReceiveMTSplit[checked(l - 10)] + "\r\n";
						int k =checked( 9);
						while (true) {
							ReceiveMessage = ReceiveMessage + ReceiveMTSplit[checked(l - k)] + "\r\n";
							k = checked(k + (-1));
							if (k < 1)
								break;
						}
					} else {
                        ReceiveMessage = tbSkype_ReceiveMT.Text;
					}
                        // Setting this text fires tbIPS_ReceiveMT_TextChanged, which writes the
                        // window to the ReceiveMT variable.
                        tbIPS_ReceiveMT.Text = ReceiveMessage;
                    IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSendMessage.Text), false);
				}
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Query Message Status" + ex.ToString() + "\r\n";
			}
		}

        /// <summary>
        /// Keeps WhoIsOnline in step with contacts' presence: online users other than the current
        /// user are appended, and any other status removes the user's entry.
        /// </summary>
        private void oSkype_OnlineStatus(SKYPE4COMLib.IUser pUser, SKYPE4COMLib.TOnlineStatus aStatus)
        {
            SKYPE4COMLib.User CurrentUser;
			
            try {
				string[] UserSpClit;
                if (aStatus == SKYPE4COMLib.TOnlineStatus.olsOnline) {
                    CurrentUser = oSkype.CurrentUser;
					// The current user is recognized by full name, so their own status changes are
					// not listed.
					if (Operators.CompareString(pUser.FullName, CurrentUser.FullName, false) != 0) {
						WhoIsOnline = WhoIsOnline + pUser.FullName + " [ " + pUser.Handle + " ]\r\n";
					}
				}
                if (aStatus != SKYPE4COMLib.TOnlineStatus.olsOnline) {
					// Rebuilds the list without the entry for this user and without empty lines.
					// For example, "A [ a ]\r\nB [ b ]\r\n" with B going offline becomes "A [ a
					// ]\r\n".
					UserSpClit = Strings.Split(WhoIsOnline, "\r\n", -1);
					WhoIsOnline = "";
					foreach (string Username in UserSpClit) {
						string CurrentUsername = pUser.FullName + " [ " + pUser.Handle + " ]";
						if (Operators.CompareString(Username, CurrentUsername, false) != 0 & Operators.CompareString(Username, "", false) != 0)
							WhoIsOnline = WhoIsOnline + Username + "\r\n";
					}
				}
				// Writing the box republishes the list to IPS through its TextChanged handler.
				tbIPS_WhoIsOnline.Text = WhoIsOnline;
			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Query Online Status" + ex.ToString() + "\r\n";
			}
		}

        private void oSkype_SmsTargetStatusChanged(SKYPE4COMLib.ISmsTarget pTarget, SKYPE4COMLib.TSmsTargetStatus Status)
        {
			try {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " " + oSkype.Convert.SmsTargetStatusToText(Status) + "\r\n";
                // Any SMS target status change acknowledges the SendMessage command, because the
                // SMS path does not pass through oSkype_MessageStatus.
                IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSendMessage.Text), false);

			} catch (Exception ex) {
                tbSkype_Status.Text = tbSkype_Status.Text + Conversions.ToString(DateAndTime.Now) + " Unable to Query SMS Status" + ex.ToString() + "\r\n";
			}
		}
		
		/// <summary>
		/// Points both proxies at the entered address, then loads starting values from IPS. It
		/// resets the command variables to false so that stale commands do not fire, and starts the
		/// polling worker. An empty address leaves everything as it is.
		/// </summary>
		private void IPS_Connection()
		{
			if (Operators.CompareString(tbIPS_IPAdress.Text, "", false) != 0) {
				IPSVariablen.Url = "http://" + tbIPS_IPAdress.Text + ":3773/soap/IIPSVariableManager";
				IPSSoapServer.Url = "http://" + tbIPS_IPAdress.Text + ":3773/soap/IIPSSOAPServer";
				try {
					// Each ID box is gated by ToBoolean, so "0" skips that variable. Non-numeric
					// text throws and abandons the whole connection attempt.
					if (Conversions.ToBoolean(tbIPS_IDUsername.Text))
						tbIPS_Username.Text = IPSVariablen.ReadVariableString(Conversions.ToUShort(tbIPS_IDUsername.Text));
					if (Conversions.ToBoolean(tbIPS_IDPlaceCall.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDPlaceCall.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDFinishCall.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDFinishCall.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDAnswerCall.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDAnswerCall.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDCS_Ringing.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDCS_Ringing.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDCS_Progress.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDCS_Progress.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDPlayFile.Text))
                        tbIPS_PlayFile.Text = IPSVariablen.ReadVariableString(Conversions.ToUShort(tbIPS_IDPlayFile.Text));
					if (Conversions.ToBoolean(tbIPS_IDSetPlayFile.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSetPlayFile.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDRecFile.Text))
                        tbIPS_RecFile.Text = IPSVariablen.ReadVariableString(Conversions.ToUShort(tbIPS_IDRecFile.Text));
					if (Conversions.ToBoolean(tbIPS_IDSetRecFile.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSetRecFile.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDSendMT.Text))
                        tbIPS_SendMT.Text = IPSVariablen.ReadVariableString(Conversions.ToUShort(tbIPS_IDSendMT.Text));
					if (Conversions.ToBoolean(tbIPS_IDSendMessage.Text))
                        IPSVariablen.WriteVariableBoolean(Conversions.ToUShort(tbIPS_IDSendMessage.Text), false);
					if (Conversions.ToBoolean(tbIPS_IDUserOnline.Text))
                        cbIPS_UserOnline.Checked = IPSVariablen.ReadVariableBoolean(Conversions.ToUShort(tbIPS_IDUserOnline.Text));
                    // Throws InvalidOperationException if a session is still running. The catch
                    // then shows not connected and re-enables the button.
                    BackgroundWorker.RunWorkerAsync();
					btReconnect.Enabled = false;
				} catch (Exception ex) {
                    // A failure before or at the worker start leaves the button enabled. No
                    // RunWorkerCompleted follows, so reconnecting is left to the button.
                    BackgroundWorker.CancelAsync();
					lbIPS_Status.Text = "not connected";
					btReconnect.Enabled = true;
				}
			}
		}
	}
}
