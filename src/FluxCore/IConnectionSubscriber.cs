namespace FluxCore
{
    /// <summary>
    /// Told by ConnectionManager when the backend is lost, reached again, or never reached at start.
    /// </summary>
    public interface IConnectionSubscriber
    {
        void OnFluxConnectionLoss();

        void OnFluxConnectionRestored();

        void OnFluxInitConnectionFail();
    }
}
