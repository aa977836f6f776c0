namespace DalveRex
{
	
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class DalveRex : System.Windows.Forms.Form
	{
		
		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if ((disposing && (components != null))) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		[System.Runtime.CompilerServices.AccessedThroughProperty("ConfigTab")]
		private System.Windows.Forms.TabControl _ConfigTab;
		[System.Runtime.CompilerServices.AccessedThroughProperty("ConfigPage")]
		private System.Windows.Forms.TabPage _ConfigPage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("IPSPage")]
		private System.Windows.Forms.TabPage _IPSPage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("SkypePage")]
		private System.Windows.Forms.TabPage _SkypePage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox1")]
		private System.Windows.Forms.GroupBox _GroupBox1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IPAdress")]
		private System.Windows.Forms.TextBox _tbIPS_IPAdress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IPAdress")]
		private System.Windows.Forms.Label _lbIPS_IPAdress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_Port")]
		private System.Windows.Forms.Label _lbIPS_Port;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label2")]
		private System.Windows.Forms.Label _Label2;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDUsername")]
		private System.Windows.Forms.TextBox _tbIPS_IDUsername;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDUsername")]
		private System.Windows.Forms.Label _lbIPS_IDUsername;
		[System.Runtime.CompilerServices.AccessedThroughProperty("ShapeContainer1")]
		private Microsoft.VisualBasic.PowerPacks.ShapeContainer _ShapeContainer1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("LineShape1")]
		private Microsoft.VisualBasic.PowerPacks.LineShape _LineShape1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDReceiveMT")]
		private System.Windows.Forms.TextBox _tbIPS_IDReceiveMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDReceiveMT")]
		private System.Windows.Forms.Label _lbIPS_IDReceiveMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDSendMessage")]
		private System.Windows.Forms.TextBox _tbIPS_IDSendMessage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDSendMessage")]
		private System.Windows.Forms.Label _lbIPS_IDSendMessage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDSendMT")]
		private System.Windows.Forms.TextBox _tbIPS_IDSendMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDSendMT")]
		private System.Windows.Forms.Label _lbIPS_IDSendMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDPlaceCall")]
		private System.Windows.Forms.TextBox _tbIPS_IDPlaceCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDPlaceCall")]
		private System.Windows.Forms.Label _lbIPS_IDPlaceCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox2")]
		private System.Windows.Forms.GroupBox _GroupBox2;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_ReceiveMT")]
		private System.Windows.Forms.TextBox _tbIPS_ReceiveMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox3")]
		private System.Windows.Forms.GroupBox _GroupBox3;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbSkype_Status")]
		private System.Windows.Forms.TextBox _tbSkype_Status;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox4")]
		private System.Windows.Forms.GroupBox _GroupBox4;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbSkype_ReceiveMT")]
		private System.Windows.Forms.TextBox _tbSkype_ReceiveMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDAnswerCall")]
		private System.Windows.Forms.TextBox _tbIPS_IDAnswerCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDAnswerCall")]
		private System.Windows.Forms.Label _lbIPS_IDAnswerCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDFinishCall")]
		private System.Windows.Forms.TextBox _tbIPS_IDFinishCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDFinishCall")]
		private System.Windows.Forms.Label _lbIPS_IDFinishCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDWhoIsOnline")]
		private System.Windows.Forms.TextBox _tbIPS_IDWhoIsOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDWhoIsOnline")]
		private System.Windows.Forms.Label _lbIPS_IDWhoIsOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDUserOnline")]
		private System.Windows.Forms.TextBox _tbIPS_IDUserOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDUserOnline")]
		private System.Windows.Forms.Label _lbIPS_IDUserOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("DalveRex_NotifyIcon")]
		private System.Windows.Forms.NotifyIcon _DalveRex_NotifyIcon;
		[System.Runtime.CompilerServices.AccessedThroughProperty("DalveRex_ContextMenuStrip")]
		private System.Windows.Forms.ContextMenuStrip _DalveRex_ContextMenuStrip;
		[System.Runtime.CompilerServices.AccessedThroughProperty("DalveRex_Open")]
		private System.Windows.Forms.ToolStripMenuItem _DalveRex_Open;
		[System.Runtime.CompilerServices.AccessedThroughProperty("DalveRex_Close")]
		private System.Windows.Forms.ToolStripMenuItem _DalveRex_Close;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox5")]
		private System.Windows.Forms.GroupBox _GroupBox5;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbMiniStartup")]
		private System.Windows.Forms.CheckBox _cbMiniStartup;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox9")]
		private System.Windows.Forms.GroupBox _GroupBox9;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_WhoIsOnline")]
		private System.Windows.Forms.TextBox _tbIPS_WhoIsOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox8")]
		private System.Windows.Forms.GroupBox _GroupBox8;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_SendMessage")]
		private System.Windows.Forms.CheckBox _cbIPS_SendMessage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_SendMessage")]
		private System.Windows.Forms.Label _lbIPS_SendMessage;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_SendMT")]
		private System.Windows.Forms.TextBox _tbIPS_SendMT;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox7")]
		private System.Windows.Forms.GroupBox _GroupBox7;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_AnswerCall")]
		private System.Windows.Forms.CheckBox _cbIPS_AnswerCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_AnswerCall")]
		private System.Windows.Forms.Label _lbIPS_AnswerCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_FinishCall")]
		private System.Windows.Forms.CheckBox _cbIPS_FinishCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_FinishCall")]
		private System.Windows.Forms.Label _lbIPS_FinishCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_PlaceCall")]
		private System.Windows.Forms.CheckBox _cbIPS_PlaceCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_PlaceCall")]
		private System.Windows.Forms.Label _lbIPS_PlaceCall;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox6")]
		private System.Windows.Forms.GroupBox _GroupBox6;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_UserOnline")]
		private System.Windows.Forms.CheckBox _cbIPS_UserOnline;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label1")]
		private System.Windows.Forms.Label _Label1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_Username")]
		private System.Windows.Forms.TextBox _tbIPS_Username;
		[System.Runtime.CompilerServices.AccessedThroughProperty("StatusStrip")]
		private System.Windows.Forms.StatusStrip _StatusStrip;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS")]
		private System.Windows.Forms.ToolStripStatusLabel _lbIPS;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_Status")]
		private System.Windows.Forms.ToolStripStatusLabel _lbIPS_Status;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbSkype")]
		private System.Windows.Forms.ToolStripStatusLabel _lbSkype;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbSkype_Status")]
		private System.Windows.Forms.ToolStripStatusLabel _lbSkype_Status;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDCS_Progress")]
		private System.Windows.Forms.TextBox _tbIPS_IDCS_Progress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDCS_Progress")]
		private System.Windows.Forms.Label _lbIPS_IDCS_Progress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDCS_Ringing")]
		private System.Windows.Forms.TextBox _tbIPS_IDCS_Ringing;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDRinging")]
		private System.Windows.Forms.Label _lbIPS_IDRinging;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_CS_Progress")]
		private System.Windows.Forms.CheckBox _cbIPS_CS_Progress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_CS_Progress")]
		private System.Windows.Forms.Label _lbIPS_CS_Progress;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_CS_Ringing")]
		private System.Windows.Forms.CheckBox _cbIPS_CS_Ringing;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_Ringing")]
		private System.Windows.Forms.Label _lbIPS_Ringing;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDWhoIsCalling")]
		private System.Windows.Forms.TextBox _tbIPS_IDWhoIsCalling;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDWhoIsCalling")]
		private System.Windows.Forms.Label _lbIPS_IDWhoIsCalling;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox10")]
		private System.Windows.Forms.GroupBox _GroupBox10;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_WhoIsCalling")]
		private System.Windows.Forms.TextBox _tbIPS_WhoIsCalling;
		[System.Runtime.CompilerServices.AccessedThroughProperty("BackgroundWorker")]
		private System.ComponentModel.BackgroundWorker _BackgroundWorker;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDSetRecFile")]
		private System.Windows.Forms.TextBox _tbIPS_IDSetRecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDSetRecFile")]
		private System.Windows.Forms.Label _lbIPS_IDSetRecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDRecFile")]
		private System.Windows.Forms.TextBox _tbIPS_IDRecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDRecFile")]
		private System.Windows.Forms.Label _lbIPS_IDRecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDSetPlayFile")]
		private System.Windows.Forms.TextBox _tbIPS_IDSetPlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDSetPlayFile")]
		private System.Windows.Forms.Label _lbIPS_IDSetPlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_IDPlayFile")]
		private System.Windows.Forms.TextBox _tbIPS_IDPlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_IDPlayFile")]
		private System.Windows.Forms.Label _lbIPS_IDPlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox12")]
		private System.Windows.Forms.GroupBox _GroupBox12;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_SetRecFile")]
		private System.Windows.Forms.CheckBox _cbIPS_SetRecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label4")]
		private System.Windows.Forms.Label _Label4;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_RecFile")]
		private System.Windows.Forms.TextBox _tbIPS_RecFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox11")]
		private System.Windows.Forms.GroupBox _GroupBox11;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cbIPS_SetPlayFile")]
		private System.Windows.Forms.CheckBox _cbIPS_SetPlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label3")]
		private System.Windows.Forms.Label _Label3;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbIPS_PlayFile")]
		private System.Windows.Forms.TextBox _tbIPS_PlayFile;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btReconnect")]
		private System.Windows.Forms.Button _btReconnect;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label7")]
		private System.Windows.Forms.Label _Label7;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label5")]
		private System.Windows.Forms.Label _Label5;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label6")]
		private System.Windows.Forms.Label _Label6;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbWatchDogTime")]
		private System.Windows.Forms.Label _lbWatchDogTime;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbWatchDogTime")]
		private System.Windows.Forms.TextBox _tbWatchDogTime;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Reconn_delay")]
		private System.Windows.Forms.Timer _Reconn_delay;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbIPS_RC")]
		private System.Windows.Forms.ToolStripStatusLabel _lbIPS_RC;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lbRC_Counter")]
		private System.Windows.Forms.ToolStripStatusLabel _lbRC_Counter;
		[System.Runtime.CompilerServices.AccessedThroughProperty("oSkype")]
		private SKYPE4COMLib.Skype _oSkype;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DalveRex));
            this.ConfigTab = new System.Windows.Forms.TabControl();
            this.ConfigPage = new System.Windows.Forms.TabPage();
            this.GroupBox5 = new System.Windows.Forms.GroupBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label6 = new System.Windows.Forms.Label();
            this.lbWatchDogTime = new System.Windows.Forms.Label();
            this.tbWatchDogTime = new System.Windows.Forms.TextBox();
            this.cbMiniStartup = new System.Windows.Forms.CheckBox();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.btReconnect = new System.Windows.Forms.Button();
            this.tbIPS_IDSetRecFile = new System.Windows.Forms.TextBox();
            this.lbIPS_IDSetRecFile = new System.Windows.Forms.Label();
            this.tbIPS_IDRecFile = new System.Windows.Forms.TextBox();
            this.lbIPS_IDRecFile = new System.Windows.Forms.Label();
            this.tbIPS_IDSetPlayFile = new System.Windows.Forms.TextBox();
            this.lbIPS_IDSetPlayFile = new System.Windows.Forms.Label();
            this.tbIPS_IDPlayFile = new System.Windows.Forms.TextBox();
            this.lbIPS_IDPlayFile = new System.Windows.Forms.Label();
            this.tbIPS_IDWhoIsCalling = new System.Windows.Forms.TextBox();
            this.lbIPS_IDWhoIsCalling = new System.Windows.Forms.Label();
            this.tbIPS_IDCS_Progress = new System.Windows.Forms.TextBox();
            this.lbIPS_IDCS_Progress = new System.Windows.Forms.Label();
            this.tbIPS_IDCS_Ringing = new System.Windows.Forms.TextBox();
            this.lbIPS_IDRinging = new System.Windows.Forms.Label();
            this.tbIPS_IDUserOnline = new System.Windows.Forms.TextBox();
            this.lbIPS_IDUserOnline = new System.Windows.Forms.Label();
            this.tbIPS_IDWhoIsOnline = new System.Windows.Forms.TextBox();
            this.lbIPS_IDWhoIsOnline = new System.Windows.Forms.Label();
            this.tbIPS_IDAnswerCall = new System.Windows.Forms.TextBox();
            this.lbIPS_IDAnswerCall = new System.Windows.Forms.Label();
            this.tbIPS_IDFinishCall = new System.Windows.Forms.TextBox();
            this.lbIPS_IDFinishCall = new System.Windows.Forms.Label();
            this.tbIPS_IDReceiveMT = new System.Windows.Forms.TextBox();
            this.lbIPS_IDReceiveMT = new System.Windows.Forms.Label();
            this.tbIPS_IDSendMessage = new System.Windows.Forms.TextBox();
            this.lbIPS_IDSendMessage = new System.Windows.Forms.Label();
            this.tbIPS_IDSendMT = new System.Windows.Forms.TextBox();
            this.lbIPS_IDSendMT = new System.Windows.Forms.Label();
            this.tbIPS_IDPlaceCall = new System.Windows.Forms.TextBox();
            this.lbIPS_IDPlaceCall = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.tbIPS_IDUsername = new System.Windows.Forms.TextBox();
            this.lbIPS_IDUsername = new System.Windows.Forms.Label();
            this.lbIPS_Port = new System.Windows.Forms.Label();
            this.tbIPS_IPAdress = new System.Windows.Forms.TextBox();
            this.lbIPS_IPAdress = new System.Windows.Forms.Label();
            this.ShapeContainer1 = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            this.LineShape1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.IPSPage = new System.Windows.Forms.TabPage();
            this.GroupBox12 = new System.Windows.Forms.GroupBox();
            this.cbIPS_SetRecFile = new System.Windows.Forms.CheckBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.tbIPS_RecFile = new System.Windows.Forms.TextBox();
            this.GroupBox11 = new System.Windows.Forms.GroupBox();
            this.cbIPS_SetPlayFile = new System.Windows.Forms.CheckBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.tbIPS_PlayFile = new System.Windows.Forms.TextBox();
            this.GroupBox10 = new System.Windows.Forms.GroupBox();
            this.tbIPS_WhoIsCalling = new System.Windows.Forms.TextBox();
            this.GroupBox9 = new System.Windows.Forms.GroupBox();
            this.tbIPS_WhoIsOnline = new System.Windows.Forms.TextBox();
            this.GroupBox8 = new System.Windows.Forms.GroupBox();
            this.cbIPS_SendMessage = new System.Windows.Forms.CheckBox();
            this.lbIPS_SendMessage = new System.Windows.Forms.Label();
            this.tbIPS_SendMT = new System.Windows.Forms.TextBox();
            this.GroupBox7 = new System.Windows.Forms.GroupBox();
            this.cbIPS_CS_Progress = new System.Windows.Forms.CheckBox();
            this.lbIPS_CS_Progress = new System.Windows.Forms.Label();
            this.cbIPS_CS_Ringing = new System.Windows.Forms.CheckBox();
            this.lbIPS_Ringing = new System.Windows.Forms.Label();
            this.cbIPS_AnswerCall = new System.Windows.Forms.CheckBox();
            this.lbIPS_AnswerCall = new System.Windows.Forms.Label();
            this.cbIPS_FinishCall = new System.Windows.Forms.CheckBox();
            this.lbIPS_FinishCall = new System.Windows.Forms.Label();
            this.cbIPS_PlaceCall = new System.Windows.Forms.CheckBox();
            this.lbIPS_PlaceCall = new System.Windows.Forms.Label();
            this.GroupBox6 = new System.Windows.Forms.GroupBox();
            this.cbIPS_UserOnline = new System.Windows.Forms.CheckBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.tbIPS_Username = new System.Windows.Forms.TextBox();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.tbIPS_ReceiveMT = new System.Windows.Forms.TextBox();
            this.SkypePage = new System.Windows.Forms.TabPage();
            this.GroupBox4 = new System.Windows.Forms.GroupBox();
            this.tbSkype_ReceiveMT = new System.Windows.Forms.TextBox();
            this.GroupBox3 = new System.Windows.Forms.GroupBox();
            this.tbSkype_Status = new System.Windows.Forms.TextBox();
            this.DalveRex_NotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.DalveRex_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DalveRex_Open = new System.Windows.Forms.ToolStripMenuItem();
            this.DalveRex_Close = new System.Windows.Forms.ToolStripMenuItem();
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.lbIPS = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbIPS_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbSkype = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbSkype_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.BackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.Reconn_delay = new System.Windows.Forms.Timer(this.components);
            this.lbIPS_RC = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbRC_Counter = new System.Windows.Forms.ToolStripStatusLabel();
            this.ConfigTab.SuspendLayout();
            this.ConfigPage.SuspendLayout();
            this.GroupBox5.SuspendLayout();
            this.GroupBox1.SuspendLayout();
            this.IPSPage.SuspendLayout();
            this.GroupBox12.SuspendLayout();
            this.GroupBox11.SuspendLayout();
            this.GroupBox10.SuspendLayout();
            this.GroupBox9.SuspendLayout();
            this.GroupBox8.SuspendLayout();
            this.GroupBox7.SuspendLayout();
            this.GroupBox6.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.SkypePage.SuspendLayout();
            this.GroupBox4.SuspendLayout();
            this.GroupBox3.SuspendLayout();
            this.DalveRex_ContextMenuStrip.SuspendLayout();
            this.StatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConfigTab
            // 
            this.ConfigTab.Controls.Add(this.ConfigPage);
            this.ConfigTab.Controls.Add(this.IPSPage);
            this.ConfigTab.Controls.Add(this.SkypePage);
            this.ConfigTab.Location = new System.Drawing.Point(13, 13);
            this.ConfigTab.Margin = new System.Windows.Forms.Padding(4);
            this.ConfigTab.Name = "ConfigTab";
            this.ConfigTab.SelectedIndex = 0;
            this.ConfigTab.Size = new System.Drawing.Size(620, 730);
            this.ConfigTab.TabIndex = 0;
            // 
            // ConfigPage
            // 
            this.ConfigPage.Controls.Add(this.GroupBox5);
            this.ConfigPage.Controls.Add(this.GroupBox1);
            this.ConfigPage.Location = new System.Drawing.Point(4, 25);
            this.ConfigPage.Margin = new System.Windows.Forms.Padding(4);
            this.ConfigPage.Name = "ConfigPage";
            this.ConfigPage.Padding = new System.Windows.Forms.Padding(4);
            this.ConfigPage.Size = new System.Drawing.Size(612, 701);
            this.ConfigPage.TabIndex = 0;
            this.ConfigPage.Text = "Configuration";
            this.ConfigPage.UseVisualStyleBackColor = true;
            // 
            // GroupBox5
            // 
            this.GroupBox5.Controls.Add(this.Label7);
            this.GroupBox5.Controls.Add(this.Label5);
            this.GroupBox5.Controls.Add(this.Label6);
            this.GroupBox5.Controls.Add(this.lbWatchDogTime);
            this.GroupBox5.Controls.Add(this.tbWatchDogTime);
            this.GroupBox5.Controls.Add(this.cbMiniStartup);
            this.GroupBox5.Location = new System.Drawing.Point(325, 7);
            this.GroupBox5.Name = "GroupBox5";
            this.GroupBox5.Size = new System.Drawing.Size(280, 677);
            this.GroupBox5.TabIndex = 3;
            this.GroupBox5.TabStop = false;
            this.GroupBox5.Text = "Application";
            // 
            // Label7
            // 
            this.Label7.AutoSize = true;
            this.Label7.Location = new System.Drawing.Point(91, 57);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(27, 16);
            this.Label7.TabIndex = 52;
            this.Label7.Text = "Act";
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.Location = new System.Drawing.Point(28, 57);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(28, 16);
            this.Label5.TabIndex = 51;
            this.Label5.Text = "Set";
            // 
            // Label6
            // 
            this.Label6.AutoSize = true;
            this.Label6.Location = new System.Drawing.Point(150, 80);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(109, 16);
            this.Label6.TabIndex = 50;
            this.Label6.Text = "Watch Dog Time";
            // 
            // lbWatchDogTime
            // 
            this.lbWatchDogTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbWatchDogTime.Location = new System.Drawing.Point(77, 77);
            this.lbWatchDogTime.Name = "lbWatchDogTime";
            this.lbWatchDogTime.Size = new System.Drawing.Size(56, 22);
            this.lbWatchDogTime.TabIndex = 49;
            this.lbWatchDogTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbWatchDogTime
            // 
            this.tbWatchDogTime.Location = new System.Drawing.Point(15, 77);
            this.tbWatchDogTime.Name = "tbWatchDogTime";
            this.tbWatchDogTime.Size = new System.Drawing.Size(56, 22);
            this.tbWatchDogTime.TabIndex = 48;
            this.tbWatchDogTime.Text = "120";
            this.tbWatchDogTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cbMiniStartup
            // 
            this.cbMiniStartup.Location = new System.Drawing.Point(18, 29);
            this.cbMiniStartup.Name = "cbMiniStartup";
            this.cbMiniStartup.Size = new System.Drawing.Size(163, 20);
            this.cbMiniStartup.TabIndex = 47;
            this.cbMiniStartup.Text = "Minimize at Startup";
            this.cbMiniStartup.UseVisualStyleBackColor = true;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.btReconnect);
            this.GroupBox1.Controls.Add(this.tbIPS_IDSetRecFile);
            this.GroupBox1.Controls.Add(this.lbIPS_IDSetRecFile);
            this.GroupBox1.Controls.Add(this.tbIPS_IDRecFile);
            this.GroupBox1.Controls.Add(this.lbIPS_IDRecFile);
            this.GroupBox1.Controls.Add(this.tbIPS_IDSetPlayFile);
            this.GroupBox1.Controls.Add(this.lbIPS_IDSetPlayFile);
            this.GroupBox1.Controls.Add(this.tbIPS_IDPlayFile);
            this.GroupBox1.Controls.Add(this.lbIPS_IDPlayFile);
            this.GroupBox1.Controls.Add(this.tbIPS_IDWhoIsCalling);
            this.GroupBox1.Controls.Add(this.lbIPS_IDWhoIsCalling);
            this.GroupBox1.Controls.Add(this.tbIPS_IDCS_Progress);
            this.GroupBox1.Controls.Add(this.lbIPS_IDCS_Progress);
            this.GroupBox1.Controls.Add(this.tbIPS_IDCS_Ringing);
            this.GroupBox1.Controls.Add(this.lbIPS_IDRinging);
            this.GroupBox1.Controls.Add(this.tbIPS_IDUserOnline);
            this.GroupBox1.Controls.Add(this.lbIPS_IDUserOnline);
            this.GroupBox1.Controls.Add(this.tbIPS_IDWhoIsOnline);
            this.GroupBox1.Controls.Add(this.lbIPS_IDWhoIsOnline);
            this.GroupBox1.Controls.Add(this.tbIPS_IDAnswerCall);
            this.GroupBox1.Controls.Add(this.lbIPS_IDAnswerCall);
            this.GroupBox1.Controls.Add(this.tbIPS_IDFinishCall);
            this.GroupBox1.Controls.Add(this.lbIPS_IDFinishCall);
            this.GroupBox1.Controls.Add(this.tbIPS_IDReceiveMT);
            this.GroupBox1.Controls.Add(this.lbIPS_IDReceiveMT);
            this.GroupBox1.Controls.Add(this.tbIPS_IDSendMessage);
            this.GroupBox1.Controls.Add(this.lbIPS_IDSendMessage);
            this.GroupBox1.Controls.Add(this.tbIPS_IDSendMT);
            this.GroupBox1.Controls.Add(this.lbIPS_IDSendMT);
            this.GroupBox1.Controls.Add(this.tbIPS_IDPlaceCall);
            this.GroupBox1.Controls.Add(this.lbIPS_IDPlaceCall);
            this.GroupBox1.Controls.Add(this.Label2);
            this.GroupBox1.Controls.Add(this.tbIPS_IDUsername);
            this.GroupBox1.Controls.Add(this.lbIPS_IDUsername);
            this.GroupBox1.Controls.Add(this.lbIPS_Port);
            this.GroupBox1.Controls.Add(this.tbIPS_IPAdress);
            this.GroupBox1.Controls.Add(this.lbIPS_IPAdress);
            this.GroupBox1.Controls.Add(this.ShapeContainer1);
            this.GroupBox1.Location = new System.Drawing.Point(9, 7);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(310, 677);
            this.GroupBox1.TabIndex = 2;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "IPS";
            // 
            // btReconnect
            // 
            this.btReconnect.Location = new System.Drawing.Point(155, 642);
            this.btReconnect.Name = "btReconnect";
            this.btReconnect.Size = new System.Drawing.Size(127, 25);
            this.btReconnect.TabIndex = 48;
            this.btReconnect.Text = "Reconnect ";
            this.btReconnect.UseVisualStyleBackColor = true;
            // 
            // tbIPS_IDSetRecFile
            // 
            this.tbIPS_IDSetRecFile.Location = new System.Drawing.Point(157, 611);
            this.tbIPS_IDSetRecFile.Name = "tbIPS_IDSetRecFile";
            this.tbIPS_IDSetRecFile.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDSetRecFile.TabIndex = 38;
            this.tbIPS_IDSetRecFile.Text = "0";
            // 
            // lbIPS_IDSetRecFile
            // 
            this.lbIPS_IDSetRecFile.AutoSize = true;
            this.lbIPS_IDSetRecFile.Location = new System.Drawing.Point(53, 614);
            this.lbIPS_IDSetRecFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDSetRecFile.Name = "lbIPS_IDSetRecFile";
            this.lbIPS_IDSetRecFile.Size = new System.Drawing.Size(98, 16);
            this.lbIPS_IDSetRecFile.TabIndex = 37;
            this.lbIPS_IDSetRecFile.Text = "SetRecordFile:";
            // 
            // tbIPS_IDRecFile
            // 
            this.tbIPS_IDRecFile.Location = new System.Drawing.Point(158, 583);
            this.tbIPS_IDRecFile.Name = "tbIPS_IDRecFile";
            this.tbIPS_IDRecFile.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDRecFile.TabIndex = 36;
            this.tbIPS_IDRecFile.Text = "0";
            // 
            // lbIPS_IDRecFile
            // 
            this.lbIPS_IDRecFile.AutoSize = true;
            this.lbIPS_IDRecFile.Location = new System.Drawing.Point(73, 586);
            this.lbIPS_IDRecFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDRecFile.Name = "lbIPS_IDRecFile";
            this.lbIPS_IDRecFile.Size = new System.Drawing.Size(78, 16);
            this.lbIPS_IDRecFile.TabIndex = 35;
            this.lbIPS_IDRecFile.Text = "RecordFile:";
            // 
            // tbIPS_IDSetPlayFile
            // 
            this.tbIPS_IDSetPlayFile.Location = new System.Drawing.Point(158, 555);
            this.tbIPS_IDSetPlayFile.Name = "tbIPS_IDSetPlayFile";
            this.tbIPS_IDSetPlayFile.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDSetPlayFile.TabIndex = 34;
            this.tbIPS_IDSetPlayFile.Text = "0";
            // 
            // lbIPS_IDSetPlayFile
            // 
            this.lbIPS_IDSetPlayFile.AutoSize = true;
            this.lbIPS_IDSetPlayFile.Location = new System.Drawing.Point(71, 558);
            this.lbIPS_IDSetPlayFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDSetPlayFile.Name = "lbIPS_IDSetPlayFile";
            this.lbIPS_IDSetPlayFile.Size = new System.Drawing.Size(80, 16);
            this.lbIPS_IDSetPlayFile.TabIndex = 33;
            this.lbIPS_IDSetPlayFile.Text = "SetPlayFile:";
            // 
            // tbIPS_IDPlayFile
            // 
            this.tbIPS_IDPlayFile.Location = new System.Drawing.Point(159, 527);
            this.tbIPS_IDPlayFile.Name = "tbIPS_IDPlayFile";
            this.tbIPS_IDPlayFile.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDPlayFile.TabIndex = 32;
            this.tbIPS_IDPlayFile.Text = "0";
            // 
            // lbIPS_IDPlayFile
            // 
            this.lbIPS_IDPlayFile.AutoSize = true;
            this.lbIPS_IDPlayFile.Location = new System.Drawing.Point(91, 530);
            this.lbIPS_IDPlayFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDPlayFile.Name = "lbIPS_IDPlayFile";
            this.lbIPS_IDPlayFile.Size = new System.Drawing.Size(60, 16);
            this.lbIPS_IDPlayFile.TabIndex = 31;
            this.lbIPS_IDPlayFile.Text = "PlayFile:";
            // 
            // tbIPS_IDWhoIsCalling
            // 
            this.tbIPS_IDWhoIsCalling.Location = new System.Drawing.Point(160, 475);
            this.tbIPS_IDWhoIsCalling.Name = "tbIPS_IDWhoIsCalling";
            this.tbIPS_IDWhoIsCalling.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDWhoIsCalling.TabIndex = 30;
            this.tbIPS_IDWhoIsCalling.Text = "0";
            // 
            // lbIPS_IDWhoIsCalling
            // 
            this.lbIPS_IDWhoIsCalling.AutoSize = true;
            this.lbIPS_IDWhoIsCalling.Location = new System.Drawing.Point(61, 478);
            this.lbIPS_IDWhoIsCalling.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDWhoIsCalling.Name = "lbIPS_IDWhoIsCalling";
            this.lbIPS_IDWhoIsCalling.Size = new System.Drawing.Size(90, 16);
            this.lbIPS_IDWhoIsCalling.TabIndex = 29;
            this.lbIPS_IDWhoIsCalling.Text = "WhoIsCalling:";
            // 
            // tbIPS_IDCS_Progress
            // 
            this.tbIPS_IDCS_Progress.Location = new System.Drawing.Point(158, 301);
            this.tbIPS_IDCS_Progress.Name = "tbIPS_IDCS_Progress";
            this.tbIPS_IDCS_Progress.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDCS_Progress.TabIndex = 28;
            this.tbIPS_IDCS_Progress.Text = "0";
            // 
            // lbIPS_IDCS_Progress
            // 
            this.lbIPS_IDCS_Progress.AutoSize = true;
            this.lbIPS_IDCS_Progress.Location = new System.Drawing.Point(60, 304);
            this.lbIPS_IDCS_Progress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDCS_Progress.Name = "lbIPS_IDCS_Progress";
            this.lbIPS_IDCS_Progress.Size = new System.Drawing.Size(91, 16);
            this.lbIPS_IDCS_Progress.TabIndex = 27;
            this.lbIPS_IDCS_Progress.Text = "CS_Progress:";
            // 
            // tbIPS_IDCS_Ringing
            // 
            this.tbIPS_IDCS_Ringing.Location = new System.Drawing.Point(159, 273);
            this.tbIPS_IDCS_Ringing.Name = "tbIPS_IDCS_Ringing";
            this.tbIPS_IDCS_Ringing.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDCS_Ringing.TabIndex = 26;
            this.tbIPS_IDCS_Ringing.Text = "0";
            // 
            // lbIPS_IDRinging
            // 
            this.lbIPS_IDRinging.AutoSize = true;
            this.lbIPS_IDRinging.Location = new System.Drawing.Point(69, 276);
            this.lbIPS_IDRinging.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDRinging.Name = "lbIPS_IDRinging";
            this.lbIPS_IDRinging.Size = new System.Drawing.Size(82, 16);
            this.lbIPS_IDRinging.TabIndex = 25;
            this.lbIPS_IDRinging.Text = "CS_Ringing:";
            // 
            // tbIPS_IDUserOnline
            // 
            this.tbIPS_IDUserOnline.Location = new System.Drawing.Point(158, 132);
            this.tbIPS_IDUserOnline.Name = "tbIPS_IDUserOnline";
            this.tbIPS_IDUserOnline.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDUserOnline.TabIndex = 24;
            this.tbIPS_IDUserOnline.Text = "0";
            // 
            // lbIPS_IDUserOnline
            // 
            this.lbIPS_IDUserOnline.AutoSize = true;
            this.lbIPS_IDUserOnline.Location = new System.Drawing.Point(73, 135);
            this.lbIPS_IDUserOnline.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDUserOnline.Name = "lbIPS_IDUserOnline";
            this.lbIPS_IDUserOnline.Size = new System.Drawing.Size(78, 16);
            this.lbIPS_IDUserOnline.TabIndex = 23;
            this.lbIPS_IDUserOnline.Text = "UserOnline:";
            // 
            // tbIPS_IDWhoIsOnline
            // 
            this.tbIPS_IDWhoIsOnline.Location = new System.Drawing.Point(159, 447);
            this.tbIPS_IDWhoIsOnline.Name = "tbIPS_IDWhoIsOnline";
            this.tbIPS_IDWhoIsOnline.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDWhoIsOnline.TabIndex = 22;
            this.tbIPS_IDWhoIsOnline.Text = "0";
            // 
            // lbIPS_IDWhoIsOnline
            // 
            this.lbIPS_IDWhoIsOnline.AutoSize = true;
            this.lbIPS_IDWhoIsOnline.Location = new System.Drawing.Point(64, 450);
            this.lbIPS_IDWhoIsOnline.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDWhoIsOnline.Name = "lbIPS_IDWhoIsOnline";
            this.lbIPS_IDWhoIsOnline.Size = new System.Drawing.Size(87, 16);
            this.lbIPS_IDWhoIsOnline.TabIndex = 21;
            this.lbIPS_IDWhoIsOnline.Text = "WhoIsOnline:";
            // 
            // tbIPS_IDAnswerCall
            // 
            this.tbIPS_IDAnswerCall.Location = new System.Drawing.Point(159, 232);
            this.tbIPS_IDAnswerCall.Name = "tbIPS_IDAnswerCall";
            this.tbIPS_IDAnswerCall.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDAnswerCall.TabIndex = 20;
            this.tbIPS_IDAnswerCall.Text = "0";
            // 
            // lbIPS_IDAnswerCall
            // 
            this.lbIPS_IDAnswerCall.AutoSize = true;
            this.lbIPS_IDAnswerCall.Location = new System.Drawing.Point(73, 235);
            this.lbIPS_IDAnswerCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDAnswerCall.Name = "lbIPS_IDAnswerCall";
            this.lbIPS_IDAnswerCall.Size = new System.Drawing.Size(78, 16);
            this.lbIPS_IDAnswerCall.TabIndex = 19;
            this.lbIPS_IDAnswerCall.Text = "AnswerCall:";
            // 
            // tbIPS_IDFinishCall
            // 
            this.tbIPS_IDFinishCall.Location = new System.Drawing.Point(159, 204);
            this.tbIPS_IDFinishCall.Name = "tbIPS_IDFinishCall";
            this.tbIPS_IDFinishCall.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDFinishCall.TabIndex = 18;
            this.tbIPS_IDFinishCall.Text = "0";
            // 
            // lbIPS_IDFinishCall
            // 
            this.lbIPS_IDFinishCall.AutoSize = true;
            this.lbIPS_IDFinishCall.Location = new System.Drawing.Point(82, 207);
            this.lbIPS_IDFinishCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDFinishCall.Name = "lbIPS_IDFinishCall";
            this.lbIPS_IDFinishCall.Size = new System.Drawing.Size(69, 16);
            this.lbIPS_IDFinishCall.TabIndex = 17;
            this.lbIPS_IDFinishCall.Text = "FinishCall:";
            // 
            // tbIPS_IDReceiveMT
            // 
            this.tbIPS_IDReceiveMT.Location = new System.Drawing.Point(159, 401);
            this.tbIPS_IDReceiveMT.Name = "tbIPS_IDReceiveMT";
            this.tbIPS_IDReceiveMT.Size = new System.Drawing.Size(125, 22);
            this.tbIPS_IDReceiveMT.TabIndex = 16;
            this.tbIPS_IDReceiveMT.Text = "0";
            // 
            // lbIPS_IDReceiveMT
            // 
            this.lbIPS_IDReceiveMT.AutoSize = true;
            this.lbIPS_IDReceiveMT.Location = new System.Drawing.Point(6, 404);
            this.lbIPS_IDReceiveMT.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDReceiveMT.Name = "lbIPS_IDReceiveMT";
            this.lbIPS_IDReceiveMT.Size = new System.Drawing.Size(145, 16);
            this.lbIPS_IDReceiveMT.TabIndex = 15;
            this.lbIPS_IDReceiveMT.Text = "ReceiveMessageText:";
            // 
            // tbIPS_IDSendMessage
            // 
            this.tbIPS_IDSendMessage.Location = new System.Drawing.Point(159, 373);
            this.tbIPS_IDSendMessage.Name = "tbIPS_IDSendMessage";
            this.tbIPS_IDSendMessage.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDSendMessage.TabIndex = 14;
            this.tbIPS_IDSendMessage.Text = "0";
            // 
            // lbIPS_IDSendMessage
            // 
            this.lbIPS_IDSendMessage.AutoSize = true;
            this.lbIPS_IDSendMessage.Location = new System.Drawing.Point(51, 376);
            this.lbIPS_IDSendMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDSendMessage.Name = "lbIPS_IDSendMessage";
            this.lbIPS_IDSendMessage.Size = new System.Drawing.Size(100, 16);
            this.lbIPS_IDSendMessage.TabIndex = 13;
            this.lbIPS_IDSendMessage.Text = "SendMessage:";
            // 
            // tbIPS_IDSendMT
            // 
            this.tbIPS_IDSendMT.Location = new System.Drawing.Point(159, 345);
            this.tbIPS_IDSendMT.Name = "tbIPS_IDSendMT";
            this.tbIPS_IDSendMT.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDSendMT.TabIndex = 12;
            this.tbIPS_IDSendMT.Text = "0";
            // 
            // lbIPS_IDSendMT
            // 
            this.lbIPS_IDSendMT.AutoSize = true;
            this.lbIPS_IDSendMT.Location = new System.Drawing.Point(25, 348);
            this.lbIPS_IDSendMT.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDSendMT.Name = "lbIPS_IDSendMT";
            this.lbIPS_IDSendMT.Size = new System.Drawing.Size(126, 16);
            this.lbIPS_IDSendMT.TabIndex = 11;
            this.lbIPS_IDSendMT.Text = "SendMessageText:";
            // 
            // tbIPS_IDPlaceCall
            // 
            this.tbIPS_IDPlaceCall.Location = new System.Drawing.Point(159, 176);
            this.tbIPS_IDPlaceCall.Name = "tbIPS_IDPlaceCall";
            this.tbIPS_IDPlaceCall.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDPlaceCall.TabIndex = 10;
            this.tbIPS_IDPlaceCall.Text = "0";
            // 
            // lbIPS_IDPlaceCall
            // 
            this.lbIPS_IDPlaceCall.AutoSize = true;
            this.lbIPS_IDPlaceCall.Location = new System.Drawing.Point(82, 179);
            this.lbIPS_IDPlaceCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDPlaceCall.Name = "lbIPS_IDPlaceCall";
            this.lbIPS_IDPlaceCall.Size = new System.Drawing.Size(69, 16);
            this.lbIPS_IDPlaceCall.TabIndex = 9;
            this.lbIPS_IDPlaceCall.Text = "PlaceCall:";
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(113, 70);
            this.Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(75, 16);
            this.Label2.TabIndex = 8;
            this.Label2.Text = "Variable ID";
            // 
            // tbIPS_IDUsername
            // 
            this.tbIPS_IDUsername.Location = new System.Drawing.Point(159, 104);
            this.tbIPS_IDUsername.Name = "tbIPS_IDUsername";
            this.tbIPS_IDUsername.Size = new System.Drawing.Size(126, 22);
            this.tbIPS_IDUsername.TabIndex = 7;
            this.tbIPS_IDUsername.Text = "0";
            // 
            // lbIPS_IDUsername
            // 
            this.lbIPS_IDUsername.AutoSize = true;
            this.lbIPS_IDUsername.Location = new System.Drawing.Point(77, 107);
            this.lbIPS_IDUsername.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IDUsername.Name = "lbIPS_IDUsername";
            this.lbIPS_IDUsername.Size = new System.Drawing.Size(74, 16);
            this.lbIPS_IDUsername.TabIndex = 6;
            this.lbIPS_IDUsername.Text = "Username:";
            // 
            // lbIPS_Port
            // 
            this.lbIPS_Port.AutoSize = true;
            this.lbIPS_Port.Location = new System.Drawing.Point(249, 23);
            this.lbIPS_Port.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_Port.Name = "lbIPS_Port";
            this.lbIPS_Port.Size = new System.Drawing.Size(39, 16);
            this.lbIPS_Port.TabIndex = 4;
            this.lbIPS_Port.Text = ":3773";
            // 
            // tbIPS_IPAdress
            // 
            this.tbIPS_IPAdress.Location = new System.Drawing.Point(118, 20);
            this.tbIPS_IPAdress.Name = "tbIPS_IPAdress";
            this.tbIPS_IPAdress.Size = new System.Drawing.Size(128, 22);
            this.tbIPS_IPAdress.TabIndex = 3;
            this.tbIPS_IPAdress.Text = "192.168.2.103";
            // 
            // lbIPS_IPAdress
            // 
            this.lbIPS_IPAdress.AutoSize = true;
            this.lbIPS_IPAdress.Location = new System.Drawing.Point(17, 23);
            this.lbIPS_IPAdress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_IPAdress.Name = "lbIPS_IPAdress";
            this.lbIPS_IPAdress.Size = new System.Drawing.Size(94, 16);
            this.lbIPS_IPAdress.TabIndex = 2;
            this.lbIPS_IPAdress.Text = "IPS IP-Adress:";
            // 
            // ShapeContainer1
            // 
            this.ShapeContainer1.Location = new System.Drawing.Point(3, 16);
            this.ShapeContainer1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.ShapeContainer1.Name = "ShapeContainer1";
            this.ShapeContainer1.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] {
            this.LineShape1});
            this.ShapeContainer1.Size = new System.Drawing.Size(304, 658);
            this.ShapeContainer1.TabIndex = 5;
            this.ShapeContainer1.TabStop = false;
            // 
            // LineShape1
            // 
            this.LineShape1.Name = "LineShape1";
            this.LineShape1.X1 = 13;
            this.LineShape1.X2 = 284;
            this.LineShape1.Y1 = 39;
            this.LineShape1.Y2 = 39;
            // 
            // IPSPage
            // 
            this.IPSPage.Controls.Add(this.GroupBox12);
            this.IPSPage.Controls.Add(this.GroupBox11);
            this.IPSPage.Controls.Add(this.GroupBox10);
            this.IPSPage.Controls.Add(this.GroupBox9);
            this.IPSPage.Controls.Add(this.GroupBox8);
            this.IPSPage.Controls.Add(this.GroupBox7);
            this.IPSPage.Controls.Add(this.GroupBox6);
            this.IPSPage.Controls.Add(this.GroupBox2);
            this.IPSPage.Location = new System.Drawing.Point(4, 25);
            this.IPSPage.Margin = new System.Windows.Forms.Padding(4);
            this.IPSPage.Name = "IPSPage";
            this.IPSPage.Padding = new System.Windows.Forms.Padding(4);
            this.IPSPage.Size = new System.Drawing.Size(612, 701);
            this.IPSPage.TabIndex = 1;
            this.IPSPage.Text = "IPS Monitor";
            this.IPSPage.UseVisualStyleBackColor = true;
            // 
            // GroupBox12
            // 
            this.GroupBox12.Controls.Add(this.cbIPS_SetRecFile);
            this.GroupBox12.Controls.Add(this.Label4);
            this.GroupBox12.Controls.Add(this.tbIPS_RecFile);
            this.GroupBox12.Location = new System.Drawing.Point(7, 307);
            this.GroupBox12.Name = "GroupBox12";
            this.GroupBox12.Size = new System.Drawing.Size(598, 55);
            this.GroupBox12.TabIndex = 34;
            this.GroupBox12.TabStop = false;
            this.GroupBox12.Text = "RecordFile";
            // 
            // cbIPS_SetRecFile
            // 
            this.cbIPS_SetRecFile.AutoSize = true;
            this.cbIPS_SetRecFile.Location = new System.Drawing.Point(568, 25);
            this.cbIPS_SetRecFile.Name = "cbIPS_SetRecFile";
            this.cbIPS_SetRecFile.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_SetRecFile.TabIndex = 40;
            this.cbIPS_SetRecFile.UseVisualStyleBackColor = true;
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.Location = new System.Drawing.Point(517, 23);
            this.Label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(31, 16);
            this.Label4.TabIndex = 39;
            this.Label4.Text = "Set:";
            // 
            // tbIPS_RecFile
            // 
            this.tbIPS_RecFile.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_RecFile.Name = "tbIPS_RecFile";
            this.tbIPS_RecFile.Size = new System.Drawing.Size(469, 22);
            this.tbIPS_RecFile.TabIndex = 33;
            // 
            // GroupBox11
            // 
            this.GroupBox11.Controls.Add(this.cbIPS_SetPlayFile);
            this.GroupBox11.Controls.Add(this.Label3);
            this.GroupBox11.Controls.Add(this.tbIPS_PlayFile);
            this.GroupBox11.Location = new System.Drawing.Point(7, 244);
            this.GroupBox11.Name = "GroupBox11";
            this.GroupBox11.Size = new System.Drawing.Size(598, 55);
            this.GroupBox11.TabIndex = 33;
            this.GroupBox11.TabStop = false;
            this.GroupBox11.Text = "PlayFile";
            // 
            // cbIPS_SetPlayFile
            // 
            this.cbIPS_SetPlayFile.AutoSize = true;
            this.cbIPS_SetPlayFile.Location = new System.Drawing.Point(568, 25);
            this.cbIPS_SetPlayFile.Name = "cbIPS_SetPlayFile";
            this.cbIPS_SetPlayFile.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_SetPlayFile.TabIndex = 40;
            this.cbIPS_SetPlayFile.UseVisualStyleBackColor = true;
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Location = new System.Drawing.Point(517, 23);
            this.Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(31, 16);
            this.Label3.TabIndex = 39;
            this.Label3.Text = "Set:";
            // 
            // tbIPS_PlayFile
            // 
            this.tbIPS_PlayFile.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_PlayFile.Name = "tbIPS_PlayFile";
            this.tbIPS_PlayFile.Size = new System.Drawing.Size(469, 22);
            this.tbIPS_PlayFile.TabIndex = 33;
            // 
            // GroupBox10
            // 
            this.GroupBox10.Controls.Add(this.tbIPS_WhoIsCalling);
            this.GroupBox10.Location = new System.Drawing.Point(7, 122);
            this.GroupBox10.Name = "GroupBox10";
            this.GroupBox10.Size = new System.Drawing.Size(598, 55);
            this.GroupBox10.TabIndex = 32;
            this.GroupBox10.TabStop = false;
            this.GroupBox10.Text = "WhoIsCalling";
            // 
            // tbIPS_WhoIsCalling
            // 
            this.tbIPS_WhoIsCalling.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_WhoIsCalling.Name = "tbIPS_WhoIsCalling";
            this.tbIPS_WhoIsCalling.Size = new System.Drawing.Size(469, 22);
            this.tbIPS_WhoIsCalling.TabIndex = 30;
            // 
            // GroupBox9
            // 
            this.GroupBox9.Controls.Add(this.tbIPS_WhoIsOnline);
            this.GroupBox9.Location = new System.Drawing.Point(7, 534);
            this.GroupBox9.Name = "GroupBox9";
            this.GroupBox9.Size = new System.Drawing.Size(598, 160);
            this.GroupBox9.TabIndex = 31;
            this.GroupBox9.TabStop = false;
            this.GroupBox9.Text = "WhoIsOnline";
            // 
            // tbIPS_WhoIsOnline
            // 
            this.tbIPS_WhoIsOnline.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_WhoIsOnline.Multiline = true;
            this.tbIPS_WhoIsOnline.Name = "tbIPS_WhoIsOnline";
            this.tbIPS_WhoIsOnline.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbIPS_WhoIsOnline.Size = new System.Drawing.Size(586, 133);
            this.tbIPS_WhoIsOnline.TabIndex = 45;
            // 
            // GroupBox8
            // 
            this.GroupBox8.Controls.Add(this.cbIPS_SendMessage);
            this.GroupBox8.Controls.Add(this.lbIPS_SendMessage);
            this.GroupBox8.Controls.Add(this.tbIPS_SendMT);
            this.GroupBox8.Location = new System.Drawing.Point(7, 183);
            this.GroupBox8.Name = "GroupBox8";
            this.GroupBox8.Size = new System.Drawing.Size(598, 55);
            this.GroupBox8.TabIndex = 30;
            this.GroupBox8.TabStop = false;
            this.GroupBox8.Text = "SendMessage";
            // 
            // cbIPS_SendMessage
            // 
            this.cbIPS_SendMessage.AutoSize = true;
            this.cbIPS_SendMessage.Location = new System.Drawing.Point(568, 25);
            this.cbIPS_SendMessage.Name = "cbIPS_SendMessage";
            this.cbIPS_SendMessage.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_SendMessage.TabIndex = 40;
            this.cbIPS_SendMessage.UseVisualStyleBackColor = true;
            // 
            // lbIPS_SendMessage
            // 
            this.lbIPS_SendMessage.AutoSize = true;
            this.lbIPS_SendMessage.Location = new System.Drawing.Point(517, 23);
            this.lbIPS_SendMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_SendMessage.Name = "lbIPS_SendMessage";
            this.lbIPS_SendMessage.Size = new System.Drawing.Size(43, 16);
            this.lbIPS_SendMessage.TabIndex = 39;
            this.lbIPS_SendMessage.Text = "Send:";
            // 
            // tbIPS_SendMT
            // 
            this.tbIPS_SendMT.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_SendMT.Name = "tbIPS_SendMT";
            this.tbIPS_SendMT.Size = new System.Drawing.Size(469, 22);
            this.tbIPS_SendMT.TabIndex = 33;
            // 
            // GroupBox7
            // 
            this.GroupBox7.Controls.Add(this.cbIPS_CS_Progress);
            this.GroupBox7.Controls.Add(this.lbIPS_CS_Progress);
            this.GroupBox7.Controls.Add(this.cbIPS_CS_Ringing);
            this.GroupBox7.Controls.Add(this.lbIPS_Ringing);
            this.GroupBox7.Controls.Add(this.cbIPS_AnswerCall);
            this.GroupBox7.Controls.Add(this.lbIPS_AnswerCall);
            this.GroupBox7.Controls.Add(this.cbIPS_FinishCall);
            this.GroupBox7.Controls.Add(this.lbIPS_FinishCall);
            this.GroupBox7.Controls.Add(this.cbIPS_PlaceCall);
            this.GroupBox7.Controls.Add(this.lbIPS_PlaceCall);
            this.GroupBox7.Location = new System.Drawing.Point(7, 68);
            this.GroupBox7.Name = "GroupBox7";
            this.GroupBox7.Size = new System.Drawing.Size(598, 48);
            this.GroupBox7.TabIndex = 29;
            this.GroupBox7.TabStop = false;
            this.GroupBox7.Text = "Calling";
            // 
            // cbIPS_CS_Progress
            // 
            this.cbIPS_CS_Progress.AutoSize = true;
            this.cbIPS_CS_Progress.Location = new System.Drawing.Point(564, 18);
            this.cbIPS_CS_Progress.Name = "cbIPS_CS_Progress";
            this.cbIPS_CS_Progress.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_CS_Progress.TabIndex = 52;
            this.cbIPS_CS_Progress.UseVisualStyleBackColor = true;
            // 
            // lbIPS_CS_Progress
            // 
            this.lbIPS_CS_Progress.AutoSize = true;
            this.lbIPS_CS_Progress.Location = new System.Drawing.Point(471, 17);
            this.lbIPS_CS_Progress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_CS_Progress.Name = "lbIPS_CS_Progress";
            this.lbIPS_CS_Progress.Size = new System.Drawing.Size(91, 16);
            this.lbIPS_CS_Progress.TabIndex = 51;
            this.lbIPS_CS_Progress.Text = "CS_Progress:";
            // 
            // cbIPS_CS_Ringing
            // 
            this.cbIPS_CS_Ringing.AutoSize = true;
            this.cbIPS_CS_Ringing.Location = new System.Drawing.Point(446, 19);
            this.cbIPS_CS_Ringing.Name = "cbIPS_CS_Ringing";
            this.cbIPS_CS_Ringing.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_CS_Ringing.TabIndex = 50;
            this.cbIPS_CS_Ringing.UseVisualStyleBackColor = true;
            // 
            // lbIPS_Ringing
            // 
            this.lbIPS_Ringing.AutoSize = true;
            this.lbIPS_Ringing.Location = new System.Drawing.Point(360, 18);
            this.lbIPS_Ringing.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_Ringing.Name = "lbIPS_Ringing";
            this.lbIPS_Ringing.Size = new System.Drawing.Size(82, 16);
            this.lbIPS_Ringing.TabIndex = 49;
            this.lbIPS_Ringing.Text = "CS_Ringing:";
            // 
            // cbIPS_AnswerCall
            // 
            this.cbIPS_AnswerCall.AutoSize = true;
            this.cbIPS_AnswerCall.Location = new System.Drawing.Point(209, 19);
            this.cbIPS_AnswerCall.Name = "cbIPS_AnswerCall";
            this.cbIPS_AnswerCall.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_AnswerCall.TabIndex = 48;
            this.cbIPS_AnswerCall.UseVisualStyleBackColor = true;
            // 
            // lbIPS_AnswerCall
            // 
            this.lbIPS_AnswerCall.AutoSize = true;
            this.lbIPS_AnswerCall.Location = new System.Drawing.Point(124, 18);
            this.lbIPS_AnswerCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_AnswerCall.Name = "lbIPS_AnswerCall";
            this.lbIPS_AnswerCall.Size = new System.Drawing.Size(78, 16);
            this.lbIPS_AnswerCall.TabIndex = 47;
            this.lbIPS_AnswerCall.Text = "AnswerCall:";
            // 
            // cbIPS_FinishCall
            // 
            this.cbIPS_FinishCall.AutoSize = true;
            this.cbIPS_FinishCall.Location = new System.Drawing.Point(318, 19);
            this.cbIPS_FinishCall.Name = "cbIPS_FinishCall";
            this.cbIPS_FinishCall.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_FinishCall.TabIndex = 46;
            this.cbIPS_FinishCall.UseVisualStyleBackColor = true;
            // 
            // lbIPS_FinishCall
            // 
            this.lbIPS_FinishCall.AutoSize = true;
            this.lbIPS_FinishCall.Location = new System.Drawing.Point(241, 18);
            this.lbIPS_FinishCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_FinishCall.Name = "lbIPS_FinishCall";
            this.lbIPS_FinishCall.Size = new System.Drawing.Size(69, 16);
            this.lbIPS_FinishCall.TabIndex = 45;
            this.lbIPS_FinishCall.Text = "FinishCall:";
            // 
            // cbIPS_PlaceCall
            // 
            this.cbIPS_PlaceCall.AutoSize = true;
            this.cbIPS_PlaceCall.Location = new System.Drawing.Point(92, 19);
            this.cbIPS_PlaceCall.Name = "cbIPS_PlaceCall";
            this.cbIPS_PlaceCall.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_PlaceCall.TabIndex = 44;
            this.cbIPS_PlaceCall.UseVisualStyleBackColor = true;
            // 
            // lbIPS_PlaceCall
            // 
            this.lbIPS_PlaceCall.AutoSize = true;
            this.lbIPS_PlaceCall.Location = new System.Drawing.Point(15, 18);
            this.lbIPS_PlaceCall.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIPS_PlaceCall.Name = "lbIPS_PlaceCall";
            this.lbIPS_PlaceCall.Size = new System.Drawing.Size(69, 16);
            this.lbIPS_PlaceCall.TabIndex = 43;
            this.lbIPS_PlaceCall.Text = "PlaceCall:";
            // 
            // GroupBox6
            // 
            this.GroupBox6.Controls.Add(this.cbIPS_UserOnline);
            this.GroupBox6.Controls.Add(this.Label1);
            this.GroupBox6.Controls.Add(this.tbIPS_Username);
            this.GroupBox6.Location = new System.Drawing.Point(7, 7);
            this.GroupBox6.Name = "GroupBox6";
            this.GroupBox6.Size = new System.Drawing.Size(598, 55);
            this.GroupBox6.TabIndex = 28;
            this.GroupBox6.TabStop = false;
            this.GroupBox6.Text = "Username";
            // 
            // cbIPS_UserOnline
            // 
            this.cbIPS_UserOnline.AutoSize = true;
            this.cbIPS_UserOnline.Location = new System.Drawing.Point(567, 25);
            this.cbIPS_UserOnline.Name = "cbIPS_UserOnline";
            this.cbIPS_UserOnline.Size = new System.Drawing.Size(15, 14);
            this.cbIPS_UserOnline.TabIndex = 48;
            this.cbIPS_UserOnline.UseVisualStyleBackColor = true;
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(511, 23);
            this.Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(49, 16);
            this.Label1.TabIndex = 47;
            this.Label1.Text = "Online:";
            // 
            // tbIPS_Username
            // 
            this.tbIPS_Username.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_Username.Name = "tbIPS_Username";
            this.tbIPS_Username.Size = new System.Drawing.Size(469, 22);
            this.tbIPS_Username.TabIndex = 29;
            // 
            // GroupBox2
            // 
            this.GroupBox2.Controls.Add(this.tbIPS_ReceiveMT);
            this.GroupBox2.Location = new System.Drawing.Point(7, 368);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(598, 160);
            this.GroupBox2.TabIndex = 27;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "ReceiveMessage";
            // 
            // tbIPS_ReceiveMT
            // 
            this.tbIPS_ReceiveMT.Location = new System.Drawing.Point(6, 21);
            this.tbIPS_ReceiveMT.Multiline = true;
            this.tbIPS_ReceiveMT.Name = "tbIPS_ReceiveMT";
            this.tbIPS_ReceiveMT.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbIPS_ReceiveMT.Size = new System.Drawing.Size(586, 132);
            this.tbIPS_ReceiveMT.TabIndex = 36;
            // 
            // SkypePage
            // 
            this.SkypePage.Controls.Add(this.GroupBox4);
            this.SkypePage.Controls.Add(this.GroupBox3);
            this.SkypePage.Location = new System.Drawing.Point(4, 25);
            this.SkypePage.Margin = new System.Windows.Forms.Padding(4);
            this.SkypePage.Name = "SkypePage";
            this.SkypePage.Size = new System.Drawing.Size(612, 701);
            this.SkypePage.TabIndex = 2;
            this.SkypePage.Text = "Skype Monitor";
            this.SkypePage.UseVisualStyleBackColor = true;
            // 
            // GroupBox4
            // 
            this.GroupBox4.Controls.Add(this.tbSkype_ReceiveMT);
            this.GroupBox4.Location = new System.Drawing.Point(14, 15);
            this.GroupBox4.Name = "GroupBox4";
            this.GroupBox4.Size = new System.Drawing.Size(588, 284);
            this.GroupBox4.TabIndex = 1;
            this.GroupBox4.TabStop = false;
            this.GroupBox4.Text = "Skype Message Text";
            // 
            // tbSkype_ReceiveMT
            // 
            this.tbSkype_ReceiveMT.Location = new System.Drawing.Point(6, 21);
            this.tbSkype_ReceiveMT.Multiline = true;
            this.tbSkype_ReceiveMT.Name = "tbSkype_ReceiveMT";
            this.tbSkype_ReceiveMT.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbSkype_ReceiveMT.Size = new System.Drawing.Size(576, 257);
            this.tbSkype_ReceiveMT.TabIndex = 1;
            // 
            // GroupBox3
            // 
            this.GroupBox3.Controls.Add(this.tbSkype_Status);
            this.GroupBox3.Location = new System.Drawing.Point(14, 305);
            this.GroupBox3.Name = "GroupBox3";
            this.GroupBox3.Size = new System.Drawing.Size(588, 275);
            this.GroupBox3.TabIndex = 0;
            this.GroupBox3.TabStop = false;
            this.GroupBox3.Text = "Logging";
            // 
            // tbSkype_Status
            // 
            this.tbSkype_Status.Location = new System.Drawing.Point(6, 21);
            this.tbSkype_Status.Multiline = true;
            this.tbSkype_Status.Name = "tbSkype_Status";
            this.tbSkype_Status.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbSkype_Status.Size = new System.Drawing.Size(576, 248);
            this.tbSkype_Status.TabIndex = 0;
            // 
            // DalveRex_NotifyIcon
            // 
            this.DalveRex_NotifyIcon.ContextMenuStrip = this.DalveRex_ContextMenuStrip;
            this.DalveRex_NotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("DalveRex_NotifyIcon.Icon")));
            this.DalveRex_NotifyIcon.Text = "DalveRex";
            this.DalveRex_NotifyIcon.Visible = true;
            // 
            // DalveRex_ContextMenuStrip
            // 
            this.DalveRex_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DalveRex_Open,
            this.DalveRex_Close});
            this.DalveRex_ContextMenuStrip.Name = "DalveRex_ContextMenuStrip";
            this.DalveRex_ContextMenuStrip.Size = new System.Drawing.Size(123, 48);
            // 
            // DalveRex_Open
            // 
            this.DalveRex_Open.Name = "DalveRex_Open";
            this.DalveRex_Open.Size = new System.Drawing.Size(122, 22);
            this.DalveRex_Open.Text = "Open DalveRex";
            // 
            // DalveRex_Close
            // 
            this.DalveRex_Close.Name = "DalveRex_Close";
            this.DalveRex_Close.Size = new System.Drawing.Size(122, 22);
            this.DalveRex_Close.Text = "Close DalveRex";
            // 
            // StatusStrip
            // 
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbIPS,
            this.lbIPS_Status,
            this.lbSkype,
            this.lbSkype_Status,
            this.lbIPS_RC,
            this.lbRC_Counter});
            this.StatusStrip.Location = new System.Drawing.Point(0, 754);
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.Size = new System.Drawing.Size(646, 22);
            this.StatusStrip.TabIndex = 1;
            this.StatusStrip.Text = "StatusStrip";
            // 
            // lbIPS
            // 
            this.lbIPS.Name = "lbIPS";
            this.lbIPS.Size = new System.Drawing.Size(35, 17);
            this.lbIPS.Text = "IPS:  |";
            // 
            // lbIPS_Status
            // 
            this.lbIPS_Status.AutoSize = false;
            this.lbIPS_Status.Name = "lbIPS_Status";
            this.lbIPS_Status.Size = new System.Drawing.Size(84, 17);
            this.lbIPS_Status.Text = "not connected";
            // 
            // lbSkype
            // 
            this.lbSkype.Name = "lbSkype";
            this.lbSkype.Size = new System.Drawing.Size(53, 17);
            this.lbSkype.Text = "| Skype: |";
            // 
            // lbSkype_Status
            // 
            this.lbSkype_Status.Name = "lbSkype_Status";
            this.lbSkype_Status.Size = new System.Drawing.Size(84, 17);
            this.lbSkype_Status.Text = "not connected";
            // 
            // BackgroundWorker
            // 
            this.BackgroundWorker.WorkerSupportsCancellation = true;
            // 
            // Reconn_delay
            // 
            this.Reconn_delay.Interval = 5000;
            // 
            // lbIPS_RC
            // 
            this.lbIPS_RC.AutoSize = false;
            this.lbIPS_RC.Name = "lbIPS_RC";
            this.lbIPS_RC.Size = new System.Drawing.Size(83, 17);
            this.lbIPS_RC.Text = "| RC Counter: |";
            // 
            // lbRC_Counter
            // 
            this.lbRC_Counter.Name = "lbRC_Counter";
            this.lbRC_Counter.Size = new System.Drawing.Size(13, 17);
            this.lbRC_Counter.Text = "0";
            // 
            // DalveRex
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(646, 776);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.ConfigTab);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "DalveRex";
            this.ShowInTaskbar = false;
            this.Text = "DalveRex";
            this.ConfigTab.ResumeLayout(false);
            this.ConfigPage.ResumeLayout(false);
            this.GroupBox5.ResumeLayout(false);
            this.GroupBox5.PerformLayout();
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.IPSPage.ResumeLayout(false);
            this.GroupBox12.ResumeLayout(false);
            this.GroupBox12.PerformLayout();
            this.GroupBox11.ResumeLayout(false);
            this.GroupBox11.PerformLayout();
            this.GroupBox10.ResumeLayout(false);
            this.GroupBox10.PerformLayout();
            this.GroupBox9.ResumeLayout(false);
            this.GroupBox9.PerformLayout();
            this.GroupBox8.ResumeLayout(false);
            this.GroupBox8.PerformLayout();
            this.GroupBox7.ResumeLayout(false);
            this.GroupBox7.PerformLayout();
            this.GroupBox6.ResumeLayout(false);
            this.GroupBox6.PerformLayout();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            this.SkypePage.ResumeLayout(false);
            this.GroupBox4.ResumeLayout(false);
            this.GroupBox4.PerformLayout();
            this.GroupBox3.ResumeLayout(false);
            this.GroupBox3.PerformLayout();
            this.DalveRex_ContextMenuStrip.ResumeLayout(false);
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		internal virtual System.Windows.Forms.TabControl ConfigTab {
			get {
				return _ConfigTab;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_ConfigTab = value;
			}
		}
		internal virtual System.Windows.Forms.TabPage ConfigPage {
			get {
				return _ConfigPage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_ConfigPage = value;
			}
		}
		internal virtual System.Windows.Forms.TabPage IPSPage {
			get {
				return _IPSPage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_IPSPage = value;
			}
		}
		internal virtual System.Windows.Forms.TabPage SkypePage {
			get {
				return _SkypePage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_SkypePage = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox1 {
			get {
				return _GroupBox1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox1 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IPAdress {
			get {
				return _tbIPS_IPAdress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IPAdress = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IPAdress {
			get {
				return _lbIPS_IPAdress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IPAdress = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_Port {
			get {
				return _lbIPS_Port;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_Port = value;
			}
		}
		internal virtual System.Windows.Forms.Label Label2 {
			get {
				return _Label2;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label2 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDUsername {
			get {
				return _tbIPS_IDUsername;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDUsername = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDUsername {
			get {
				return _lbIPS_IDUsername;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDUsername = value;
			}
		}
		internal virtual Microsoft.VisualBasic.PowerPacks.ShapeContainer ShapeContainer1 {
			get {
				return _ShapeContainer1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_ShapeContainer1 = value;
			}
		}
		internal virtual Microsoft.VisualBasic.PowerPacks.LineShape LineShape1 {
			get {
				return _LineShape1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_LineShape1 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDReceiveMT {
			get {
				return _tbIPS_IDReceiveMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDReceiveMT = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDReceiveMT {
			get {
				return _lbIPS_IDReceiveMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDReceiveMT = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDSendMessage {
			get {
				return _tbIPS_IDSendMessage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDSendMessage = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDSendMessage {
			get {
				return _lbIPS_IDSendMessage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDSendMessage = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDSendMT {
			get {
				return _tbIPS_IDSendMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDSendMT = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDSendMT {
			get {
				return _lbIPS_IDSendMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDSendMT = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDPlaceCall {
			get {
				return _tbIPS_IDPlaceCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDPlaceCall = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDPlaceCall {
			get {
				return _lbIPS_IDPlaceCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDPlaceCall = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox2 {
			get {
				return _GroupBox2;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox2 = value;
			}
		}
		
		internal virtual System.Windows.Forms.TextBox tbIPS_ReceiveMT {
			get {
				return _tbIPS_ReceiveMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = tbIPS_ReceiveMT_TextChanged;
				if ((_tbIPS_ReceiveMT != null)) {
					_tbIPS_ReceiveMT.TextChanged -= value1;
				}
				_tbIPS_ReceiveMT = value;
				if ((_tbIPS_ReceiveMT != null)) {
					_tbIPS_ReceiveMT.TextChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.GroupBox GroupBox3 {
			get {
				return _GroupBox3;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox3 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbSkype_Status {
			get {
				return _tbSkype_Status;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbSkype_Status = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox4 {
			get {
				return _GroupBox4;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox4 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbSkype_ReceiveMT {
			get {
				return _tbSkype_ReceiveMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbSkype_ReceiveMT = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDAnswerCall {
			get {
				return _tbIPS_IDAnswerCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDAnswerCall = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDAnswerCall {
			get {
				return _lbIPS_IDAnswerCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDAnswerCall = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDFinishCall {
			get {
				return _tbIPS_IDFinishCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDFinishCall = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDFinishCall {
			get {
				return _lbIPS_IDFinishCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDFinishCall = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDWhoIsOnline {
			get {
				return _tbIPS_IDWhoIsOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDWhoIsOnline = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDWhoIsOnline {
			get {
				return _lbIPS_IDWhoIsOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDWhoIsOnline = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDUserOnline {
			get {
				return _tbIPS_IDUserOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDUserOnline = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDUserOnline {
			get {
				return _lbIPS_IDUserOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDUserOnline = value;
			}
		}
		internal virtual System.Windows.Forms.NotifyIcon DalveRex_NotifyIcon {
			get {
				return _DalveRex_NotifyIcon;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_DalveRex_NotifyIcon = value;
			}
		}
		internal virtual System.Windows.Forms.ContextMenuStrip DalveRex_ContextMenuStrip {
			get {
				return _DalveRex_ContextMenuStrip;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_DalveRex_ContextMenuStrip = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripMenuItem DalveRex_Open {
			get {
				return _DalveRex_Open;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = DalveRex_Open_Click;
				if ((_DalveRex_Open != null)) {
					_DalveRex_Open.Click -= value1;
				}
				_DalveRex_Open = value;
				if ((_DalveRex_Open != null)) {
					_DalveRex_Open.Click += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.ToolStripMenuItem DalveRex_Close {
			get {
				return _DalveRex_Close;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = DalveRex_Close_Click;
				if ((_DalveRex_Close != null)) {
					_DalveRex_Close.Click -= value1;
				}
				_DalveRex_Close = value;
				if ((_DalveRex_Close != null)) {
					_DalveRex_Close.Click += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.GroupBox GroupBox5 {
			get {
				return _GroupBox5;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox5 = value;
			}
		}
		internal virtual System.Windows.Forms.CheckBox cbMiniStartup {
			get {
				return _cbMiniStartup;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_cbMiniStartup = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox9 {
			get {
				return _GroupBox9;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox9 = value;
			}
		}

        internal virtual System.Windows.Forms.TextBox tbIPS_WhoIsOnline
        {
			get {
				return _tbIPS_WhoIsOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = tbIPS_WhoIsOnline_TextChanged;
				if ((_tbIPS_WhoIsOnline != null)) {
					_tbIPS_WhoIsOnline.TextChanged -= value1;
				}
				_tbIPS_WhoIsOnline = value;
				if ((_tbIPS_WhoIsOnline != null)) {
					_tbIPS_WhoIsOnline.TextChanged += value1;
				}
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox8 {
			get {
				return _GroupBox8;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox8 = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_SendMessage {
			get {
				return _cbIPS_SendMessage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_SendMessage_CheckedChanged;
				if ((_cbIPS_SendMessage != null)) {
					_cbIPS_SendMessage.CheckedChanged -= value1;
				}
				_cbIPS_SendMessage = value;
				if ((_cbIPS_SendMessage != null)) {
					_cbIPS_SendMessage.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label lbIPS_SendMessage {
			get {
				return _lbIPS_SendMessage;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_SendMessage = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_SendMT {
			get {
				return _tbIPS_SendMT;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_SendMT = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox7 {
			get {
				return _GroupBox7;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox7 = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_AnswerCall {
			get {
				return _cbIPS_AnswerCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_AnswerCall_CheckedChanged;
				if ((_cbIPS_AnswerCall != null)) {
					_cbIPS_AnswerCall.CheckedChanged -= value1;
				}
				_cbIPS_AnswerCall = value;
				if ((_cbIPS_AnswerCall != null)) {
					_cbIPS_AnswerCall.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label lbIPS_AnswerCall {
			get {
				return _lbIPS_AnswerCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_AnswerCall = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_FinishCall {
			get {
				return _cbIPS_FinishCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_FinishCall_CheckedChanged;
				if ((_cbIPS_FinishCall != null)) {
					_cbIPS_FinishCall.CheckedChanged -= value1;
				}
				_cbIPS_FinishCall = value;
				if ((_cbIPS_FinishCall != null)) {
					_cbIPS_FinishCall.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label lbIPS_FinishCall {
			get {
				return _lbIPS_FinishCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_FinishCall = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_PlaceCall {
			get {
				return _cbIPS_PlaceCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_PlaceCall_CheckedChanged;
				if ((_cbIPS_PlaceCall != null)) {
					_cbIPS_PlaceCall.CheckedChanged -= value1;
				}
				_cbIPS_PlaceCall = value;
				if ((_cbIPS_PlaceCall != null)) {
					_cbIPS_PlaceCall.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label lbIPS_PlaceCall {
			get {
				return _lbIPS_PlaceCall;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_PlaceCall = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox6 {
			get {
				return _GroupBox6;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox6 = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_UserOnline {
			get {
				return _cbIPS_UserOnline;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_UserOnline_CheckedChanged;
				if ((_cbIPS_UserOnline != null)) {
					_cbIPS_UserOnline.CheckedChanged -= value1;
				}
				_cbIPS_UserOnline = value;
				if ((_cbIPS_UserOnline != null)) {
					_cbIPS_UserOnline.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label Label1 {
			get {
				return _Label1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label1 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_Username {
			get {
				return _tbIPS_Username;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_Username = value;
			}
		}
		internal virtual System.Windows.Forms.StatusStrip StatusStrip {
			get {
				return _StatusStrip;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_StatusStrip = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbIPS {
			get {
				return _lbIPS;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbIPS_Status {
			get {
				return _lbIPS_Status;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_Status = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbSkype {
			get {
				return _lbSkype;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbSkype = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbSkype_Status {
			get {
				return _lbSkype_Status;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbSkype_Status = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDCS_Progress {
			get {
				return _tbIPS_IDCS_Progress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDCS_Progress = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDCS_Progress {
			get {
				return _lbIPS_IDCS_Progress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDCS_Progress = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDCS_Ringing {
			get {
				return _tbIPS_IDCS_Ringing;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDCS_Ringing = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDRinging {
			get {
				return _lbIPS_IDRinging;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDRinging = value;
			}
		}
		internal virtual System.Windows.Forms.CheckBox cbIPS_CS_Progress {
			get {
				return _cbIPS_CS_Progress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_cbIPS_CS_Progress = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_CS_Progress {
			get {
				return _lbIPS_CS_Progress;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_CS_Progress = value;
			}
		}
		internal virtual System.Windows.Forms.CheckBox cbIPS_CS_Ringing {
			get {
				return _cbIPS_CS_Ringing;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_cbIPS_CS_Ringing = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_Ringing {
			get {
				return _lbIPS_Ringing;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_Ringing = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDWhoIsCalling {
			get {
				return _tbIPS_IDWhoIsCalling;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDWhoIsCalling = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDWhoIsCalling {
			get {
				return _lbIPS_IDWhoIsCalling;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDWhoIsCalling = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox10 {
			get {
				return _GroupBox10;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox10 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_WhoIsCalling {
			get {
				return _tbIPS_WhoIsCalling;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_WhoIsCalling = value;
			}
		}
        internal virtual System.ComponentModel.BackgroundWorker BackgroundWorker
        {
			get {
				return _BackgroundWorker;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.ComponentModel.RunWorkerCompletedEventHandler value1 = BackgroundWorker_RunWorkerCompleted;
				System.ComponentModel.DoWorkEventHandler value2 = BackgroundWorker_DoWork;
				if ((_BackgroundWorker != null)) {
					_BackgroundWorker.RunWorkerCompleted -= value1;
					_BackgroundWorker.DoWork -= value2;
				}
				_BackgroundWorker = value;
				if ((_BackgroundWorker != null)) {
					_BackgroundWorker.RunWorkerCompleted += value1;
					_BackgroundWorker.DoWork += value2;
				}
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDSetRecFile {
			get {
				return _tbIPS_IDSetRecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDSetRecFile = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDSetRecFile {
			get {
				return _lbIPS_IDSetRecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDSetRecFile = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDRecFile {
			get {
				return _tbIPS_IDRecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDRecFile = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDRecFile {
			get {
				return _lbIPS_IDRecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDRecFile = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDSetPlayFile {
			get {
				return _tbIPS_IDSetPlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDSetPlayFile = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDSetPlayFile {
			get {
				return _lbIPS_IDSetPlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDSetPlayFile = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_IDPlayFile {
			get {
				return _tbIPS_IDPlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_IDPlayFile = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbIPS_IDPlayFile {
			get {
				return _lbIPS_IDPlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_IDPlayFile = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox12 {
			get {
				return _GroupBox12;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox12 = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_SetRecFile {
			get {
				return _cbIPS_SetRecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_SetRecFile_CheckedChanged;
				if ((_cbIPS_SetRecFile != null)) {
					_cbIPS_SetRecFile.CheckedChanged -= value1;
				}
				_cbIPS_SetRecFile = value;
				if ((_cbIPS_SetRecFile != null)) {
					_cbIPS_SetRecFile.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label Label4 {
			get {
				return _Label4;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label4 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_RecFile {
			get {
				return _tbIPS_RecFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_RecFile = value;
			}
		}
		internal virtual System.Windows.Forms.GroupBox GroupBox11 {
			get {
				return _GroupBox11;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_GroupBox11 = value;
			}
		}
		
		internal virtual System.Windows.Forms.CheckBox cbIPS_SetPlayFile {
			get {
				return _cbIPS_SetPlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = cbIPS_SetPlayFile_CheckedChanged;
				if ((_cbIPS_SetPlayFile != null)) {
					_cbIPS_SetPlayFile.CheckedChanged -= value1;
				}
				_cbIPS_SetPlayFile = value;
				if ((_cbIPS_SetPlayFile != null)) {
					_cbIPS_SetPlayFile.CheckedChanged += value1;
				}
			}
		}
		
		internal virtual System.Windows.Forms.Label Label3 {
			get {
				return _Label3;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label3 = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbIPS_PlayFile {
			get {
				return _tbIPS_PlayFile;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbIPS_PlayFile = value;
			}
		}
		internal virtual System.Windows.Forms.Button btReconnect {
			get {
				return _btReconnect;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = btReconnect_Click;
				if ((_btReconnect != null)) {
					_btReconnect.Click -= value1;
				}
				_btReconnect = value;
				if ((_btReconnect != null)) {
					_btReconnect.Click += value1;
				}
			}
		}
		internal virtual System.Windows.Forms.Label Label7 {
			get {
				return _Label7;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label7 = value;
			}
		}
		internal virtual System.Windows.Forms.Label Label5 {
			get {
				return _Label5;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label5 = value;
			}
		}
		internal virtual System.Windows.Forms.Label Label6 {
			get {
				return _Label6;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_Label6 = value;
			}
		}
		internal virtual System.Windows.Forms.Label lbWatchDogTime {
			get {
				return _lbWatchDogTime;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbWatchDogTime = value;
			}
		}
		internal virtual System.Windows.Forms.TextBox tbWatchDogTime {
			get {
				return _tbWatchDogTime;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_tbWatchDogTime = value;
			}
		}
        internal virtual System.Windows.Forms.Timer Reconn_delay
        {
			get {
				return _Reconn_delay;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				System.EventHandler value1 = Reconn_delay_Tick;
				if ((_Reconn_delay != null)) {
					_Reconn_delay.Tick -= value1;
				}
				_Reconn_delay = value;
				if ((_Reconn_delay != null)) {
					_Reconn_delay.Tick += value1;
				}
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbIPS_RC {
			get {
				return _lbIPS_RC;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbIPS_RC = value;
			}
		}
		internal virtual System.Windows.Forms.ToolStripStatusLabel lbRC_Counter {
			get {
				return _lbRC_Counter;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set {
				_lbRC_Counter = value;
			}
		}
		public virtual SKYPE4COMLib.Skype oSkype {
			get {
				return _oSkype;
			}
			set {
				if (_oSkype != null) { _oSkype.AttachmentStatus -= pSkype_AttachmentStatus; _oSkype.CallStatus -= oSkype_CallStatus; _oSkype.MessageStatus -= oSkype_MessageStatus; _oSkype.OnlineStatus -= oSkype_OnlineStatus; _oSkype.SmsTargetStatusChanged -= oSkype_SmsTargetStatusChanged; }
				_oSkype = value;
				if (_oSkype != null) { _oSkype.AttachmentStatus += pSkype_AttachmentStatus; _oSkype.CallStatus += oSkype_CallStatus; _oSkype.MessageStatus += oSkype_MessageStatus; _oSkype.OnlineStatus += oSkype_OnlineStatus; _oSkype.SmsTargetStatusChanged += oSkype_SmsTargetStatusChanged; }
			}
		}
	}
	
}
