using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Pridetec;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// Asks for the password of a locked drive and unlocks it. OK: unlocked; Abort: the drive takes no more
    /// tries, so it can only be erased; Cancel: the user gave up.
    /// </summary>
    public class UnlockDlg : SmartWareDialog
    {
        private ValraVex _drive;
        private PasswordField txtPassword;
        private SmallTextLabel lblHint;
        private SmallTextLabel lblPasswordError;

        public UnlockDlg(ValraVex drive)
        {
            InitializeComponent();

            _drive = drive;

            Title.Text = LocaleMgr.LookupStringResource("UNLOCK_NOTIFICATION_UNLOCKYOURDRIVE");
            Blurb.Text = LocaleMgr.LookupStringResource("UNLOCK_LABEL_UNLOCKDRIVE", _drive.ToShortString());

            string hint = _drive.GetPasswordHint();
            lblHint.Text = String.IsNullOrEmpty(hint) ?
                LocaleMgr.LookupStringResource("GENERIC_LABEL_NOSAVEDHINT", _drive.ToShortString()) :
                LocaleMgr.LookupStringResource("GENERIC_LABEL_PASSWORDHINT") + ": " + hint;
            lblPasswordError.Text = LocaleMgr.LookupStringResource("GENERIC_ERROR_PASSWORDINVALID");
            lblPasswordError.ForeColor = Colors.WarningColor;
            lblPasswordError.Visible = false;

            // Unlock stays open until the password is right or the tries are used up
            RightButton.Text = LocaleMgr.LookupStringResource("UNLOCK_BUTTON_UNLOCK");
            RightButton.DialogResult = DialogResult.None;
            RightButton.Enabled = false;
            RightButton.Click += btnUnlock_Click;
            LeftButton.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL");
            LeftButton.DialogResult = DialogResult.Cancel;

            HelpURL = "UNLOCK_INFO_URL_UNLK1";
            HelpTopic = "UNLOCK_INFO_TOPIC_UNLK1";
        }

        private void btnUnlock_Click(object sender, EventArgs e)
        {
            if ((uint)PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS == _drive.Unlock(txtPassword.Text))
            {
                DialogResult = DialogResult.OK;
            }
            else if (_drive.IsUnlocksExceeded)
            {
                DialogResult = DialogResult.Abort;
            }
            else
            {
                Title.Text = LocaleMgr.LookupStringResource("UNLOCK_NOTIFICATION_PASSWORDINVALID");
                lblPasswordError.Visible = true;
                txtPassword.Text = String.Empty;
                txtPassword.Focus();
            }
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            RightButton.Enabled = txtPassword.TextLength > 0;
        }

        private void InitializeComponent()
        {
            this.txtPassword = new QuateLix.Controls.PasswordField();
            this.lblPasswordError = new QuateLix.Controls.SmallTextLabel();
            this.lblHint = new QuateLix.Controls.SmallTextLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Clear();
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Controls.Add(this.txtPassword, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblPasswordError, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblHint, 0, 3);
            this.tableLayoutPanel1.Size = new System.Drawing.Size(502, 120);
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.MaxLength = 25;
            this.txtPassword.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(203, 24);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // lblPasswordError
            // 
            this.lblPasswordError.AutoSize = true;
            this.lblPasswordError.Name = "lblPasswordError";
            this.lblPasswordError.TabIndex = 2;
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.MaximumSize = new System.Drawing.Size(490, 0);
            this.lblHint.Name = "lblHint";
            this.lblHint.TabIndex = 3;
            // 
            // UnlockDlg
            // 
            this.AcceptButton = this.RightButton;
            this.Name = "UnlockDlg";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
