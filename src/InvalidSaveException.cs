/*
 * Exception carrying a save error code and a description, which ToString appends after the base
 * text.
 */
using System;

public class InvalidSaveException : Exception {
    public readonly string error;
    public readonly string description;

    /// <summary>
    /// base() leaves Message at its default.
    /// </summary>
    public InvalidSaveException(string error, string description) : base() {
        this.error = error;
        this.description = description;
    }

    public override string ToString()
    {
        return string.Format ("{0}, Error: {1}, Description: {2}", base.ToString(), error, description);
    }
}
