namespace FluxCore
{
    /// <summary>
    /// Told by ConnectionManager when the device's network comes or goes.
    /// </summary>
    public interface IBaseConnectionSubscriber
    {
        void OnConnectionLoss();

        void OnConnectToLocal();

        void OnConnectToMobil();
    }
}
