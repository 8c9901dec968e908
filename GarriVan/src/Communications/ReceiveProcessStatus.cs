namespace GarriVan.Communications
{
    /// <summary>
    /// Provides status about the receipt of serial data.
    /// </summary>
    public enum ReceiveProcessStatus
    {
        /// <summary>
        /// Unknown is listed first, so it takes the value zero and is the default for an unassigned
        /// status. Reordering these members changes their numeric values, and any stored or cast
        /// status would then change meaning.
        /// </summary>
        Unknown,
        Cancelled,
        Success,
        Failure,
        /// <summary>
        /// A timeout has its own member, separate from Failure.
        /// </summary>
        TimeoutElapsed
    }

    /// <summary>
    /// Represents the method that will handle the ReceivingEvent of an IIndicatorCommunications object.
    /// </summary>
    /// <param name="sender">The object inheriting IIndicatorCommunications that generates the event.</param>
    /// <param name="e">A ReceivingEventArgs object with event data.</param>
    public delegate void ReceivingEventHandler(object sender, ReceivingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SendingEvent of an IIndicatorCommunications object.
    /// </summary>
    /// <param name="sender">The object inheriting IIndicatorCommunications that generates the event.</param>
    /// <param name="e">A SendingEventArgs object with event data.</param>
    public delegate void SendingEventHandler(object sender, SendingEventArgs e);
}
