namespace QuateLix.Pridetec
{
    /// <summary>
    /// Raised by PridetecServer when drives come or go.
    /// </summary>
    public delegate void EcoSystemChangedEventHandler(object sender, EcoSystemChangedEventArgs e);
}
