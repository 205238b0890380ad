/*
 * An owner-drawn button that shows one of three images, Normal, Rollover or Pressed, based on the
 * mouse state. Mouse handlers set _buttonState and call Invalidate. OnPaint then draws a cached
 * background bitmap and the image for the current state into an offscreen bitmap, and copies that
 * bitmap to the screen in one step. The cached background is cleared whenever the control moves or
 * changes size, so the next paint captures it again. The nested designer hides the inherited
 * appearance and text properties, since only the images are drawn.
 */
namespace QuateLix.Controls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Windows.Forms.VisualStyles;

  /// <summary>
  /// A custom button that allows image specification for
  /// normal, hover and pressed states.
  /// </summary>
  [Designer(typeof (PictureButton.PictureButtonDesigner))]
  public class PictureButton : Button
  {
    /// <summary>
    /// Cached copy of what the base background painting produces. It is drawn under each state
    /// image, so transparent pixels in the images show it. Null means OnPaint must rebuild it.
    /// </summary>
    protected Bitmap _background;
    /// <summary>
    /// This class only assigns Normal, Hot and Pressed. Any other value matches no case in
    /// OnPaint's switch, so only the background would be drawn.
    /// </summary>
    protected PushButtonState _buttonState = PushButtonState.Normal;

    public PictureButton()
    {
      // ResizeRedraw repaints the whole control on resize. Opaque, AllPaintingInWmPaint and
      // UserPaint, together with the empty OnPaintBackground override, leave all drawing to
      // OnPaint. Selectable false keeps the button from taking focus.
      this.SetStyle(ControlStyles.ResizeRedraw, true);
      this.SetStyle(ControlStyles.Selectable, false);
      this.SetStyle(ControlStyles.Opaque, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.UserPaint, true);

      // With GrowAndShrink the size follows GetPreferredSize, so a button with a Normal image
      // takes exactly that image's size.
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    }

    #region Properties

    /// <summary>
    /// How the button renders when the mouse is not over the control
    /// </summary>
    public Image Normal { get; set; }

    /// <summary>
    /// How the button renders when the mouse is depressed
    /// </summary>
    public Image Pressed { get; set; }

    /// <summary>
    /// How the button renders when the mouse is 'within' the bounds
    /// of the control.
    /// </summary>
    public Image Rollover { get; set; }
#endregion

    /// <summary>
    /// Preferred size of the button...will return the 
    /// 'normal' picture size if there is one.
    /// </summary>
    /// <param name="proposedSize"></param>
    /// <returns></returns>
    public override Size GetPreferredSize(Size proposedSize)
    {
      // For example, a 120x40 Normal image makes the button 120x40 whatever proposedSize is.
      // Rollover and Pressed are drawn at 0,0 and are cut off if they are larger.
      if (Normal != null)
      {
        return Normal.Size;
      }
      return base.GetPreferredSize(proposedSize);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      #region draw background
      if (_background == null)
      {
        _background = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
        using (Graphics g = Graphics.FromImage(_background))
        {
          // The control's own OnPaintBackground is empty, so the base implementation is called
          // directly to paint the background into the cache bitmap.
          PaintEventArgs pea = new PaintEventArgs(g, this.ClientRectangle);
          base.OnPaintBackground(pea);
        }
      }
      #endregion
      #region draw front
      // All layers are composed offscreen first, so the screen receives only the finished image,
      // not the background and the state image one after another.
      using (Bitmap bm = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb))
      using (Graphics g2 = Graphics.FromImage(bm))
      {
        g2.DrawImage(_background, 0, 0);
        // If the state's image is null, the background alone is shown.
        switch (_buttonState)
        {
          case PushButtonState.Normal:
            if (Normal != null)
            {
              g2.DrawImage(Normal, 0, 0);
            }
            break;

          case PushButtonState.Hot:
            if (Rollover != null)
            {
              g2.DrawImage(Rollover, 0, 0);
            }
            break;

          case PushButtonState.Pressed:
            if (Pressed != null)
            {
              g2.DrawImage(Pressed, 0, 0);
            }
            break;
        }
        e.Graphics.DrawImage(bm, 0, 0);
      }
      #endregion
    }

    /// <summary>
    /// prevent drawing of the control and its
    /// parents background
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // The bounds are in the parent's client coordinates, because Location is relative to the
      // parent. The mouse point goes from this control's client coordinates to screen coordinates
      // to the parent's, so both are in the same space. Example: a control at (10,20) sized 50x30
      // with the mouse at (5,5) gives (15,25), which is inside.
      Point p = this.Location;
      Rectangle bounds = new Rectangle(p.X, this.Location.Y, this.Size.Width, this.Size.Height);

      Point localPoint = this.Parent.PointToClient(this.PointToScreen(new Point(e.X, e.Y)));
      if (bounds.Contains(localPoint))
      {
        // Moving with the left button held inside the bounds shows Pressed. Dragging outside the
        // bounds with it still held shows Normal.
        if (e.Button == MouseButtons.Left)
        {
          _buttonState = PushButtonState.Pressed;
        }
        else
        {
          _buttonState = PushButtonState.Hot;
        }
      }
      else
      {
        _buttonState = PushButtonState.Normal;
      }
      // Every mouse move repaints, even when the state is unchanged.
      this.Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      // Entering does not change the state; the first OnMouseMove sets Hot.
      this.Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      _buttonState = PushButtonState.Normal;
      this.Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      _buttonState = PushButtonState.Pressed;
      this.Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // After a release the button shows Normal even though the pointer is still over it, until
      // the next move sets Hot.
      _buttonState = PushButtonState.Normal;
      this.Invalidate();
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Any change in position or size discards the cached background, so the next OnPaint
      // captures it at the current bounds.
      _background = null;
    }

    protected override void OnMove(EventArgs e)
    {
      base.OnMove(e);
      _background = null;
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
      base.OnClientSizeChanged(e);
      _background = null;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      _background = null;
    }

    /// <summary>
    /// Controls alternative design time presentation of PictureButton.
    /// </summary>
    public class PictureButtonDesigner : ControlDesigner
    {
      /// <summary>
      /// Hides unused properties from user at design time.
      /// </summary>
      /// <param name="properties">collection of properties to filter.</param>
      protected override void PreFilterProperties(IDictionary properties)
      {
        // Remove all unwanted properties
        properties.Remove("Appearance");
        properties.Remove("AutoCheck");
        properties.Remove("AutoEllipsis");
        properties.Remove("BackgroundImage");
        properties.Remove("BackgroundImageLayout");
        properties.Remove("BackColor");
        properties.Remove("CheckAlign");
        properties.Remove("Checked");
        properties.Remove("ContextMenuStrip");
        properties.Remove("FlatAppearance");
        properties.Remove("FlatStyle");
        properties.Remove("Font");
        properties.Remove("Image");
        properties.Remove("ImageAlign");
        properties.Remove("ImageIndex");
        properties.Remove("ImageKey");
        properties.Remove("ImageList");
        // Text is removed here but not in GradientButtonDesigner, because OnPaint never draws text
        // for this button.
        properties.Remove("Text");
        properties.Remove("ForeColor");
        properties.Remove("TextAlign");
        properties.Remove("TextImageRelation");
        properties.Remove("UseCompatibleTextRendering");
        properties.Remove("UseVisualStyleBackColor");
      }
    }
  }
}
