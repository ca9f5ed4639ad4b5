namespace FluxCore.Social
{
    /// <summary>
    /// Kind of a message between players: a request (e.g. a support newspaper), a gift, or a
    /// request for a gift.
    /// </summary>
    public enum FluxMessageType
    {
        Request,
        MESSAGE_GIFT,
        MESSAGE_GIFT_REQUEST
    }
}
