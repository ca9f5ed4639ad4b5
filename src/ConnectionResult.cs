/// <summary>
/// How a vendor sign-in attempt ended.
/// </summary>
public enum ConnectionResult
{
    Connected,
    ConnectFail,
    LoginCancelled,
    Logout,
    Banned,
    CannotCreateUser
}
