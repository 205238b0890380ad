/*
 * A control that lists backed-up volumes in a virtual-mode list view and reports which one the
 * user picks. The dictionary it receives is keyed by XML strings. If the dictionary is empty when
 * the control loads, the backup engine fills it. OnLoad copies the keys into _xml, so a list index
 * maps to a key for both item retrieval and selection. Each row is built by parsing its key for
 * Machine and Volume text and is painted through an offscreen bitmap. Selecting a row raises
 * VolumeSelected with the list stored under that row's key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using Tanagra.BMU;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
	public class BackupVolumes : UserControl
	{
		public BackupVolumes(string destinationPartition, ref Dictionary<string, List<string>> volumeInstances, string sourceLabel, string destinationLabel)
		{
			InitializeComponent();

			lblSearching.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_SELECTRETRIEVEVOLUMEBLURB", destinationLabel, sourceLabel);
			lblVolumes.Text = LocaleMgr.LookupStringResource("RETRIEVE_TABLEHEADER_BACKEDUPVOLUMES");
			columnOriginalComputer.Text = LocaleMgr.LookupStringResource("RETRIEVE_TABLECOLUMN_ORIGINALCOMPUTER");
			columnOriginalVolume.Text = LocaleMgr.LookupStringResource("RETRIEVE_TABLECOLUMN_ORIGINALVOLUME");
			// Only the dictionary reference is kept here; an empty dictionary is accepted and
			// filled later in OnLoad.
			_volumeInstances = volumeInstances;
			_destinationPartition = destinationPartition;
		}

		#region Component Designer generated code

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel4 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panelLine = new System.Windows.Forms.Panel();
			this.lvVolumes = new WDListView();
			this.columnOriginalComputer = new System.Windows.Forms.ColumnHeader();
			this.columnOriginalVolume = new System.Windows.Forms.ColumnHeader();
			this.lblVolumes = new SmallHeaderLabel();
			this.lblSearching = new StandardTextLabel();
			this.panel4.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel4
			// 
			this.panel4.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left)));
			this.panel4.Controls.Add(this.flowLayoutPanel1);
			this.panel4.Location = new System.Drawing.Point(103, 58);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(296, 286);
			this.panel4.TabIndex = 3;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left)));
			this.flowLayoutPanel1.Controls.Add(this.lblSearching);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(296, 286);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left)));
			this.tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.lvVolumes, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblVolumes, 0, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(590, 45);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(296, 286);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// panelLine
			// 
			this.panelLine.Anchor = ((AnchorStyles)((AnchorStyles.Top 
			| AnchorStyles.Bottom)));
			this.panelLine.BackColor = System.Drawing.Color.FromArgb(178, 178, 178);
			this.panelLine.Location = new System.Drawing.Point(492, 30);
			this.panelLine.Margin = new System.Windows.Forms.Padding(58, 0, 58, 0);
			this.panelLine.MaximumSize = new System.Drawing.Size(1, 0);
			this.panelLine.Name = "panelLine";
			this.panelLine.Size = new System.Drawing.Size(1, 340);
			this.panelLine.TabIndex = 8;
			//
			// lvVolumes
			//
			this.lvVolumes.BorderStyle = BorderStyle.None;
			this.lvVolumes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnOriginalComputer,
            this.columnOriginalVolume});
			this.lvVolumes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvVolumes.EmptyListString = null;
			this.lvVolumes.Location = new System.Drawing.Point(2, 44);
			this.lvVolumes.Margin = new Padding(0);
			this.lvVolumes.Name = "wdListView1";
			this.lvVolumes.Size = new System.Drawing.Size(292, 240);
			this.lvVolumes.TabIndex = 2;
			this.lvVolumes.VirtualMode = true;
			this.lvVolumes.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.OnDrawItem);
			this.lvVolumes.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
			this.lvVolumes.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveVirtualItem);
			// 
			// columnOriginalComputer
			// 
			this.columnOriginalComputer.Text = "Original Computer";
			this.columnOriginalComputer.Width = 160;
			// 
			// columnOriginalVolume
			// 
			this.columnOriginalVolume.Text = "Original Volume";
			this.columnOriginalVolume.Width = 110;
			// 
			// lblVolumes
			// 
			this.lblVolumes.AutoSize = true;
			this.lblVolumes.Location = new System.Drawing.Point(15, 15);
			this.lblVolumes.Margin = new System.Windows.Forms.Padding(13, 13, 3, 13);
			this.lblVolumes.Name = "smallHeaderLabel1";
			this.lblVolumes.Size = new System.Drawing.Size(115, 14);
			this.lblVolumes.TabIndex = 0;
			this.lblVolumes.Text = "Backed up volumes";
			// 
			// lblSearching
			// 
			this.lblSearching.AutoSize = true;
			this.lblSearching.Location = new System.Drawing.Point(3, 0);
			this.lblSearching.Name = "lblSearching";
			this.lblSearching.ShowDimFont = false;
			this.lblSearching.Size = new System.Drawing.Size(71, 15);
			this.lblSearching.TabIndex = 1;
			this.lblSearching.Text = "searching...";
			// 
			// BackupVolumes
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panelLine);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.panel4);
			this.MinimumSize = new System.Drawing.Size(0, 400);
			this.Name = "BackupVolumes";
			this.Padding = new System.Windows.Forms.Padding(100, 0, 100, 0);
			this.Size = new System.Drawing.Size(984, 400);
			this.panel4.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		public event EventHandler<RestoreMachineVolumeEventArgs> VolumeSelected;

		#region Overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The engine is queried only when the caller supplied no instances.
			if (_volumeInstances.Count <= 0)
			{
				BackupEngine.Instance.VolumeInstances(_destinationPartition, ref _volumeInstances);
			}
			
			// The keys are copied once, so _xml[i] is the key behind virtual item i and behind
			// selected index i.
			_xml = new List<string>(_volumeInstances.Keys);
			// This is set after _xml exists, because the list view may then request items 0 to
			// Count-1.
			lvVolumes.VirtualListSize = _volumeInstances.Count;
		}

		#endregion

		#region Private Methods

		private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			var newItem = new XmlDocument();
			// Every retrieval parses the key XML again; nothing is cached.
			newItem.LoadXml(_xml[e.ItemIndex]);

			string originalName = String.Empty;
			string originalTag = String.Empty;

			XmlNodeList nodeList;

			nodeList = newItem.SelectNodes("/Root/Machine");
			// If several Machine nodes exist, the last one's text wins; if there are none, the
			// text stays empty.
			foreach (XmlNode node in nodeList)
			{
				originalName = node.InnerText;
			}

			nodeList = newItem.SelectNodes("/Root/Volume");
			foreach (XmlNode node in nodeList)
			{
				originalTag = node.InnerText;
			}

			// The two sub-items follow column order; OnDrawItem reads SubItems by column index, so
			// there must be one per column.
			e.Item = new ListViewItem(new[] { originalName, originalTag });
		}

		private void OnDrawItem(object sender, DrawListViewItemEventArgs e)
		{
			int totalWidth = 0;

			// With the designer widths 160 + 110 = 270, the bitmap is as wide as the larger of 270
			// and the item bounds.
			int count = e.Item.ListView.Columns.Count;

			for (int index = count - 1; index >= 0; index--)
			{
				ColumnHeader chead = e.Item.ListView.Columns[index];
				totalWidth += chead.Width;
			}

			//draw full item background
			var off = new Bitmap(Math.Max(totalWidth, e.Bounds.Width), e.Bounds.Height, PixelFormat.Format32bppPArgb);
			// Drawing goes to the offscreen bitmap, which is copied to the screen in one step at
			// the end.
			Graphics gr = Graphics.FromImage(off);
			gr.PixelOffsetMode = PixelOffsetMode.Half;
			gr.Clear(e.Item.BackColor);

			int indentW = 0;
			if (e.Item.Selected)
			{
				// The highlight is inset 1 pixel from the top and shortened by 2 in width and
				// height; for bounds of 292x20 this gives (0,1,290,18).
				Rectangle b = new Rectangle(indentW, 1, e.Bounds.Width - indentW - 2, e.Bounds.Height - 2);
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddRectangle(b);
					ControlColors.PaintGradients(gr, ControlColors.TableRowSelected, path, b, null);
				}

				Rectangle bounds = new Rectangle(indentW, 1, e.Bounds.Width - indentW - 2, e.Bounds.Height - 2);
				Pen pen = new Pen(ControlColors.TableRowSelected.SolidColor, 1);
				//draw top and bottom border
				gr.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
				// For that example, the bottom border lies at y 19.
				gr.DrawLine(pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
			}
			//draw items in columns
			for (int index = 0; index < count; index++)
			{
				ColumnHeader columnheader = e.Item.ListView.Columns[index];
				ListViewItem.ListViewSubItem columnItem = e.Item.SubItems[index];
				string text = columnItem.Text;
				
				// x combines the sub-item's left edge, the absolute item offset and 2 pixels of
				// padding; the width is the column width minus 4, so 156 for the first column.
				Rectangle textRectangle = new Rectangle(Math.Abs(e.Bounds.Left) + columnItem.Bounds.Left + indentW + 2, 0, columnheader.Width - indentW - 4, e.Bounds.Height);

				using (StringFormat sf = new StringFormat())
				{
					// A Left TextAlign keeps the default Near alignment.
					switch (columnheader.TextAlign)
					{
						case HorizontalAlignment.Center:
							sf.Alignment = StringAlignment.Center;
							break;
						case HorizontalAlignment.Right:
							sf.Alignment = StringAlignment.Far;
							break;
					}
					sf.LineAlignment = StringAlignment.Center;
					sf.FormatFlags = StringFormatFlags.NoWrap;

					Font itemFont = e.Item.Font;

					gr.DrawString(text, itemFont, Brushes.Black, textRectangle, sf);
				}

				indentW = 0;
			}

			// The finished row is copied at the item's top-left, after which the bitmap and its
			// Graphics are released.
			e.Graphics.DrawImage(off, new Point(e.Bounds.Left, e.Bounds.Top));
			gr.Dispose();
			off.Dispose();
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			List<string> newFileVersion;
			// The event fires only when something is selected, there is at least one subscriber
			// and the key is found; only the first selected index is used.
			if (lvVolumes.SelectedIndices.Count > 0 && VolumeSelected != null && _volumeInstances.TryGetValue(_xml[lvVolumes.SelectedIndices[0]], out newFileVersion))
			{
				VolumeSelected(this, new RestoreMachineVolumeEventArgs(newFileVersion));
			}
		}
		#endregion

		#region Private Members
		protected string _destinationPartition;
		protected Dictionary<string, List<string>> _volumeInstances;
		/// <summary>
		/// Dictionary keys in load order, indexed by list position.
		/// </summary>
		protected List<string> _xml;
		private IContainer components;
		private WDListView lvVolumes;
		private System.Windows.Forms.ColumnHeader columnOriginalComputer;
		private System.Windows.Forms.ColumnHeader columnOriginalVolume;
		private SmallHeaderLabel lblVolumes
		;
		private System.Windows.Forms.Panel panel4;
		private StandardTextLabel lblSearching;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panelLine;
		#endregion
	}
}
