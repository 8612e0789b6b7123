using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trail of the online save steps: each step is logged and the last MaxEntries are kept.
/// </summary>
public static class SaveInfo
{
    const int MaxEntries = 50;

    internal static List<string> entries = new List<string>();

    /// <summary>
    /// localHash is the save being uploaded, remoteHash the server save it follows, serverHash
    /// what the server answered ("unknown", "empty" or empty when it did not), step the flow's
    /// step, e.g. "start_saving" or "saved".
    /// </summary>
    public static void CollectSaveInfo(string localHash, string remoteHash, string serverHash, string desc, string step)
    {
        string entry = string.Format(
            "{0}: local {1}, remote {2}, server {3}, desc {4}",
            step,
            localHash,
            remoteHash,
            serverHash,
            desc);
        Debug.Log("SAVE INFO: " + entry);
        entries.Add(entry);
        if (entries.Count > MaxEntries)
        {
            entries.RemoveAt(0);
        }
    }
}
