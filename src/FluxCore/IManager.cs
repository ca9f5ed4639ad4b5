namespace FluxCore
{
    /// <summary>
    /// A manager that becomes ready some time after it starts.
    /// </summary>
    public interface IManager
    {
        bool IsReady();
    }
}
