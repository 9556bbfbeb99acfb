using System;
using iAnywhere.MobiLink.Client;

// Fills a few events as the sync client hands them on, and prints each one, telling the public
// events from the internal ones.
class Program
{
    static void Main()
    {
        DBSC_Event[] events =
        {
            new DBSC_Event { hdl = 1, type = DBSC_EventType.DBSC_EVENTTYPE_SYNC_START, str1 = "sync-1", str2 = "v1" },
            new DBSC_Event { hdl = 1, type = DBSC_EventType.DBSC_EVENTTYPE_PROGRESS_INDEX, str1 = "upload", str2 = "2", val2 = 2 },
            new DBSC_Event { hdl = 1, type = DBSC_EventType.DBSC_EVENTTYPE_PING },
            new DBSC_Event { hdl = 1, type = DBSC_EventType.DBSC_EVENTTYPE_SYNC_DONE, str1 = "sync-1", str2 = "v1" },
        };
        foreach (DBSC_Event e in events)
        {
            string kind = e.type >= DBSC_EventType.DBSC_EVENTTYPE_FIRST_INTERNAL ? "internal" : "public";
            Console.WriteLine($"{kind} {e.type} ({(int)e.type}) str1={e.str1} str2={e.str2} val1={e.val1} val2={e.val2}");
        }
    }
}
