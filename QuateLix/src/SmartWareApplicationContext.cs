using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QuateLix
{
    /// <summary>
    /// Application context that hosts the primary Form of SmartWare and reacts to session ending.
    /// </summary>
    public class SmartWareApplicationContext : ApplicationContext
    {
        protected Boolean _shuttingDown = false;

        #region Construction

        /// <summary>
        /// <see cref="ApplicationContext()"/>
        /// </summary>
        public SmartWareApplicationContext() : base()
        {
            // The SystemEvents handler is static and is never removed here, so it keeps this
            // context alive.
            SystemEvents.SessionEnding += new SessionEndingEventHandler(OnSessionEnding);
        }

        /// <summary>
        /// <see cref="ApplicationContext(Form)"/>
        /// </summary>
        /// <param name="mainForm"></param>
        public SmartWareApplicationContext(Form mainForm) : base(mainForm)
        {
            SystemEvents.SessionEnding += new SessionEndingEventHandler(OnSessionEnding);
        }
        #endregion

        #region Events

        /// <summary>
        /// <see cref="ApplicationContext.OnMainFormClosed(object, EventArgs)"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnMainFormClosed(object sender, EventArgs e) 
        {
            base.OnMainFormClosed(sender, e);

            // Clears the reference once the base class has ended the message loop, so a later
            // CurrentForm set compares against null rather than the closed form.
            MainForm = null;
        }

        /// <summary>
        /// Processes session-ending sequence upon a SessionEnding event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnSessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Set before the engine is released, so code reading ShuttingDown during teardown
            // already sees true.
            _shuttingDown = true;
            // Zero means no exit event handle exists, so signaling is skipped.
            if (IntPtr.Zero != Program.hExitedEvent)
                WinApi.SetEvent(Program.hExitedEvent);
            Gartelix.BackupEngine.Release();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Indicates whether SmartWare is being shutdown..
        /// </summary>
        public Boolean ShuttingDown
        {
            get { return _shuttingDown; }
        }
        /// <summary>
        /// Gets/Sets the Primary Form of the interface.
        /// </summary>
        public Form CurrentForm
        {
            get { return MainForm; }
            set 
            {
                // Only switch and show if the Form isn't the same
                if (value != MainForm)
                {
                    MainForm = value;
                    // Show is needed because assigning MainForm only hooks its close handling; a
                    // form that is already hidden stays hidden until shown. A null value here
                    // throws on Show.
                    MainForm.Show();
                }
            }
        }
        #endregion
    }
}
