namespace FluxCore.Adaptors
{
    /// <summary>
    /// Where a RestRequest parameter goes: the query string or the request body.
    /// </summary>
    public enum ParameterType
    {
        QueryString,
        RequestBody
    }
}
