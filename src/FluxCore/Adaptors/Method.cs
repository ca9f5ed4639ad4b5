namespace FluxCore.Adaptors
{
    /// <summary>
    /// HTTP method of a RestRequest.
    /// </summary>
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
