/*
 * Draws a 15-pixel close glyph as a PictureBox whose image switches between normal, rollover and
 * pressed bitmaps on the picture's mouse events, but only while the control is Enabled. It also
 * implements IButtonControl so a form can treat it as a button: PerformClick copies the stored
 * DialogResult onto the containing form and then raises Click.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuateLix;
namespace QuateLix.Controls
{
    public class CloseButton : System.Windows.Forms.UserControl, System.Windows.Forms.IButtonControl
    {
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private DialogResult _dr;
        private bool _isDefault;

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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            //
            // pictureBox1
            //
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Close_Normal;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(15, 15);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            //
            // CloseButton
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.pictureBox1);
            this.Name = "CloseButton";
            this.Size = new System.Drawing.Size(15, 15);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Starts with DialogResult.None, so PerformClick leaves the form's result as None until
        /// the property is set.
        /// </summary>
        public CloseButton()
        {
            InitializeComponent();
            _dr = DialogResult.None;
            _isDefault = false;
        }

        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            if (Enabled)
                pictureBox1.Image = global::QuateLix.Properties.Resources.Close_Rollover;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            if (Enabled)
                pictureBox1.Image = global::QuateLix.Properties.Resources.Close_Normal;
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (Enabled)
                pictureBox1.Image = global::QuateLix.Properties.Resources.Close_Pressed;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // After a press the pointer is still over the picture, so a click returns the image to
            // rollover rather than normal.
            if (Enabled)
                pictureBox1.Image = global::QuateLix.Properties.Resources.Close_Rollover;
        }

        #region IButtonControl Members

        /// <summary>
        /// Only records the default-button flag; nothing drawn here depends on it.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            if (_isDefault != value)
            {
                _isDefault = value;
            }
        }

        public void PerformClick()
        {
            // CanSelect is false while the control is hidden or disabled, and then neither the
            // form's result nor Click is touched.
            if (CanSelect)
            {
                Form form = FindForm();
                if (form != null)
                    form.DialogResult = _dr;
                OnClick(EventArgs.Empty);
            }
        }

        [Category("Behavior")]
        public DialogResult DialogResult
        {
            get
            {
                return _dr;
            }
            set
            {
                // Values outside the enum, such as (DialogResult)42, are ignored and the previous
                // value is kept.
                if (Enum.IsDefined(typeof(DialogResult), value))
                {
                    _dr = value;
                }
            }
        }
        #endregion
    }
}
