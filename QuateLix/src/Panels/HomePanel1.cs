/*
 * Builds a home screen that shows the computer's own drive beside a row of attached external
 * devices, each drawn as a gauge, and reports which source partition and which destination volume
 * are picked. Devices come from PridetecServer.WdDevices: AddWdDevices creates one DriveGauge per
 * device and records it in _apolloDrives, while UpdateSystemDrivePartitions offers the system
 * gauge only the fixed or removable drives those devices do not own. Selection runs through
 * UnlockAndSelectDriveButton, which may prompt to unlock or erase a locked drive, into
 * SelectDriveButton, which unchecks the other buttons, stores _selectedDriveButton and raises
 * DestinationDeviceChanged. OnShown builds everything and picks the first drive; later ecosystem,
 * power-resume and volume-label events rebuild it all through UpdateEcosystem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using QuateLix.Collections;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Panels
{
	public class HomePanel1 : GradientPanel
	{
		public delegate void DestinationDeviceChangedEventHandler(object sender, DestinationDeviceChangedEventArgs args);
		/// <summary>
		/// Raised with the chosen destination volume, or with null when no usable destination is
		/// selected.
		/// </summary>
		public event DestinationDeviceChangedEventHandler DestinationDeviceChanged;

		public delegate void SourceDeviceChangedEventHandler(object sender, SourceDeviceChangedEventArgs args);
		/// <summary>
		/// Raised by OnSystemPartitionChanged with a DriveInfo for the partition picked on the
		/// system gauge.
		/// </summary>
		public event SourceDeviceChangedEventHandler SourceDeviceChanged;

		/// <summary>
		/// One gauge per external device, keyed by the trimmed unique id of the device's first
		/// volume. UpdateEcosystem clears and refills it, and selection code walks it to find
		/// buttons by id or letter and to uncheck the buttons that are not selected.
		/// </summary>
		private Dictionary<string, DriveGauge> _apolloDrives = new Dictionary<string, DriveGauge>();
		/// <summary>
		/// Trimmed unique id of the first device in the reversed device list, used as the fallback
		/// selection. AddWdDevices leaves it unchanged when there are no devices, so after a
		/// rebuild the lookup in _apolloDrives simply fails if that device is gone.
		/// </summary>
		private String _firstDevice = String.Empty;

		private IContainer components;

		private NotificationLabel lblStatus;
		private InfoButton btnInfo;
		private QuateLix.Controls.ProgressBar progressBar1;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private FlowLayoutPanel flowLayoutPanel4;
		private Panel panel2;
		private EcoSystemPanel ecoSystem;
		private OnlinePanel onlinePanel1;
		private Button btnTallyDebug;
		private DriveGauge _systemDriveGauge;
		private Panel panel4;
		private PictureButton scrollRight;
		private PictureButton scrollLeft;
        /// <summary>
        /// Button of the current destination, or null. SelectDriveButton sets it. Callers set it to
        /// null before trying to restore a selection, so that a null afterwards means no match was
        /// found.
        /// </summary>
        private EcosystemDrive _selectedDriveButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer layout: panel4 holds the system gauge, the ecosystem strip, the online panel
		/// and the two scroll arrows, and the top row holds the progress bar and the status label.
		/// The Scroll handlers on ecoSystem and panel4 keep the arrow visibility and the gauge
		/// backgrounds in step.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HomePanel1));
			this.lblStatus = new QuateLix.Controls.NotificationLabel();
			this.onlinePanel1 = new QuateLix.Controls.OnlinePanel();
			this.progressBar1 = new QuateLix.Controls.ProgressBar();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.ecoSystem = new QuateLix.Controls.EcoSystemPanel();
			this._systemDriveGauge = new QuateLix.Controls.DriveGauge();
			this.btnInfo = new QuateLix.Controls.InfoButton();
			this.btnTallyDebug = new System.Windows.Forms.Button();
			this.panel4 = new System.Windows.Forms.Panel();
			this.scrollLeft = new QuateLix.Controls.PictureButton();
			this.scrollRight = new QuateLix.Controls.PictureButton();
			this.tableLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel4.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point(0, 5);
			this.lblStatus.Margin = new Padding(0,0,4,0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(66, 16);
			this.lblStatus.TabIndex = 10;
			this.lblStatus.Text = "Welcome";
			// 
			// onlinePanel1
			// 
			this.onlinePanel1.BackColor = System.Drawing.Color.Transparent;
			this.onlinePanel1.Location = new System.Drawing.Point(779, 122);
			this.onlinePanel1.Name = "onlinePanel1";
			this.onlinePanel1.SelectedDrive = null;
			this.onlinePanel1.Size = new System.Drawing.Size(174, 455);
			this.onlinePanel1.TabIndex = 34;
			this.onlinePanel1.RaiseStatusEvent += new System.EventHandler<PanelStatusEventArgs>(this.onlinePanel1_RaiseStatusEvent);
			// 
			// progressBar1
			// 
			this.progressBar1.Interval = 50;
			this.progressBar1.Location = new System.Drawing.Point(3, 7);
			this.progressBar1.Maximum = ((long)(100));
			this.progressBar1.Minimum = ((long)(0));
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(144, 11);
			this.progressBar1.Stepping = 2;
			this.progressBar1.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPoll;
			this.progressBar1.TabIndex = 29;
			this.progressBar1.TabStop = false;
			this.progressBar1.Value = ((long)(0));
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel4, 0, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(938, 37);
			this.tableLayoutPanel1.TabIndex = 31;
			// 
			// flowLayoutPanel4
			// 
			this.flowLayoutPanel4.BackColor = System.Drawing.Color.Transparent;
			this.flowLayoutPanel4.Controls.Add(this.panel1);
			this.flowLayoutPanel4.Controls.Add(this.panel2);
			this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel4.Location = new System.Drawing.Point(0, 3);
			this.flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.flowLayoutPanel4.Name = "flowLayoutPanel4";
			this.flowLayoutPanel4.Size = new System.Drawing.Size(935, 31);
			this.flowLayoutPanel4.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel1.Controls.Add(this.progressBar1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(150, 21);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Controls.Add(this.lblStatus);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(156, 3);
			this.panel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(70, 21);
			this.panel2.TabIndex = 32;
			// 
			// ecoSystem
			// 
			this.ecoSystem.BackColor = System.Drawing.Color.Transparent;
			this.ecoSystem.Location = new System.Drawing.Point(197, 0);
			this.ecoSystem.MinimumSize = new System.Drawing.Size(0, 520);
			this.ecoSystem.Name = "ecoSystem";
			this.ecoSystem.Size = new System.Drawing.Size(501, 545);
			this.ecoSystem.TabIndex = 33;
			this.ecoSystem.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
			// 
			// _systemDriveGauge
			// 
			this._systemDriveGauge.BackColor = System.Drawing.Color.Transparent;
			this._systemDriveGauge.DeviceUniqueId = null;
			this._systemDriveGauge.Location = new System.Drawing.Point(23, 0);
			this._systemDriveGauge.Margin = new System.Windows.Forms.Padding(0);
			this._systemDriveGauge.MinimumSize = new System.Drawing.Size(172, 520);
			this._systemDriveGauge.Name = "_systemDriveGauge";
			this._systemDriveGauge.Partition = "";
			this._systemDriveGauge.Size = new System.Drawing.Size(172, 545);
			this._systemDriveGauge.TabIndex = 0;
			// 
			// btnInfo
			// 
            this.btnInfo.BorderColor = System.Drawing.Color.DarkBlue;
            this.btnInfo.FocusRectangleEnabled = true;
            this.btnInfo.ForeColor = System.Drawing.Color.White;
			this.btnInfo.Image = null;
            this.btnInfo.ImageBorderColor = System.Drawing.Color.Chocolate;
            this.btnInfo.ImageBorderEnabled = true;
            this.btnInfo.ImageDropShadow = false;
			this.btnInfo.ImageFocused = null;
			this.btnInfo.ImageInactive = null;
			this.btnInfo.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageMouseOver")));
			this.btnInfo.ImageNormal = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageNormal")));
			this.btnInfo.ImagePressed = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImagePressed")));
            this.btnInfo.InnerBorderColor = System.Drawing.Color.LightGray;
            this.btnInfo.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
            this.btnInfo.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
			this.btnInfo.Location = new System.Drawing.Point(958, 6);
            this.btnInfo.OffsetPressedContent = true;
			this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
			this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
			// 
			// btnTallyDebug
			// 
			this.btnTallyDebug.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnTallyDebug.Location = new System.Drawing.Point(23, 674);
			this.btnTallyDebug.Name = "btnTallyDebug";
			this.btnTallyDebug.Size = new System.Drawing.Size(75, 23);
			this.btnTallyDebug.TabIndex = 36;
			this.btnTallyDebug.Text = "Tally (debug)";
			this.btnTallyDebug.UseVisualStyleBackColor = true;
			this.btnTallyDebug.Visible = false;
			this.btnTallyDebug.Click += new System.EventHandler(this.OnTallyDebug);
			// 
			// panel4
			// 
			this.panel4.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)));
			this.panel4.AutoScroll = true;
			this.panel4.AutoScrollMargin = new System.Drawing.Size(0, 6);
			this.panel4.BackColor = System.Drawing.Color.Transparent;
			this.panel4.Controls.Add(this.scrollLeft);
			this.panel4.Controls.Add(this.scrollRight);
			this.panel4.Controls.Add(this._systemDriveGauge);
			this.panel4.Controls.Add(this.onlinePanel1);
			this.panel4.Controls.Add(this.ecoSystem);
			this.panel4.Location = new System.Drawing.Point(4, 39);
			this.panel4.Margin = new System.Windows.Forms.Padding(0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(992, 619);
			this.panel4.TabIndex = 39;
			this.panel4.Scroll += new ScrollEventHandler(this.OnScrollWorkArea);
			// 
			// scrollLeft
			// 
			this.scrollLeft.AutoSize = true;
			this.scrollLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.scrollLeft.Location = new System.Drawing.Point(3, 39);
			this.scrollLeft.Name = "scrollLeft";
			this.scrollLeft.Normal = QuateLix.Properties.Resources.AreaScrollArrow_Left_Normal;
			this.scrollLeft.Pressed = QuateLix.Properties.Resources.AreaScrollArrow_Left_Pressed;
			this.scrollLeft.Rollover = QuateLix.Properties.Resources.AreaScrollArrow_Left_Rollover;
			this.scrollLeft.Size = new System.Drawing.Size(18, 24);
			this.scrollLeft.TabIndex = 36;
			this.scrollLeft.Visible = false;
			this.scrollLeft.Click += new System.EventHandler(this.OnScrollLeft);
			// 
			// scrollRight
			// 
			this.scrollRight.AutoSize = true;
			this.scrollRight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.scrollRight.Location = new System.Drawing.Point(700, 39);
			this.scrollRight.Name = "scrollRight";
			this.scrollRight.Normal = QuateLix.Properties.Resources.AreaScrollArrow_Right_Normal;
			this.scrollRight.Pressed = QuateLix.Properties.Resources.AreaScrollArrow_Right_Pressed;
			this.scrollRight.Rollover = QuateLix.Properties.Resources.AreaScrollArrow_Right_Rollover;
			this.scrollRight.Size = new System.Drawing.Size(18, 24);
			this.scrollRight.TabIndex = 35;
			this.scrollRight.Visible = false;
			this.scrollRight.Click += new System.EventHandler(this.OnScrollRight);
			// 
			// HomePanel1
			// 
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.btnTallyDebug);
			this.Controls.Add(this.btnInfo);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "HomePanel1";
			this.Size = new System.Drawing.Size(998, 710);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel4.ResumeLayout(false);
			this.flowLayoutPanel4.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Orders devices by the trimmed unique id of their first volume. Every device compared
		/// must have at least one volume, because index 0 is read.
		/// </summary>
		public class WDDeviceUniqueIdAscending : IComparer<WDDevice>
		{
			public int Compare(WDDevice x, WDDevice y)
			{
				return x[0].DeviceUniqueIdTrimmed.CompareTo(y[0].DeviceUniqueIdTrimmed);
			}
		}

		public HomePanel1()
		{
			InitializeComponent();

			// Scrolling is enabled only when the panel is shorter than 680 pixels. At the designer
			// height of 710 it is off.
			this.panel4.AutoScroll = this.Height < 680;

			lblStatus.Text = LocaleMgr.LookupStringResource("HOME_NOTIFICATION_WELCOME");

			// The handlers may be called on other threads, so each one reposts itself to the UI
			// thread before touching controls.
			TallyManager.Instance.TallyStarted += new EventHandler<EventArgs>(OnTallyStarted);
			TallyManager.Instance.TallyCompleted += new EventHandler<EventArgs>(OnTallyCompleted);
		}

		public override void InformDeviceChanged()
		{
			// Rebuilds the system gauge's partition list while passing in the current partition,
			// so the user's choice is kept when it still exists.
			UpdateSystemDrivePartitions(_systemDriveGauge.Partition);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Uses the same 680-pixel threshold as the constructor, so resizing turns scrolling on
			// or off.
			this.panel4.AutoScroll = this.Height < 680;
		}

		/// <summary>
		/// Subscribes to ecosystem changes and builds the gauges. It then picks the initial
		/// destination: first the drive named by the DRIVE command-line argument, else the first
		/// device, else none. Finally it syncs the tally status.
		/// </summary>
		public void OnShown()
		{
			Refresh();

            PridetecServer.EcoSystemChanged += new EcoSystemChangedEventHandler(OnEcoSystemChanged);
			CreateEcosystem();

			// Cleared so the null test below shows whether the command-line lookup led to a
			// selection. The lookup only checks a button; the actual selection happens through
			// OnWdDeviceChanged when that button reports CheckedChanged.
			_selectedDriveButton = null;

			SelectDriveButtonByDriveLetter(CommandLineArgumentsMgr.Lookup("DRIVE"));

			if (_selectedDriveButton == null)
			{
				DriveGauge gauge;

				if (_apolloDrives.TryGetValue(_firstDevice, out gauge))
				{
					UnlockAndSelectDriveButton(gauge.DriveButton);
				}
				else
				{
					SelectDriveButton(null);
				}
			}
			OnSetTally();
		}

		private void CreateEcosystem()
		{
			// Device gauges are added first so that UpdateSystemDrivePartitions can leave their
			// drive letters out of the system gauge's list.
			AddWdDevices();

			_systemDriveGauge.DriveButton.Picture = ComputerMgr.IsLaptop() ? EcosystemDrive.PictureType.Laptop : EcosystemDrive.PictureType.Desktop;
			_systemDriveGauge.DriveButton.DriveType = ValraVexTypes.Unknown;
			_systemDriveGauge.DriveButton.Text = ComputerMgr.ComputerName;
			_systemDriveGauge.DriveButton.Checked = true;
			// The computer's own button is shown checked and disabled, so the user cannot toggle
			// it like a device button.
			_systemDriveGauge.DriveButton.Enabled = false;

			DiskGaugeContent.DiskGaugeContentStyle forContent = DiskGaugeContent.DiskGaugeContentStyle.SourceContent;

			// Two categories are marked as excluded from backup and each is followed by a spacer;
			// the six categories after them use the source-content style.
			_systemDriveGauge.Gauge.AddContent("3240F0E8-632C-405A-B9E1-FF66E92A096A", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_RETRIEVED"), DiskGaugeContent.DiskGaugeContentStyle.ExcludeFromBackup);
			_systemDriveGauge.Gauge.AddSpacer();
			_systemDriveGauge.Gauge.AddContent("0CDC103E-20E6-4708-A44C-240DF68A0C71", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_SYSTEM"), DiskGaugeContent.DiskGaugeContentStyle.ExcludeFromBackup);
			_systemDriveGauge.Gauge.AddSpacer();
			_systemDriveGauge.Gauge.AddContent("5DE283E7-7E31-4c19-800A-0EDF9CEE3664", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_PICTURES"), forContent);
			_systemDriveGauge.Gauge.AddContent("31E2B3F1-CE1B-47A5-A8FF-48D48B6EB3F6", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_OTHER"), forContent);
			_systemDriveGauge.Gauge.AddContent("891FD160-92B3-4c13-BCDB-6688053906FF", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MUSIC"), forContent);
			_systemDriveGauge.Gauge.AddContent("631E23D7-B381-44d5-8201-4204FE508CF3", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MOVIES"), forContent);
			_systemDriveGauge.Gauge.AddContent("64922E64-4C9A-45BC-BC84-B889FC50553C", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MAIL"), forContent);
			_systemDriveGauge.Gauge.AddContent("F3BC90B5-6F14-41D3-ABAB-35BD837B3B6B", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_DOCUMENTS"), forContent);

			// Unlike the device gauges, which each get their own controller, the system gauge uses
			// the backup engine's shared tally-totals controller.
			_systemDriveGauge.Gauge.Controller = BackupEngine.TallyTotalsController;

			// With an empty selection and the designer's empty Partition, the comparison finds no
			// change. The empty partition then falls back to the system drive root, for example
			// "C:\".
			UpdateSystemDrivePartitions(string.Empty);
		}

		private void UpdateSystemDrivePartitions(string select)
		{
			// Detached while Partitions and Partition are reassigned so that
			// OnSystemPartitionChanged, and with it SourceDeviceChanged, is not triggered by those
			// assignments.
			_systemDriveGauge.PartitionChanged -= new EventHandler<PartitionChangedEventArgs>(this.OnSystemPartitionChanged);

			List<string> wdRoots = new List<string>();
			foreach (KeyValuePair<string, DriveGauge> pair in _apolloDrives)
			{
				WDDevice device = (pair.Value.Tag as WDDevice);
				if (device != null)
				{
					for (int volume = 0; volume < device.NumberOfVolumes; volume++)
					{
						if (!device[volume].DriveLetter.Equals('?'))
						{
							// A root is the letter, the volume separator and the directory
							// separator, so 'e' becomes "E:\". A letter of '?' marks a volume that
							// has no drive letter.
							wdRoots.Add(String.Format("{0}{1}{2}", device[volume].DriveLetter.ToString().ToUpper(), Path.VolumeSeparatorChar, Path.DirectorySeparatorChar));
						}
					}
				}
			}
			// BinarySearch below needs a sorted list. Both sides are uppercased, so the default
			// comparer used by the search agrees with this ordering.
			wdRoots.Sort(StringComparer.InvariantCultureIgnoreCase);


			List<DriveInfo> driveInfos = new List<DriveInfo>();
			foreach (DriveInfo info in DriveInfo.GetDrives())
			{
				// Only removable and fixed drives are kept; every other drive type is skipped.
				switch (info.DriveType)
				{
					case DriveType.Removable:
					case DriveType.Fixed:
						break;
					default:
						continue;
				}
				string root = String.Format("{0}{1}{2}", info.Name[0].ToString().ToUpper(), Path.VolumeSeparatorChar, Path.DirectorySeparatorChar);
				int index = wdRoots.BinarySearch(root);

				// A negative index means the root does not belong to any external device. Such
				// drives are still dropped when their letter is A or B, or when they are not
				// ready.
				if (index < 0)
				{
					switch (info.Name[0])
					{
						case 'A':
						case 'B':
						case 'a':
						case 'b':
							continue;
					}
					if (info.IsReady)
					{
						driveInfos.Add(info);
					}
				}
			}

			// Remembered before reassignment so a real change of partition can be detected
			// afterwards.
			string current = _systemDriveGauge.Partition;

			_systemDriveGauge.Partitions = driveInfos.ToArray();
			_systemDriveGauge.Partition = select;
			_systemDriveGauge.PartitionChanged += new EventHandler<PartitionChangedEventArgs>(this.OnSystemPartitionChanged);

			// The comparison ignores case, so "c:\" against "C:\" counts as unchanged and the
			// gauge is not cleared.
			if (string.Compare(current, select, true) != 0)
			{
				_systemDriveGauge.Gauge.Clear();
				_systemDriveGauge.OnPartitionChanged();
			}

			// When no partition is selected, the gauge falls back to the root of the drive that
			// holds Environment.SystemDirectory.
			if (string.IsNullOrEmpty(_systemDriveGauge.Partition))
			{
				_systemDriveGauge.Gauge.Clear();
				_systemDriveGauge.Partition = string.Format("{0}{1}{2}", GetSystemDrive().Name[0].ToString().ToUpper(), Path.VolumeSeparatorChar, Path.DirectorySeparatorChar);
			}
		}

		/// <summary>
		/// Rebuilds every device gauge under a lock on ecoSystem, which OnVisibleChanged also
		/// takes. It saves the selected device's id before clearing, re-adds the devices, refreshes
		/// the system list, and then restores the selection by id, falling back to the first device
		/// or to none.
		/// </summary>
		private void UpdateEcosystem()
		{
			lock (ecoSystem)
			{
				string uniqueId = _selectedDriveButton != null ? _selectedDriveButton.Gauge.DeviceUniqueId : string.Empty;

				ecoSystem.Controls.Clear();
				_apolloDrives.Clear();

				// Arrow visibility is set here for the emptied strip and set again by AddWdDevices
				// once the gauges are back.
				this.scrollRight.Visible = ecoSystem.CanScrollRight;
				this.scrollLeft.Visible = ecoSystem.CanScrollLeft;

				AddWdDevices();

				UpdateSystemDrivePartitions(_systemDriveGauge.Partition);

				_selectedDriveButton = null;

				SelectDriveButtonByUniqueId(uniqueId);

				if (_selectedDriveButton == null)
				{
					DriveGauge gauge;

					if (_apolloDrives.TryGetValue(_firstDevice, out gauge))
					{
						UnlockAndSelectDriveButton(gauge.DriveButton);
					}
					else
					{
						SelectDriveButton(null);
					}
				}
			}
		}

		/// <summary>
		/// Checks every volume's trimmed id, although the dictionary keys use only volume 0, and
		/// stops at the first match. An empty id skips the search. Only the button's Checked state
		/// is set; selection follows through CheckedChanged.
		/// </summary>
		private void SelectDriveButtonByUniqueId(string uniqueId)
		{
			if (uniqueId != "")
			{
				bool found = false;
				foreach (KeyValuePair<string, DriveGauge> pair in _apolloDrives)
				{
					WDDevice device = pair.Value.Tag as WDDevice;
					if (device != null)
					{
						for (int i = 0; i < device.NumberOfVolumes; i++)
						{
							if (device[i].DeviceUniqueIdTrimmed.Equals(uniqueId))
							{
								pair.Value.DriveButton.Checked = true;
								found = true;
								break;
							}
						}
					}
					if (found) break;
				}
			}
		}

		/// <summary>
		/// Only the first character of the argument is compared, ignoring case, so "e:" matches a
		/// volume with letter 'E'. The gauge's partition is set to that volume's root before
		/// checking, so the selection lands on that volume rather than on the first one.
		/// </summary>
		private void SelectDriveButtonByDriveLetter(string driveLetter)
		{
			if (driveLetter != null && driveLetter.Length > 0)
			{
				bool found = false;
				foreach (KeyValuePair<string, DriveGauge> pair in _apolloDrives)
				{
					WDDevice device = (pair.Value.Tag as WDDevice);
					for (int i = 0; i < device.NumberOfVolumes; i++)
					{
						if (String.Compare(device[i].DriveLetter.ToString(), driveLetter[0].ToString(), true) == 0)
						{
							pair.Value.Partition = String.Format("{0}{1}{2}", device[i].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar);
							pair.Value.DriveButton.Checked = true;
							found = true;
							break;
						}
					}
					if (found) break;
				}
			}
		}

		/// <summary>
		/// Returns the first volume of the selected device, not the volume of the partition
		/// currently chosen on the gauge.
		/// </summary>
		private ValraVex GetSelectedDrive()
		{
			ValraVex result = null;

			if (_selectedDriveButton != null)
			{
				WDDevice device = _selectedDriveButton.Gauge.Tag as WDDevice;
				if (device != null && device.NumberOfVolumes > 0)
				{
					result = device[0];
				}
			}
			return result;
		}

		#region Node Handler Methods

		/// <summary>
		/// The event may arrive on a worker thread, so it is reposted to the UI thread; it is
		/// ignored once the panel is disposed.
		/// </summary>
		private void OnEcoSystemChanged(object sender, EcoSystemChangedEventArgs e)
		{
			if (!IsDisposed)
			{
				if (InvokeRequired)
				{
					// Invoke handler on the UI thread.
					BeginInvoke(new System.EventHandler<EcoSystemChangedEventArgs>(OnEcoSystemChanged), new object[] { sender, e });
					return;
				}
				UpdateEcosystem();
			}
		}

		#endregion

		/// <summary>
		/// Picks the first fixed drive whose root prefixes the system directory, for example "C:\"
		/// for "C:\Windows\system32". It returns null when no drive matches.
		/// </summary>
		private DriveInfo GetSystemDrive()
		{
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (drive.DriveType == DriveType.Fixed && Environment.SystemDirectory.StartsWith(drive.Name))
				{
					return drive;
				}
			}
			return null;
		}

		private WDDeviceCollection GetWdDevices()
		{
			return PridetecServer.WdDevices;
		}

		/// <summary>
		/// Raises SourceDeviceChanged first, then points the gauge at the new source and
		/// recalculates its totals.
		/// </summary>
		private void OnSystemPartitionChanged(object sender, PartitionChangedEventArgs e)
		{
			DriveGauge driveGauge = sender as DriveGauge;
			if (driveGauge != null)
			{
				if (SourceDeviceChanged != null)
				{
					SourceDeviceChanged(this, new SourceDeviceChangedEventArgs(new DriveInfo(e.Name)));
				}

				driveGauge.Gauge.SourceDevice = e.Name;

				driveGauge.Gauge.UpdateTotals();
			}
		}

		/// <summary>
		/// Asks the backup engine for instances on the gauge's partition. Each key is XML with
		/// Machine and Volume nodes, and only keys whose Machine matches this computer name,
		/// ignoring case, are used. Plans registered on this system are grouped by category, and
		/// the selected ones become watch plans on a fresh progress event given to the controller.
		/// </summary>
		private void UpdateGaugeContent(DriveGauge driveGauge)
		{
			WaitCursor wc = new WaitCursor();
			Dictionary<string, List<String>> providers = new Dictionary<string, List<string>>();
			BackupEngine.Instance.VolumeInstances(driveGauge.Partition, ref providers);

			// Case-insensitive keys, so category ids that differ only in case share one list.
			Dictionary<string, List<String>> plansOnSystem = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);


			foreach (KeyValuePair<string, List<string>> pair in providers)
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, LoadXml does not fetch external DTDs or entities.
				doc.XmlResolver = null;
				doc.LoadXml(pair.Key);
				string computerName = string.Empty;
				string volumeName = string.Empty;
				XmlNodeList nodes = doc.SelectNodes("/Root/Machine");
				foreach (XmlNode tag in nodes)
				{
					// If several Machine nodes exist, the last one wins; the same holds for Volume
					// below.
					computerName = tag.InnerText;
				}
				nodes = doc.SelectNodes("/Root/Volume");
				foreach (XmlNode tag in nodes)
				{
					volumeName = tag.InnerText;
				}

				if (string.Compare(computerName, ComputerMgr.ComputerName, true) == 0)
				{
					foreach (string id in pair.Value)
					{
						string providerId = BackupEngine.Instance.ProviderID(driveGauge.Partition, id);
						if (BackupEngine.Instance.PlanOnSystem(providerId))
						{
							string categoryId = BackupEngine.Instance.CategoryID(driveGauge.Partition, id);
							if (!plansOnSystem.ContainsKey(categoryId))
							{
								plansOnSystem.Add(categoryId, new List<string>());
							}
							plansOnSystem[categoryId].Add(id);
						}
					}
				}
			}

			{
				GartelixViewControllerEvents progressEvent = new Gartelix.GartelixViewControllerEvents();
				progressEvent.BackupDevice = driveGauge.Partition;
				driveGauge.Gauge.Controller.Reset();
				driveGauge.Gauge.ClearWatchPlan();
				foreach (KeyValuePair<string, List<string>> categoryPair in plansOnSystem)
				{
					List<string> planIdList = categoryPair.Value;
					foreach (string id in planIdList)
					{
						if (BackupEngine.Instance.GetSelected(id))
						{
							progressEvent.AddWatchPlanAndCategory(id, categoryPair.Key);
							driveGauge.Gauge.SetWatchPlan(categoryPair.Key, id);
						}
					}
				}
				driveGauge.Gauge.Clear();
				// Adds a watch plan that uses the same id for category and plan; it is the id of
				// the first content entry that AddWdDevice adds.
				driveGauge.Gauge.SetWatchPlan("3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2", "3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2");
				driveGauge.Gauge.SetWatchEvents();
				driveGauge.Gauge.Controller.BackupViewProgress = progressEvent;
			}
		}

		/// <summary>
		/// Records the new backup device on the gauge. If the controller's progress event tracks
		/// another partition, ignoring case, it is retargeted and the content is rebuilt. For a
		/// checked button, the volume whose root matches the partition is raised as the
		/// destination; the last match wins, and nothing is raised when none matches.
		/// </summary>
		private void OnDestinationPartitionChanged(object sender, PartitionChangedEventArgs e)
		{
			DriveGauge driveGauge = sender as DriveGauge;

			if (driveGauge != null)
			{
				driveGauge.Gauge.BackupDevice = e.Name;

				if (driveGauge.Gauge.Controller.BackupViewProgress != null && String.Compare(driveGauge.Gauge.Controller.BackupViewProgress.BackupDevice, driveGauge.Partition, true) != 0)
				{
					driveGauge.Gauge.Controller.BackupViewProgress.BackupDevice = driveGauge.Partition;
					UpdateGaugeContent(driveGauge);
				}

				if (driveGauge.DriveButton.Checked)
				{
					WDDevice device = driveGauge.Tag as WDDevice;
					ValraVex drive = null;
					string letter = driveGauge.Partition;
					for (int volume = 0; volume < device.NumberOfVolumes; volume++)
					{
						if (string.Compare(String.Format("{0}{1}{2}", device[volume].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar), letter, true) == 0)
						{
							drive = device[volume];
						}
					}

					if (DestinationDeviceChanged != null && drive != null)
					{
						DestinationDeviceChanged(this, new DestinationDeviceChangedEventArgs(drive));
					}
				}
			}

		}

		/// <summary>
		/// Waits 100 ms, then fetches the device again by its first volume's serial number,
		/// replacing the parameter, and returns if the device is no longer present. The partition
		/// list is rebuilt with the handler detached, and the previous partition is reapplied.
		/// </summary>
		private void UpdateWdDevice(WDDevice device, DriveGauge driveGauge)
		{
			System.Threading.Thread.Sleep(100);

			WDDeviceCollection devices = GetWdDevices();

			if (!devices.TryGetValue(device[0].SerialNumber, out device))
			{
				return;
			}

			List<DriveInfo> partitions = new List<DriveInfo>();

			for (int volume = 0; volume < device.NumberOfVolumes; volume++)
			{
				if (!device[volume].DriveLetter.Equals('?'))
				{
					partitions.Add(new DriveInfo(string.Format("{0}{1}{2}", device[volume].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar)));
				}
			}

			driveGauge.Tag = device;

			driveGauge.PartitionChanged -= new EventHandler<PartitionChangedEventArgs>(this.OnDestinationPartitionChanged);
			string current = driveGauge.Partition;
			driveGauge.Partitions = partitions.ToArray();
			driveGauge.Partition = current;
			driveGauge.PartitionChanged += new EventHandler<PartitionChangedEventArgs>(this.OnDestinationPartitionChanged);

			if (string.IsNullOrEmpty(driveGauge.Partition))
			{
				driveGauge.Gauge.Clear();
				// Same system-drive fallback as the system gauge uses when no partition is left.
				driveGauge.Partition = string.Format("{0}{1}{2}", GetSystemDrive().Name[0].ToString().ToUpper(), Path.VolumeSeparatorChar, Path.DirectorySeparatorChar);
			}
		}

		/// <summary>
		/// Does nothing for a device whose first-volume id is already present. Otherwise it builds
		/// a gauge with the same six source categories as the system gauge, an excluded versions
		/// category and its own BackupViewController, then adds the gauge to the strip and the map.
		/// </summary>
		private void AddWdDevice(WDDevice device)
		{
			if (!_apolloDrives.ContainsKey(device[0].DeviceUniqueIdTrimmed))
			{
				List<DriveInfo> partitions = new List<DriveInfo>();

				for (int volume = 0; volume < device.NumberOfVolumes; volume++)
				{
					if (!device[volume].DriveLetter.Equals('?'))
					{
						partitions.Add(new DriveInfo(string.Format("{0}{1}{2}", device[volume].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar)));
					}
				}

				DriveGauge driveGauge = new DriveGauge();
				driveGauge.DeviceUniqueId = device[0].DeviceUniqueIdTrimmed;
				System.Console.WriteLine(driveGauge.DeviceUniqueId);
				driveGauge.Tag = device;

				driveGauge.DriveButton.Picture = EcosystemDrive.PictureType.Drive;
				driveGauge.DriveButton.DriveType = device[0].DriveType;
				driveGauge.DriveButton.Text = device[0].ToString();
				driveGauge.DriveButton.Gauge = driveGauge;

				DiskGaugeContent.DiskGaugeContentStyle forContent = DiskGaugeContent.DiskGaugeContentStyle.SourceContent;

				driveGauge.Gauge.AddContent("3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_VERSIONS"), DiskGaugeContent.DiskGaugeContentStyle.ExcludeFromBackup);
				driveGauge.Gauge.AddSpacer();
				driveGauge.Gauge.AddContent("5DE283E7-7E31-4c19-800A-0EDF9CEE3664", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_PICTURES"), forContent);
				driveGauge.Gauge.AddContent("31E2B3F1-CE1B-47A5-A8FF-48D48B6EB3F6", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_OTHER"), forContent);
				driveGauge.Gauge.AddContent("891FD160-92B3-4c13-BCDB-6688053906FF", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MUSIC"), forContent);
				driveGauge.Gauge.AddContent("631E23D7-B381-44d5-8201-4204FE508CF3", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MOVIES"), forContent);
				driveGauge.Gauge.AddContent("64922E64-4C9A-45BC-BC84-B889FC50553C", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_MAIL"), forContent);
				driveGauge.Gauge.AddContent("F3BC90B5-6F14-41D3-ABAB-35BD837B3B6B", LocaleMgr.LookupStringResource("BACKUP_CATEGORY_DOCUMENTS"), forContent);

				BackupViewController controller = new BackupViewController();
				driveGauge.Gauge.Controller = controller;

				driveGauge.DriveButton.CheckedChanged += new System.EventHandler<EventArgs>(this.OnWdDeviceChanged);

				// Docked left and brought to the front, so each new gauge sits to the right of the
				// ones added before it.
				driveGauge.Dock = DockStyle.Left;
				ecoSystem.Controls.Add(driveGauge);
				driveGauge.BringToFront();

				// A locked drive is flagged as locked even if it has no partitions; the
				// unpartitioned flag is set only for unlocked drives.
				if (device[0].IsDriveLocked)
				{
					driveGauge.Gauge.DriveLocked = true;
				}
				else if (partitions.Count == 0)
				{
					driveGauge.Gauge.DriveUnpartitioned = true;
				}

				// Attached before the partitions and the first partition are assigned, so any
				// PartitionChanged raised by those assignments reaches
				// OnDestinationPartitionChanged.
				driveGauge.PartitionChanged += new EventHandler<PartitionChangedEventArgs>(this.OnDestinationPartitionChanged);
				driveGauge.Partitions = partitions.ToArray();

				if (partitions.Count > 0)
				{
					driveGauge.Partition = String.Format("{0}{1}{2}", partitions[0].Name[0], Path.VolumeSeparatorChar, Path.DirectorySeparatorChar);
				}

				UpdateGaugeContent(driveGauge);

				// Added last, so lookups never see a gauge that is only partly set up.
				_apolloDrives.Add(driveGauge.DeviceUniqueId, driveGauge);
			}
		}

		/// <summary>
		/// Adds devices in the reverse order of the collection, and the first of the reversed list
		/// becomes _firstDevice. Reading index 0 requires that device to have at least one volume.
		/// </summary>
		private void AddWdDevices()
		{
			WDDeviceCollection devices = GetWdDevices();

			List<WDDevice> devicesList = new List<WDDevice>(devices.Values);
            devicesList.Reverse();
                if (devicesList.Count > 0)
                {
                    _firstDevice = devicesList[0][0].DeviceUniqueIdTrimmed;
                }
                foreach (WDDevice device in devicesList)
                {
                    AddWdDevice(device);
                }

			this.scrollRight.Visible = ecoSystem.CanScrollRight;
			this.scrollLeft.Visible = ecoSystem.CanScrollLeft;
		}

		/// <summary>
		/// Reacts only when a button becomes checked; unchecking is ignored here because
		/// SelectDriveButton handles clearing the other buttons.
		/// </summary>
		private void OnWdDeviceChanged(object sender, System.EventArgs e)
		{
			EcosystemDrive driveButton = sender as EcosystemDrive;
			if (driveButton.Checked)
			{
				UnlockAndSelectDriveButton(driveButton);
			}
		}

		/// <summary>
		/// Starts from the device's first volume and replaces it with the volume whose root matches
		/// the gauge's partition, ignoring case. For example, partition "f:\" selects the volume
		/// with letter 'F'. A null gauge gives null.
		/// </summary>
		private ValraVex GetDriveFromGauge(DriveGauge driveGauge)
		{
			ValraVex selected = null;

			if (driveGauge != null)
			{
				WDDevice device = driveGauge.Tag as WDDevice;
				selected = device[0];
				string letter = driveGauge.Partition;
				for (int volume = 0; volume < device.NumberOfVolumes; volume++)
				{
					if (string.Compare(String.Format("{0}{1}{2}", device[volume].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar), letter, true) == 0)
					{
						selected = device[volume];
						break;
					}
				}
			}
			return selected;
		}

		/// <summary>
		/// For a locked drive, this restores a minimized window and shows the unlock dialog; an
		/// exception from the dialog counts as Abort. Anything other than OK unchecks the button,
		/// and Abort also offers to erase the drive. A confirmed erase rebuilds the ecosystem and
		/// returns without selecting. After a cancel, SelectDriveButton still runs but rejects the
		/// locked gauge, which yields no selection.
		/// </summary>
		private void UnlockAndSelectDriveButton(EcosystemDrive driveButton)
		{
			TabbedForm result = (TabbedForm)WindowUtilities.GetParentForm(this);

			try
			{
				if (driveButton != null)
				{
					DriveGauge gauge = driveButton.Gauge;

					ValraVex drive = GetDriveFromGauge(gauge);

					if (drive != null && drive.IsDriveLocked)
					{
						gauge.Gauge.DriveLocked = true;

						if (result.WindowState == FormWindowState.Minimized)
						{
							result.ShowWindow();
						}

						DialogResult dr;
						try
						{
							UnlockDlg dlg = new UnlockDlg(drive);
							dlg.Owner = result;
							dr = dlg.ShowDialog(result);
						}
						catch
						{
							dr = DialogResult.Abort;
						}

						if (dr != DialogResult.OK)
						{
							driveButton.Checked = false;
							if (dr == DialogResult.Abort)
							{
								EraseDriveDlg eraseDriveDlg = new EraseDriveDlg(drive);
								eraseDriveDlg.Owner = result;
								if (eraseDriveDlg.ShowDialog(result) == DialogResult.OK)
								{
									UpdateEcosystem();
									return;
								}
							}
						}
						else if (dr == DialogResult.OK)
						{
							gauge.Gauge.DriveLocked = false;
						}
					}
				}
				SelectDriveButton(driveButton);
			}
			catch (Exception ee)
			{
				// On failure it logs the error, restarts the named pipes, re-enables drive polling
				// and clears the selection.
				ApplicationLog.Instance.LogEvent(ee);
				PridetecServer.RestartNamedPipes();
				PridetecServer.IsDrivePollingDisabled = false;
				SelectDriveButton(null);
			}
		}

		private void SelectDriveButton(EcosystemDrive driveButton)
		{
			// Proceeds only for a different button, or for null, so clearing the selection is
			// always reported again.
			if ((driveButton != _selectedDriveButton) || (driveButton == null))
			{
				ValraVex drive = null;
				if (driveButton != null)
				{
					DriveGauge gauge = driveButton.Gauge;
					WDDevice device = driveButton.Gauge.Tag as WDDevice;

					// A gauge with no partitions waits 100 ms and rebuilds its partition list from
					// a fresh device lookup by serial number.
					if (gauge.PartitionCount <= 0)
					{
						System.Threading.Thread.Sleep(100);

						WDDeviceCollection devices = GetWdDevices();

						if (devices.TryGetValue(device[0].SerialNumber, out device))
						{
							List<DriveInfo> partitions = new List<DriveInfo>();

							for (int volume = 0; volume < device.NumberOfVolumes; volume++)
							{
								if (!device[volume].DriveLetter.Equals('?'))
								{
									partitions.Add(new DriveInfo(string.Format("{0}{1}{2}", device[volume].DriveLetter, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar)));
								}
							}
							gauge.Partitions = partitions.ToArray();
						}
					}

					// A locked gauge, or one that still has no partitions, is treated as no
					// selection.
					if (gauge.Gauge.DriveLocked || gauge.PartitionCount <= 0)
					{
						driveButton = null;
					}

					if (driveButton != null)
					{
						if (string.IsNullOrEmpty(driveButton.Gauge.Partition))
						{
							driveButton.Gauge.SelectFirstPartition();
						}

						driveButton.Checked = true;
						driveButton.Gauge.OnPartitionChanged();

						drive = GetDriveFromGauge(gauge);
					}
				}
				foreach (KeyValuePair<string, DriveGauge> pair in _apolloDrives)
				{
					// When driveButton is null, no button equals it, so every button is unchecked.
					if (!pair.Value.DriveButton.Equals(driveButton))
					{
						pair.Value.DriveButton.Checked = false;
					}
				}

				_selectedDriveButton = driveButton;

				if (DestinationDeviceChanged != null)
				{
					// Listeners get null both when nothing is selected and when the resolved
					// volume has no drive letter.
					if (driveButton == null || ((drive != null) && (drive.DriveLetter.Equals('?'))))
					{
						DestinationDeviceChanged(this, new DestinationDeviceChangedEventArgs(null));
					}
					else
					{
						DestinationDeviceChanged(this, new DestinationDeviceChangedEventArgs(drive));
					}
				}

				onlinePanel1.SelectedDrive = drive;
			}
		}

		private void btnInfo_Click(object sender, System.EventArgs e)
		{
			Form parent = WindowUtilities.GetParentForm(this);

			DisplayInfoWindow(parent, "HOME_INFO_TOPIC_FP_HOME", "HOME_INFO_URL_FP_HOME");
		}


		/// <summary>
		/// While a tally runs, the label shows the finding-files message with the progress bar;
		/// otherwise it shows the welcome text and hides the bar. The label colour is reset in both
		/// cases.
		/// </summary>
		private void OnSetTally()
		{
			bool tallying = TallyManager.Instance.IsPerformingTally;
			lblStatus.ForeColor = Colors.TextColor;
			lblStatus.Text = tallying ? LocaleMgr.LookupStringResource("HOME_NOTIFICATION_FINDINGFILES") : LocaleMgr.LookupStringResource("HOME_NOTIFICATION_WELCOME");

			progressBar1.Visible = tallying;
		}

		private void OnTallyStarted(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				// Invoke handler on the UI thread.
				BeginInvoke(new System.EventHandler<EventArgs>(OnTallyStarted), new object[] { sender, e });
				return;
			}
			// Updates are skipped when the control has no window handle.
			if (IsHandleCreated)
			{
				OnSetTally();
			}
		}

		private void OnTallyCompleted(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				// Invoke handler on the UI thread.
				BeginInvoke(new System.EventHandler<EventArgs>(OnTallyCompleted), new object[] { sender, e });
				return;
			}
			if (IsHandleCreated)
			{
				OnSetTally();
			}
		}

		/// <summary>
		/// Errors are shown in the warning colour. Any message hides the progress bar.
		/// </summary>
		private void OnPanelStatusMessage(object sender, PanelStatusEventArgs args)
		{
			if (args.IsError)
			{
				lblStatus.ForeColor = Colors.WarningColor;
			}
			else
			{
				lblStatus.ForeColor = Colors.TextColor;
			}

			progressBar1.Visible = false;
			lblStatus.Text = args.Message;
		}

		/// <summary>
		/// Applies the new label to the first volume of the selected device, then rebuilds all the
		/// gauges.
		/// </summary>
		public override void DriveVolumeNameChanged(char driveLetter, string volumeName)
		{
			ValraVex selected = GetSelectedDrive();
			if (selected != null)
			{
				selected.VolumeLabel = volumeName;
			}
			UpdateEcosystem();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Takes the same lock as UpdateEcosystem and turns view updates on or off for the
			// shared controller and each device controller. It iterates over a copy because
			// DoEvents can run handlers on this thread, and the lock does not block them, which
			// may rebuild _apolloDrives. All exceptions are swallowed.
			lock (ecoSystem)
			{
				try
				{
					BackupEngine.TallyTotalsController.UpdateViews = Visible;

					foreach (KeyValuePair<string, DriveGauge> pair in new List<KeyValuePair<string, DriveGauge>>(_apolloDrives))
					{
						if (pair.Value.Gauge.Controller != null)
						{
							Application.DoEvents();
							pair.Value.Gauge.Controller.UpdateViews = Visible;
						}
					}

					if (Visible)
					{
						if (_selectedDriveButton != null)
						{
							// On becoming visible, the selected gauge's content is rebuilt before
							// the shared controller is notified.
							UpdateGaugeContent(_selectedDriveButton.Gauge);
						}

						BackupEngine.TallyTotalsController.DoNotify();
					}
				}
				catch { }
			}
		}

		private void onlinePanel1_RaiseStatusEvent(object sender, PanelStatusEventArgs e)
		{
			// Copies the message and error flag into new arguments before showing them.
			PanelStatusEventArgs args = new PanelStatusEventArgs(e.Message, e.IsError);
			OnPanelStatusMessage(sender, args);
		}

		public override void HandlePowerBroadcast(int broadcastType)
		{
			const int PBT_APMRESUMEAUTOMATIC = 0x0012;

			switch (broadcastType)
			{
				// Rebuilds the ecosystem after the system resumes automatically from sleep,
				// because attached devices may have changed meanwhile.
				case PBT_APMRESUMEAUTOMATIC:
					UpdateEcosystem();
					break;
				default:
					// all other broadcasts ignored
					break;
			}
		}

		private void OnTallyDebug(object sender, EventArgs e)
		{
		}

		private void OnScrollLeft(object sender, EventArgs e)
		{
			// Scrolls only when the strip reports there is room in that direction; the right arrow
			// below works the same way.
			if (ecoSystem.CanScrollLeft)
			{
				ecoSystem.ScrollLeft();
			}
		}

		private void OnScrollRight(object sender, EventArgs e)
		{
			if (ecoSystem.CanScrollRight)
			{
				ecoSystem.ScrollRight();
			}
		}

		private void OnScroll(object sender, ScrollEventArgs e)
		{
			// Keeps the arrows in step with the strip's scroll position.
			this.scrollRight.Visible = ecoSystem.CanScrollRight;
			this.scrollLeft.Visible = ecoSystem.CanScrollLeft;
		}

		private void OnScrollWorkArea(object sender, ScrollEventArgs e)
		{
			// Passes the new scroll position to ScrollWorkArea, then repaints the background of
			// the system gauge and of every device gauge in the strip.
			ScrollWorkArea(e.NewValue);

			_systemDriveGauge.Gauge.RefreshBackground();

			foreach (Control control in ecoSystem.Controls)
			{
                DriveGauge drive = control as DriveGauge;
                if (drive != null)
                {
				    drive.Gauge.RefreshBackground();
                }
			}
		}

        protected int hScroll;
    }
}
