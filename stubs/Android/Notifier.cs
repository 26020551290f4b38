// Stand-in for the Android notification plugin com.sylato.notification_library.Notifier (the device side):
// keeps the daily schedules and a "touched" (opened from) flag per notification id.
using System.Collections.Generic;

namespace com.sylato.notification_library
{
    public class Notifier
    {
        public class Schedule
        {
            public int Hour;
            public int Minute;
            public int[] Repeats;
        }

        private static readonly Dictionary<int, Schedule> s_Schedules = new Dictionary<int, Schedule>();
        private static readonly HashSet<int> s_Touched = new HashSet<int>();

        // What is scheduled on the device, by id.
        public static IReadOnlyDictionary<int, Schedule> Schedules { get { return s_Schedules; } }

        // The player opens the app from notification id.
        public static void open(int id)
        {
            s_Touched.Add(id);
        }

        public Notifier(object activity)
        {
        }

        public void setTouched(int id, bool touched)
        {
            if (touched)
            {
                s_Touched.Add(id);
            }
            else
            {
                s_Touched.Remove(id);
            }
        }

        public bool getTouched(int id)
        {
            return s_Touched.Contains(id);
        }

        public void stop(int id)
        {
            s_Schedules.Remove(id);
        }

        public void scheduleEverydayAt(int id, bool idempotent, bool hidden, string title, string text, int hour, int minute, int[] repeats)
        {
            s_Schedules[id] = new Schedule { Hour = hour, Minute = minute, Repeats = repeats };
        }
    }
}
