/*
 * Keeps a separate window, owned by the window holding a placement element, sized and placed
 * exactly over that element in screen pixels. The constructor links owner moves and element
 * resizes to OnSizeLocationChanged. It shows the overlay at once if the owner is visible, or else
 * when the owner first becomes visible. Closing the overlay queues closing of its owner.
 * NativeMethods provides the Win32 coordinate and move calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using QuateLix.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace QuateLix
{
    public partial class FrameOverlay : Window
    {
        public delegate void DelegateDelayedClose();
        public delegate void DelegateSizeLocationChanged();

        private FrameworkElement _placementTarget;

        protected DelegateDelayedClose _DelayedClose;
        protected DelegateSizeLocationChanged _SizeLocationChanged;

        public Frame WebBrowser { get { return _wb; } }

        public FrameOverlay(FrameworkElement placementTarget)
        {
            InitializeComponent();

            // Created once and reused for every Dispatcher.BeginInvoke call.
            _DelayedClose = new DelegateDelayedClose(OnDelayedClose);
            _SizeLocationChanged = new DelegateSizeLocationChanged(OnSizeLocationChanged);
            _placementTarget = placementTarget;

            // Setup owner
            Window owner = Window.GetWindow(placementTarget);

            // Sync location
            owner.LocationChanged += (a, b) => { if (Owner != null && PresentationSource.FromVisual(this) != null) OnSizeLocationChanged(); };

            // Sync size
            placementTarget.SizeChanged += (a, b) => { if (Owner != null && PresentationSource.FromVisual(this) != null) OnSizeLocationChanged(); };

            // Owner is set before Show, and only once the owner window is visible.
            if (owner.IsVisible)
            {
                Owner = owner;
                Show();
            }
            else
            {
                //We wait to establish the ownership until after the owner is shown
                owner.IsVisibleChanged += (a, b) =>
                {
                    if (owner.IsVisible)
                    {
                        Owner = owner;
                        Show();
                        // Queued at Background priority, so it runs after higher-priority
                        // dispatcher work such as layout.
                        InvokeSizeLocationChanged();
                    }
                };
            }
        }

        private void OnDelayedClose()
        {
            Owner.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Only a close that was not cancelled closes the owner, and that close runs later,
            // after this one returns.
            if (e.Cancel == false)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, _DelayedClose);
            }
        }

        public void InvokeSizeLocationChanged()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, _SizeLocationChanged);
        }

        public void OnSizeLocationChanged()
        {
            // Element offset in owner DIPs becomes device pixels: at 1.5 scale, (10,20) becomes
            // (15,30), then ClientToScreen adds the owner's client origin.
            Point p = _placementTarget.TranslatePoint(new Point(), Owner);
            // Size is held as a Point so the same device transform scales width and height.
            Point size = new Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight);
            HwndSource ownerSource = (HwndSource)PresentationSource.FromVisual(Owner);
            CompositionTarget ownerTarget = ownerSource.CompositionTarget;
            p = ownerTarget.TransformToDevice.Transform(p);
            size = ownerTarget.TransformToDevice.Transform(size);

            NativeMethods.POINT pt = new NativeMethods.POINT(p);
            NativeMethods.ClientToScreen(ownerSource.Handle, ref pt);

            NativeMethods.POINT ptSize = new NativeMethods.POINT(size);
            NativeMethods.MoveWindow(((HwndSource)PresentationSource.FromVisual(this)).Handle, pt.X, pt.Y, ptSize.X, ptSize.Y, true);
        }
    }
}

static class NativeMethods
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
        public POINT(Point pt)
        {
            // Convert.ToInt32 rounds to nearest with ties to even: 15.5 gives 16, 14.5 gives 14.
            X = Convert.ToInt32(pt.X);
            Y = Convert.ToInt32(pt.Y);
        }
    }

    [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
    internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

    [DllImport("user32.dll")]
    internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
}
