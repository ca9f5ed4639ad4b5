using System;
using Newtonsoft.Json;

namespace FluxCore.Social
{
    /// <summary>
    /// Body of a message between players, sent as JSON of its public members.
    /// </summary>
    [Serializable]
    public abstract class FluxMessageBase
    {
        /// <summary>
        /// The body class of each message type.
        /// </summary>
        public static Type BodyType(FluxMessageType type)
        {
            switch (type)
            {
                case FluxMessageType.MESSAGE_GIFT:
                    return typeof(FluxGiftMessage);
                case FluxMessageType.MESSAGE_GIFT_REQUEST:
                    return typeof(FluxGiftRequestMessage);
                default:
                    return typeof(FluxNewspaperMessage);
            }
        }

        public static FluxMessageBase Parse(FluxMessageType type, string json)
        {
            return string.IsNullOrEmpty(json) ? null : (FluxMessageBase) JsonConvert.DeserializeObject(json, BodyType(type));
        }
    }
}
