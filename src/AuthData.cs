/// <summary>
/// Carries the login token and adds it to a request as the "loginToken" header.
/// </summary>
public class AuthData
{
    internal string loginToken;

    public AuthData(string loginToken)
    {
        this.loginToken = loginToken;
    }

    internal void WrapRequest(AbstractRequest request)
    {
        request.AddHeader("loginToken", loginToken);
    }
}
