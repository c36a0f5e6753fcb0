// Stand-in for Xamarin.Essentials.Preferences (the served package throws on this platform): keeps
// the values in memory for the life of the process, with only the overloads the app calls.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value)
        {
            lock (values)
            {
                // As on the device, storing null removes the key.
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
            }
        }

        public static void Set(string key, int value)
        {
            lock (values)
                values[key] = value;
        }

        static T Read<T>(string key, T defaultValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) && value is T stored ? stored : defaultValue;
        }
    }
}
