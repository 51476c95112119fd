/*
 * One shared dictionary of named values. Set overwrites, a missing key gives the caller's default,
 * and Get casts the stored object to T, so a value stored as another type fails the cast.
 */
using System.Collections.Generic;

namespace OG
{
    // What the scene before sets for the next one.
    public class SceneTransaction
    {
        public static readonly SceneTransaction Instance = new();

        private readonly Dictionary<string, object> values = new();

        public void Set(string key, object value) => values[key] = value;

        public T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object value) ? (T)value : defaultValue;

        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
    }
}
