/// <summary>
/// Converts implicitly to bool, true exactly when the reference is non-null.
/// </summary>
public class Nullable
{
    #region Operators

    public static implicit operator bool(Nullable o)
    {
        return o != null;
    }
    #endregion
}
