namespace BrasaZa.Inventory.Wpf
{
    /// <summary>
    /// Indicates the state of the stale animation.
    /// </summary>
    public enum StaleAnimation
    {
        /// <summary>
        /// The stop state.
        /// </summary>
        Stop = 0,

        /// <summary>
        /// The pause state.
        /// </summary>
        Pause = 1,

        /// <summary>
        /// The start state.
        /// </summary>
        Start = 2
    }
}
