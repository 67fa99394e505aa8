// Stand-in for the analytics service (namespace UnityEngine.Analytics): nothing is sent; each event is
// kept with its data, in order, for the host to read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
        }
    }
}
