using System;

namespace FluxCore.Social
{
    /// <summary>
    /// A message that delivers a newspaper (e.g. support rewards) to a player.
    /// </summary>
    [Serializable]
    public class FluxNewspaperMessage : FluxMessageBase
    {
        public FluxNewspaperData FluxNewspaperData;

        public FluxNewspaperMessage()
        {
        }

        public FluxNewspaperMessage(FluxNewspaperData data)
        {
            FluxNewspaperData = data;
        }
    }
}
