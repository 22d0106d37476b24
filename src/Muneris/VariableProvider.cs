using LitJson;

namespace Muneris {
    /// <summary>
    /// A JSON object of settings: the whole configuration (one section per plug-in) or one
    /// plug-in's section of it.
    /// </summary>
    public class VariableProvider {
        private JsonData data;

        public VariableProvider(JsonData data) {
            this.data = data;
        }

        /// <summary>
        /// The value of a key, or null when the key is absent or null.
        /// </summary>
        public object Get(string key) {
            return data.ContainsKey(key) ? data[key] : null;
        }

        /// <summary>
        /// Merges new envars into the settings: an object goes into the object of the same key,
        /// key by key, and any other value replaces the old one. Says whether anything changed.
        /// </summary>
        public bool Update(JsonData envars) {
            return Merge(data, envars);
        }

        private static bool Merge(JsonData into, JsonData from) {
            bool changed = false;
            foreach (string key in from.Keys) {
                JsonData value = from[key];
                JsonData old = into.ContainsKey(key) ? into[key] : null;
                if (old != null && old.IsObject && value != null && value.IsObject) {
                    changed |= Merge(old, value);
                } else if (!into.ContainsKey(key) || ToJson(old) != ToJson(value)) {
                    into[key] = value;
                    changed = true;
                }
            }
            return changed;
        }

        private static string ToJson(JsonData value) {
            return value == null ? "null" : value.ToJson();
        }
    }
}
