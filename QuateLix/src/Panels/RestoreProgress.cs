/*
 * Shows the progress of a RestoreCommand and lets the user cancel it. The constructor subscribes
 * to the command's Notify event. The handler hands message text to the UI thread with BeginInvoke,
 * and UpdateMessage then sets the status label. UpdateMessage closes the dialog once the command
 * reports Done or Cancelled. A Complete message instead sets DialogResult to OK. Clicking Cancel
 * records the user's choice, which UserCancel exposes, and then asks the command to stop.
 */
namespace QuateLix.Panels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using QuateLix.Controls;
    using QuateLix.Properties;
    using Tanagra.BMU.BusinessLogic;
    using Tanagra.Utility;

    [Obsolete]
    public class RestoreProgress : BorderlessDialog
    {
        private IContainer components;
        public DelegateUpdateString delegateUpdateMessage;
        private RestoreCommand restoreCommand;
        private bool userCancel;
        private NotificationLabel lblStatus;
        private System.Windows.Forms.Button btnCancel;

        public RestoreProgress(RestoreCommand command)
        {
            this.InitializeComponent();
            this.delegateUpdateMessage = new DelegateUpdateString(this.UpdateMessage);
            this.restoreCommand = command;
            // From here on, every notification the command raises drives this dialog's status text
            // and result.
            this.restoreCommand.Notify += new ProgressEventHandler(this.restoreCommand_ProgressEventHandler);
        }

        private void btnCancel_Click(object sender, EventArgs args)
        {
            // The flag is set before Cancel is called, so UserCancel reads true even if Cancel
            // throws. Such an exception is only logged and the dialog stays open.
            this.userCancel = true;
            try
            {
                this.restoreCommand.Cancel();
            }
            catch (Exception exception)
            {
                DBG.ERROR("### RestoreProgress.Cancel() - " + exception.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblStatus = new NotificationLabel();
            this.btnCancel = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.lblStatus.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.lblStatus.Location = new System.Drawing.Point(0x16, 0x13);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(300, 0x56);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Scanning for files. Please wait...";
            this.btnCancel.Anchor = AnchorStyles.Bottom;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(0x44, 0x60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(200, 0x1a);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel Restore";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.AutoScaleMode = AutoScaleMode.None;
            base.ClientSize = new System.Drawing.Size(0x158, 0x90);
            base.ControlBox = false;
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.lblStatus);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "RestoreProgress";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Restoring Files";
            base.ResumeLayout(false);
        }

        public void UpdateMessage(string s)
        {
            this.lblStatus.Text = s;
            // The close check runs only when a message arrives, so the dialog reacts to Done or
            // Cancelled on the next update after the state changes.
            if (this.restoreCommand.Done || this.restoreCommand.Cancelled)
            {
                base.Close();
            }
        }

        private void restoreCommand_ProgressEventHandler(object sender, ProgressEventArgs args)
        {
            try
            {
                object[] parameters = new object[] { args.Message };
                // Progress, FileProgress, Error and any unknown type all display their text.
                // Complete only sets DialogResult, so its message text is never shown.
                switch ((RestoreCommand.MessageTypes)args.Type)
                {
                    case RestoreCommand.MessageTypes.Progress:
                    case RestoreCommand.MessageTypes.FileProgress:
                        // BeginInvoke queues UpdateMessage on the form's thread and returns at
                        // once. The single-element array supplies the one string argument
                        // DelegateUpdateString expects.
                        base.BeginInvoke(this.delegateUpdateMessage, parameters);
                        break;

                    case RestoreCommand.MessageTypes.Complete:
                        base.DialogResult = DialogResult.OK;
                        break;

                    case RestoreCommand.MessageTypes.Error:
                    default:
                        // Error and unknown types are marshalled to the UI thread like progress text.
                        base.BeginInvoke(this.delegateUpdateMessage, parameters);
                        break;
                }
            }
            catch (Exception exception)
            {
                // Failures in the handler, including BeginInvoke throwing when the form has no
                // window handle, are logged and not passed back to the command.
                DBG.ERROR(exception.ToString());
            }
        }

        public bool UserCancel
        {
            get
            {
                return this.userCancel;
            }
        }

        public delegate void DelegateUpdateString(string message);
    }
}
