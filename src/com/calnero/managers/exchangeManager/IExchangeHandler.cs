namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Carries out the exchanges of one ExchangeType for ExchangeManager.
    /// </summary>
    public interface IExchangeHandler
    {
        ExchangeType Type { get; }

        bool IsReady();

        ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0);

        bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0);

        bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0);
    }
}
