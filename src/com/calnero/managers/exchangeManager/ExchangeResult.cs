namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Answer of a validity check: isValid tells whether the exchange can be made now.
    /// </summary>
    public class ExchangeResult
    {
        public bool isValid;
        public ExchangeData exchange;
        public string message;

        public ExchangeResult()
        {
        }

        public ExchangeResult(bool isValid, ExchangeData exchange, string message)
        {
            this.isValid = isValid;
            this.exchange = exchange;
            this.message = message;
        }
    }
}
