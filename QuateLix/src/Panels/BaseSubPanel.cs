/*
 * Provides a base user control for sub-panels: a transparent 425x500 surface with no auto-scaling
 * that holds the selected device, two sets of context help (normal and wizard) and a wizard-mode
 * flag. The constructors chain down to the four-argument form, which stores the help values and
 * starts outside wizard mode. Status messages flow from SendPanelStatus through OnRaiseStatusEvent
 * to whatever handlers are attached to RaiseStatusEvent, but only while the panel is visible.
 */
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Pridetec;
using Tanagra.DataClad;

namespace QuateLix.Panels
{
    public class BaseSubPanel : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected ValraVex _selectedDrive;
        protected string _contextHelpURL;
        protected string _contextHelpTopic;
        protected string _wizardContextHelpURL;
        protected string _wizardContextHelpTopic;
        protected bool _isWizardMode;        

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseSubPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Name = "BaseSubPanel";
            this.Size = new Size(425, 500);
            this.ResumeLayout(false);
        }
        #endregion
        
        /// <summary>
        /// Every help URL and topic becomes an empty string, so derived panels built this way have
        /// no context help.
        /// </summary>
        protected BaseSubPanel()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The normal help is reused for wizard mode, so ("a", "b") yields wizard URL "a" and
        /// wizard topic "b".
        /// </summary>
        public BaseSubPanel(string contextHelpURL, string contextHelpTopic)
            : this(contextHelpURL, contextHelpTopic, contextHelpURL, contextHelpTopic)
        {
        }

        public BaseSubPanel(string contextHelpURL, string contextHelpTopic,
            string wizardContextHelpURL, string wizardContextHelpTopic)
        {
            // Designer setup runs first so the size and colour are in place before any field is
            // stored.
            InitializeComponent();
            _contextHelpURL = contextHelpURL;
            _contextHelpTopic = contextHelpTopic;
            _wizardContextHelpURL = wizardContextHelpURL;
            _wizardContextHelpTopic = wizardContextHelpTopic;
            _isWizardMode = false;
        }

        /// <summary>
        /// The base only stores the value and raises nothing on change; derived panels can override
        /// this to react to a new device.
        /// </summary>
        public virtual ValraVex SelectedDevice
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                _selectedDrive = value;
            }
        }

        public string ContextHelpURL
        {
            get
            {
                return _contextHelpURL;
            }
        }

        public string ContextHelpTopic
        {
            get
            {
                return _contextHelpTopic;
            }
        }

        public string WizardContextHelpURL
        {
            get
            {
                return _wizardContextHelpURL;
            }
        }

        public string WizardContextHelpTopic
        {
            get
            {
                return _wizardContextHelpTopic;
            }
        }

        public bool IsWizardMode
        {
            get
            {
                return _isWizardMode;
            }
            set
            {
                _isWizardMode = value;
            }
        }
        
        /// <summary>
        /// Handlers attach with +=, and each is called with this panel as the sender.
        /// </summary>
        public System.EventHandler<PanelStatusEventArgs> RaiseStatusEvent;

        protected virtual void OnRaiseStatusEvent(PanelStatusEventArgs e)
        {
            // The local copy keeps the null check and the call on the same delegate even if the
            // field changes in between.
            System.EventHandler<PanelStatusEventArgs> statusEvent = RaiseStatusEvent;
            if (statusEvent != null)
            {
                statusEvent(this, e);
            }
        }

        protected virtual void SendPanelStatus(string message, bool isError)
        {
            // A hidden panel drops the message; it is not queued for later.
            if (this.Visible)
            {
                PanelStatusEventArgs e = new PanelStatusEventArgs(message, isError);
                OnRaiseStatusEvent(e);
            }
        }
    }
}
