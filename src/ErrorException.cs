using System;

/// <summary>
/// An error answered by the server (see WWWRequestEncoder for its shape); error is its code, e.g.
/// "NewerSaveExists" or "ServerOverloaded".
/// </summary>
public class ErrorException : Exception
{
    public string error;

    public ErrorException(string error)
        : base(error)
    {
        this.error = error;
    }

    public override string ToString()
    {
        return "ErrorException: " + error;
    }
}
