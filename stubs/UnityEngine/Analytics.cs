// A plain stand-in for the Unity Analytics service, which is not rebuilt: each event is written as
// one line to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics: " + customEventName + string.Concat(eventData.Select(
                p => " " + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }
}
