/// <summary>
/// A request on its way to the server: the game's request and the HTTP request that carries it.
/// </summary>
public class WWWRequest
{
    public AbstractRequest request;
    public HTTP.Request www;

    public WWWRequest(AbstractRequest request, HTTP.Request www)
    {
        this.request = request;
        this.www = www;
    }

    public override string ToString()
    {
        return string.Format("WWWRequest: {0}, {1}", request, www.InfoString(false));
    }
}
