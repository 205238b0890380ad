namespace QuateLix.Controls
{
    /// <summary>
    /// A tab of the main window: a rounded navigation button that, as a radio button, unchecks the
    /// other tabs beside it when it is checked.
    /// </summary>
    public class TabButton : TertiaryNavigationButton
    {
        public TabButton()
        {
            BorderStyle = ButtonBorderStyle.Rounded;
        }

        /// <summary>
        /// The corner radius; the faces are drawn again at the next paint.
        /// </summary>
        public float Radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                _checked = null;
                Invalidate();
            }
        }
    }
}
