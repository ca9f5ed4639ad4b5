using System.Collections.Generic;

namespace FluxCore.Social
{
    /// <summary>
    /// Told by the MessageManager about newly arrived messages and about messages it sent.
    /// </summary>
    public interface IMessageSubscriber
    {
        void MessageArrived(List<FluxMessageInfo> messageList);

        void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType);
    }
}
