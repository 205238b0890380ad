/*
 * Stacks a drive button, a partition name, a partition picker and a disk gauge in one column, and
 * keeps them in step with the chosen partition. Callers load volumes through Partitions, which
 * wraps each one in PartitionInfo, and then select one. The picker's selection-change handler
 * copies that volume's label, size and free space into the label and gauge and raises
 * PartitionChanged. The label and picker share one table cell, and the handler shows the picker
 * only when there is more than one partition to choose from.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;
using QuateLix.Pridetec;

namespace QuateLix.Controls
{
    public class DriveGauge : UserControl
    {
        private System.ComponentModel.IContainer components;
        public DiskGauge Gauge;
        private TableLayoutPanel tableLayoutPanel1;
        public EcosystemDrive DriveButton;
        private EcosystemVolumeNameLabel lblPartition;
        private GradientCombo cboPartition;

        /// <summary>
        /// The label is shown first, and the picker replaces it only once a selection change finds
        /// more than one partition. The FixedHeight and FixedWidth styles keep auto-scaling from
        /// changing the control's size.
        /// </summary>
        public DriveGauge()
        {
            InitializeComponent();
            cboPartition.Visible = false;
            lblPartition.Visible = true;
            SetStyle(ControlStyles.FixedHeight, true);
            SetStyle(ControlStyles.FixedWidth, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveGauge));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cboPartition = new GradientCombo();
            this.lblPartition = new EcosystemVolumeNameLabel();
            this.Gauge = new DiskGauge();
            this.DriveButton = new EcosystemDrive();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.cboPartition, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblPartition, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.DriveButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Gauge, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(167, 637);
            this.tableLayoutPanel1.TabIndex = 4;
            //
            // cboPartition
            //
            this.cboPartition.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cboPartition.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPartition.FormattingEnabled = true;
            this.cboPartition.Location = new System.Drawing.Point(26, 155);
            this.cboPartition.Margin = new System.Windows.Forms.Padding(0, 14, 0, 1);
            this.cboPartition.Name = "cboPartition";
            this.cboPartition.Size = new System.Drawing.Size(115, 22);
            this.cboPartition.TabIndex = 5;
            this.cboPartition.SelectedIndexChanged += new System.EventHandler(this.OnSelectedPartitionChanged);
            //
            // lblPartition
            //
            this.lblPartition.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPartition.AutoSize = true;
            this.lblPartition.Location = new System.Drawing.Point(82, 120);
            this.lblPartition.Margin = new System.Windows.Forms.Padding(0, 15, 3, 0);
            this.lblPartition.MinimumSize = new System.Drawing.Size(0, 21);
            this.lblPartition.Name = "lblPartition";
            this.lblPartition.Size = new System.Drawing.Size(0, 21);
            this.lblPartition.TabIndex = 4;
            this.lblPartition.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // Gauge
            //
            this.Gauge.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.Gauge.BackColor = System.Drawing.Color.Transparent;
            this.Gauge.BackupDevice = "";
            this.Gauge.Controller = null;
            this.Gauge.DriveLocked = false;
            this.Gauge.DriveUnpartitioned = false;
            this.Gauge.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Gauge.FreeSpace = 0D;
            this.Gauge.Location = new System.Drawing.Point(23, 200);
            this.Gauge.Margin = new System.Windows.Forms.Padding(0, 22, 0, 0);
            this.Gauge.MaximumSize = new System.Drawing.Size(120, 375);
            this.Gauge.MinimumSize = new System.Drawing.Size(120, 375);
            this.Gauge.Name = "Gauge";
            this.Gauge.Partition = "";
            this.Gauge.Size = new System.Drawing.Size(120, 375);
            this.Gauge.SourceDevice = "";
            this.Gauge.TabIndex = 1;
            this.Gauge.TotalCapacity = 0D;
            //
            // DriveButton
            //
            this.DriveButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.DriveButton.Checked = false;
            this.DriveButton.DriveType = ValraVexTypes.Unknown;
            this.DriveButton.Gauge = null;
            this.DriveButton.Location = new System.Drawing.Point(14, 0);
            this.DriveButton.Name = "DriveButton";
            this.DriveButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("DriveButton.NormalImage")));
            this.DriveButton.Picture = EcosystemDrive.PictureType.Desktop;
            this.DriveButton.SelectedImage = null;
            this.DriveButton.Size = new System.Drawing.Size(138, 105);
            this.DriveButton.TabIndex = 2;
            this.DriveButton.Text = "Drive";
            this.DriveButton.UseVisualStyleBackColor = false;
            //
            // DriveGauge
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DriveGauge";
            this.Size = new System.Drawing.Size(167, 637);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        public string DeviceUniqueId { get; set; }

        private EventHandler<PartitionChangedEventArgs> partitionChanged;
        /// <summary>
        /// Add and remove are marked Synchronized, so they lock on this instance while they change
        /// the handler list.
        /// </summary>
        public event EventHandler<PartitionChangedEventArgs> PartitionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { partitionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { partitionChanged -= value; }
        }

        public int PartitionCount
        {
            get
            {
                return cboPartition.Items.Count;
            }
        }

        public DriveInfo[] Partitions
        {
            // Replaces every entry without touching the label, gauge or picker visibility. Those
            // change only on a later selection change, so follow this with SelectFirstPartition or
            // by setting Partition.
            set
            {
                cboPartition.Items.Clear();

                foreach (DriveInfo drive in value)
                {
                    cboPartition.Items.Add(new PartitionInfo(drive));
                }
            }
        }

        public void SelectFirstPartition()
        {
            if (cboPartition.Items.Count > 0)
                cboPartition.SelectedIndex = 0;
        }

        public string Partition
        {
            get
            {
                string partName = string.Empty;

                PartitionInfo pi = cboPartition.SelectedItem as PartitionInfo;
                if (pi != null)
                    partName = pi.Name;

                return partName;
            }
            // Matches names case-insensitively and does nothing when the name is already selected
            // or matches no entry. A match changes the selection, which runs
            // OnSelectedPartitionChanged and so raises PartitionChanged.
            set
            {
                string currentPName = Partition;

                if (string.Compare(currentPName, value, true) != 0)
                {
                    foreach (PartitionInfo pi in cboPartition.Items)
                    {
                        if (pi.CompareTo(value) == 0)
                        {
                            cboPartition.SelectedItem = pi;
                            break;
                        }
                    }
                }
            }
        }

        private void OnPartitionChanged(string name)
        {
            if (partitionChanged != null)
                partitionChanged(this, new PartitionChangedEventArgs(name));
        }

        /// <summary>
        /// Raises PartitionChanged again for the current selection without changing it; with
        /// nothing selected, no event is raised.
        /// </summary>
        public void OnPartitionChanged()
        {
            PartitionInfo pi = cboPartition.SelectedItem as PartitionInfo;
            if (pi != null)
                OnPartitionChanged(pi.Name);
        }

        private void OnSelectedPartitionChanged(object sender, EventArgs e)
        {
            GradientCombo cbo = sender as GradientCombo;

            if (cbo != null)
            {
                PartitionInfo pi = (cbo != null) ? cbo.SelectedItem as PartitionInfo : null;
                if (pi != null)
                {
                    lblPartition.Text = pi.ToString();
                    Gauge.TotalCapacity = pi.TotalSize;
                    Gauge.FreeSpace = pi.AvailableFreeSpace;
                    Gauge.Partition = Partition;
                    OnPartitionChanged(pi.Name);
                }
                // The item count decides visibility: one partition shows the label, and two or
                // more show the picker.
                bool isMulti = cbo.Items.Count > 1;
                cboPartition.Visible = isMulti;
                lblPartition.Visible = !isMulti;
            }
        }

        /// <summary>
        /// Wraps a DriveInfo for the picker. Most getters catch the exceptions DriveInfo throws for
        /// a drive that is not ready and return 0, empty, Unknown or null instead, while IsReady is
        /// read directly.
        /// </summary>
        internal class PartitionInfo : IComparable<string>
        {
            protected DriveInfo _info;

            #region IComparable<string> Members

            /// <summary>
            /// Lets the Partition setter find an entry by name, ignoring case.
            /// </summary>
            public int CompareTo(string obj)
            {
                return string.Compare(Name, obj, true);
            }

            #endregion

            internal PartitionInfo(DriveInfo drive)
            {
                _info = drive;
            }

            public long AvailableFreeSpace           { get { try { return _info.AvailableFreeSpace; } catch { return 0; } } }
            public string DriveFormat                { get { try { return _info.DriveFormat; } catch { return string.Empty; } } }
            public DriveType DriveType               { get { try { return _info.DriveType; } catch { return DriveType.Unknown; } } }
            public bool IsReady                      { get { return _info.IsReady; } }
            public string Name                       { get { try { return _info.Name; } catch { return string.Empty; } } }
            public DirectoryInfo RootDirectory       { get { try { return _info.RootDirectory; } catch { return null; } } }
            public long TotalFreeSpace               { get { try { return _info.TotalFreeSpace; } catch { return 0; } } }
            public long TotalSize                    { get { try { return _info.TotalSize; } catch { return 0; } } }
            public string VolumeLabel                { get { try { return _info.VolumeLabel; } catch { return string.Empty; } } }

            public override string ToString()
            {
                string rtn;

                try
                {
                    // Builds the text shown in the label and picker. For the label System and the
                    // name C:\ on Windows this gives "System (C:)", and with no label just "(C:)".
                    rtn = string.Format("{0}{1}({2})", VolumeLabel, (string.IsNullOrEmpty(VolumeLabel)) ? string.Empty : " ", Name.Split(Path.DirectorySeparatorChar)[0]);
                }
                catch
                {
                    rtn = string.Empty;
                }

                return rtn;
            }

        }   // End of PartitionInfo
    }
}
