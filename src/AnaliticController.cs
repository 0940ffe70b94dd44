/*
 * Sends one analytics event named after the enum value, carrying a single name and value pair with
 * the value as invariant-culture text.
 */
using System.Collections.Generic;
using System.Globalization;

// Game analytics events, sent through AnalyticHelper
public static class AnaliticController
{
	public enum AnalticsEvent
	{
		HRTimers
	}

	public static void SendEvent(AnaliticController.AnalticsEvent type, string name, float value)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add(name, value.ToString(CultureInfo.InvariantCulture));
		AnalyticHelper.SendEvent(type.ToString(), data);
	}
}
