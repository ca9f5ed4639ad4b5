using System;

namespace FluxCore.Social
{
    /// <summary>
    /// A gift to a friend: what kind (GiftType, 0 is a life) and how much extra.
    /// </summary>
    [Serializable]
    public class FluxGiftMessage : FluxMessageBase
    {
        public string ReceiverId;
        public int GiftType;
        public int GiftValue;

        public FluxGiftMessage()
        {
        }

        public FluxGiftMessage(string receiverId, int giftType, int giftValue)
        {
            ReceiverId = receiverId;
            GiftType = giftType;
            GiftValue = giftValue;
        }
    }
}
