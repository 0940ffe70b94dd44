/*
 * Copies an event's string key/value pairs into an object-valued dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public static class AnalyticHelper
{
    public static void SendEvent(string EventName, Dictionary<string, string> EventData)
    {
        Dictionary<string, object> tmpData = new Dictionary<string, object>();

        // A null EventData throws here; Add can't hit duplicate keys, since they come from a
        // dictionary.
        foreach (KeyValuePair<string, string> pair in EventData)
        {
            tmpData.Add(pair.Key, pair.Value);
        }
    }
}
