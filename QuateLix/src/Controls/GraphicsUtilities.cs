using System.Drawing;

namespace QuateLix.Controls
{
    /// <summary>
    /// Provides some custom Graphics methods.
    /// </summary>
    public struct GraphicsUtilities 
    { 
        /// <summary>
        /// Returns a closed GraphicsPath of a rounded rectangle of the given Rectangle
        /// </summary>
        /// <param name="r">The bounding Rectangle</param>
        /// <param name="radius">The radius of the angled corners</param>
        /// <returns>a closed GraphicsPath of a rounded rectangle of the given Rectangle</returns>
	   public static System.Drawing.Drawing2D.GraphicsPath GetRoundPath(System.Drawing.Rectangle r, float radius)
	   {
		  // Rounds all four corners.
		  return GetRoundPath(r, radius, RectangleCorners.All);
	   }

	   /// <summary>
	   /// Returns a closed GraphicsPath of a rounded rectangle of the given Rectangle with only the specified corners rounded.
	   /// </summary>
	   /// <param name="r">The bounding Rectangle</param>
	   /// <param name="radius">The radius of the angled corners</param>
	   /// <param name="corners">The corners to round</param>
	   /// <returns>a closed GraphicsPath of a rounded rectangle of the given Rectangle</returns>
	   public static System.Drawing.Drawing2D.GraphicsPath GetRoundPath(System.Drawing.Rectangle r, float radius, RectangleCorners corners)
	   {
		  // Float copies let the arc math use the fractional radius without integer truncation.
		  float width = r.Width;
		  float height = r.Height;
		  float left = r.X;
		  float top = r.Y;
		  // AddArc takes a bounding box, so a corner of radius 5 needs a 10x10 box; a radius above
		  // half the width or height makes the arcs overlap.
		  float epsilon = radius * 2; // diameter

		  System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

		  gp.StartFigure();
		  // Each corner is either a quarter arc or a square corner made of two segments; both
		  // start and end a radius away from the corner, so consecutive pieces join with straight
		  // edges.
		  if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
		  {
			 // 180 to 270 degrees traces the top-left quarter clockwise, keeping the whole path in
			 // one winding direction.
			 gp.AddArc(left, top, epsilon, epsilon, 180, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] {
						     new PointF(r.Left, r.Top + radius),
						     new PointF(r.Left, r.Top),
						     new PointF(r.Left + radius, r.Top)});
		  }
		  // Each marker closes one corner section, so the path can be walked one corner at a time.
		  gp.SetMarkers();

		  if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
		  {
			 gp.AddArc(left + width - epsilon, top, epsilon, epsilon, 270, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] {
						     new PointF(r.Right - radius, r.Top),
						     new PointF(r.Right, r.Top),
						     new PointF(r.Right, r.Top + radius)});
		  }
		  gp.SetMarkers();

		  if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
		  {
			 gp.AddArc(left + width - epsilon, top + height - epsilon, epsilon, epsilon, 0, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] { new PointF(r.Right, r.Bottom - radius),
								  new PointF(r.Right, r.Bottom),
								  new PointF(r.Right-radius, r.Bottom)});
		  }
		  gp.SetMarkers();

		  if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
		  {
			 gp.AddArc(left, top + height - epsilon, epsilon, epsilon, 90, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] { new PointF(r.Left + radius, r.Bottom),
								  new PointF(r.Left, r.Bottom),
								  new PointF(r.Left, r.Bottom - radius)});
		  }
		  gp.CloseFigure();

		  return gp;
	   }

	   /// <summary>
	   /// Gets a shrunken path
	   /// </summary>
	   /// <param name="r">bounding rectangle</param>
	   /// <param name="radius">corner radius</param>
	   /// <param name="delta">shrunken amount</param>
	   /// <param name="corners">The corners to round</param>
	   /// <returns>a GraphicsPath of the shrunken rounded rectangle</returns>
	   public static System.Drawing.Drawing2D.GraphicsPath GetRoundPath(System.Drawing.Rectangle r, float radius, float delta, RectangleCorners corners)
	   {
		  // Delta shrinks only the right and bottom edges of rounded corners; the left and top
		  // stay put, and square corners still use the full rectangle.
		  float width = r.Width - delta;
		  float height = r.Height - delta;
		  float left = r.X;
		  float top = r.Y;
		  float epsilon = radius * 2; // diameter

		  System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

		  // Unlike the overload above, this version neither starts nor closes a figure, so the
		  // caller gets an open path.
		  if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
		  {
			 gp.AddArc(left, top, epsilon, epsilon, 180, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] {
						     new PointF(r.Left, r.Top + radius),
						     new PointF(r.Left, r.Top),
						     new PointF(r.Left + radius, r.Top)});
		  }
		  gp.SetMarkers();

		  if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
		  {
			 gp.AddArc(left + width - epsilon, top, epsilon, epsilon, 270, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] {
						     new PointF(r.Right - radius, r.Top),
						     new PointF(r.Right, r.Top),
						     new PointF(r.Right, r.Top + radius)});
		  }
		  gp.SetMarkers();

		  if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
		  {
			 gp.AddArc(left + width - epsilon, top + height - epsilon, epsilon, epsilon, 0, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] { new PointF(r.Right, r.Bottom - radius),
								  new PointF(r.Right, r.Bottom),
								  new PointF(r.Right - radius, r.Bottom) });
		  }
		  gp.SetMarkers();

		  if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
		  {
			 gp.AddArc(left, top + height - epsilon, epsilon, epsilon, 90, 90);
		  }
		  else
		  {
			 gp.AddLines(new PointF[] { new PointF(r.Left + radius, r.Bottom),
								  new PointF(r.Left, r.Bottom),
								  new PointF(r.Left, r.Bottom - radius)});
		  }
		  return gp;
	   }

	   /// <summary>
	   /// A flags defintion of corners for the <see cref="GetRoundPath"/> methods. 
	   /// </summary>
	   public enum RectangleCorners
	   {
		  None = 0,
		  TopLeft = 1,
		  TopRight = 2,
		  BottomLeft = 4,
		  BottomRight = 8,
		  All = TopLeft | TopRight | BottomLeft | BottomRight,
	   }
    }

   
}
