using System.Collections.Generic;

namespace OG
{
    /// <summary>
    /// The values that the scene before sets for the next one. They outlive the scene load.
    /// </summary>
    public class SceneTransaction
    {
        public static readonly SceneTransaction Instance = new SceneTransaction();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string key, object value)
        {
            values[key] = value;
        }

        public T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out object value) ? (T)value : defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }
    }
}
