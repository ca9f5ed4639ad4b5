namespace FluxCore
{
    /// <summary>
    /// Which client connection a batch goes through.
    /// </summary>
    public enum FluxCoreClients
    {
        Default
    }
}
