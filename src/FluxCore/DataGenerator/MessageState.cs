namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Where a received message stands: received, seen by the player, or acted on (its read
    /// receipt goes back to the server).
    /// </summary>
    public enum MessageState
    {
        Received,
        VIEWED,
        STATUS_SEND_CLIENT_READ_RECEIPT
    }
}
