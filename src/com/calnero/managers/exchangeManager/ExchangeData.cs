using System;

namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// One change of the player's goods: Value of SubType of Type (negative spends). A reward list
    /// is a list of these; collections give them as JSON fields.
    /// </summary>
    [Serializable]
    public class ExchangeData
    {
        public ExchangeType Type;
        public int SubType;
        public int Value;

        public ExchangeData()
        {
        }

        public ExchangeData(ExchangeType type, int subType, int value)
        {
            Type = type;
            SubType = subType;
            Value = value;
        }

        /// <summary>
        /// The same goods with the opposite sign, which undoes this exchange.
        /// </summary>
        public ExchangeData Inverted()
        {
            return new ExchangeData(Type, SubType, -Value);
        }

        public override string ToString()
        {
            return Type + "/" + SubType + ":" + Value;
        }
    }
}
