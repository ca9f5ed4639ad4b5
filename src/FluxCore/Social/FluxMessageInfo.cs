using System;
using FluxCore.DataGenerator;
using Newtonsoft.Json;

namespace FluxCore.Social
{
    /// <summary>
    /// A received message: who sent it, its type, its body and where it stands.
    /// </summary>
    [Serializable]
    public class FluxMessageInfo
    {
        public long Id;
        public string senderId;
        public FluxMessageType MessageType;
        public string Body;
        public MessageState State;
        public long Time;
        [JsonIgnore] private FluxMessageBase _message;

        /// <summary>
        /// Set by the MessageManager when the state is changed, so the change reaches the server.
        /// </summary>
        [JsonIgnore] public Action<FluxMessageInfo> OnStateChanged;

        [JsonIgnore]
        public FluxMessageBase Message
        {
            get { return _message ?? (_message = FluxMessageBase.Parse(MessageType, Body)); }
        }

        public void ChangeState(MessageState state)
        {
            State = state;
            if (OnStateChanged != null) OnStateChanged(this);
        }
    }
}
