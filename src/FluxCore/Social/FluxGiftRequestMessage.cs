using System;

namespace FluxCore.Social
{
    /// <summary>
    /// A request to a friend for a gift: what kind (GiftType, 0 is a life) and how much extra.
    /// </summary>
    [Serializable]
    public class FluxGiftRequestMessage : FluxMessageBase
    {
        public string ReceiverId;
        public int GiftType;
        public int GiftValue;

        public FluxGiftRequestMessage()
        {
        }

        public FluxGiftRequestMessage(string receiverId, int giftType, int giftValue)
        {
            ReceiverId = receiverId;
            GiftType = giftType;
            GiftValue = giftValue;
        }
    }
}
