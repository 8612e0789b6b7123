/*
 * Turns text holding one key,value pair per line into a string dictionary;
 * LeaderboardAchievementService uses it to read its achievement and leaderboard id tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class DictionaryParser : MonoBehaviour
{
    internal static Dictionary<string, string> Parse(string text)
    {
        if (text == null)
        {
            Debug.Log("Text is null");
            return null;
        }
        var lines = text.Split('\n');
        if (lines.Length == 0)
        {
            return null;
        }

        var result = new Dictionary<string, string>();
        foreach (var line in lines)
        {
            var splitedText = line.Split(',');
            // Only lines with exactly one comma are kept. An empty line, such as the one after a
            // trailing newline, splits into one field and is logged as bad.
            if (splitedText.Length == 2)
            {
                result.Add(splitedText[0], splitedText[1]);
            }
            else
            {
                Debug.LogError("Bad line:" + line);
            }
        }
        return result;
    }
}
