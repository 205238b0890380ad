using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// The caption buttons a window draws itself.
    /// </summary>
    public enum AppControlButtonType
    {
        Close,
        Minimize,
        Maximize
    }

    /// <summary>
    /// The minimize and close buttons of a borderless window, 49x15: three 15 px slots with 2 px
    /// between them, the close button in the right one. A click on either raises RaiseClickEvent
    /// with the button's type; the window decides what to do. The tree has no maximize picture, so
    /// MaximizeButtonEnable only keeps the middle slot.
    /// </summary>
    public class AppControlButtons : UserControl
    {
        private const int Slot = 17;

        private CloseButton closeButton;
        private MinimizeButton minimizeButton;
        private bool _maximizeButtonEnable;

        [Category("Action")]
        public event EventHandler<AppControlButtonsEventArgs> RaiseClickEvent;

        public AppControlButtons()
        {
            closeButton = new CloseButton();
            minimizeButton = new MinimizeButton();
            closeButton.Location = new Point(2 * Slot, 0);
            minimizeButton.Location = new Point(Slot, 0);
            Watch(closeButton, AppControlButtonType.Close);
            Watch(minimizeButton, AppControlButtonType.Minimize);

            BackColor = Color.Transparent;
            Margin = new Padding(0);
            Size = new Size(49, 15);
            Controls.Add(closeButton);
            Controls.Add(minimizeButton);
        }

        public bool CloseButtonEnable
        {
            get { return closeButton.Visible; }
            set { closeButton.Visible = value; }
        }

        public bool MinimizeButtonEnable
        {
            get { return minimizeButton.Visible; }
            set { minimizeButton.Visible = value; }
        }

        /// <summary>
        /// With the maximize slot kept, the minimize button moves left of it.
        /// </summary>
        public bool MaximizeButtonEnable
        {
            get { return _maximizeButtonEnable; }
            set
            {
                _maximizeButtonEnable = value;
                minimizeButton.Left = value ? 0 : Slot;
            }
        }

        /// <summary>
        /// The picture inside a button takes the mouse, so its clicks count as the button's too.
        /// </summary>
        private void Watch(Control button, AppControlButtonType type)
        {
            EventHandler click = delegate { OnRaiseClickEvent(new AppControlButtonsEventArgs(type)); };
            button.Click += click;
            foreach (Control part in button.Controls)
            {
                part.Click += click;
            }
        }

        protected virtual void OnRaiseClickEvent(AppControlButtonsEventArgs e)
        {
            EventHandler<AppControlButtonsEventArgs> handler = RaiseClickEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
