using System;

namespace Core.Client
{
    /// <summary>
    /// A failed backend request: ErrorCode is the HTTP-like status (404 when the thing asked for
    /// does not exist, 0 when no server could be reached).
    /// </summary>
    public class ApiException : Exception
    {
        public int ErrorCode { get; private set; }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
