using LitJson;

namespace MunerisPlugin
{
    /// <summary>
    /// The JsonData calls the plug-ins are written with, handed on to LitJson's ContainsKey and
    /// casts.
    /// </summary>
    public static class JsonDataExtensions
    {
        public static bool HasKey(this JsonData data, string key)
        {
            return data.ContainsKey(key);
        }

        public static bool GetBoolean(this JsonData data)
        {
            return (bool) data;
        }

        public static bool ToBoolean(this JsonData data)
        {
            return (bool) data;
        }

        public static int GetInt(this JsonData data)
        {
            return (int) data;
        }
    }
}
