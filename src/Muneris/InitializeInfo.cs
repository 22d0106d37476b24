/*
 * Initialization settings: bundle and app identifiers, version, key, ads and debug flags.
 */
using UnityEngine;

namespace Muneris {
    public class InitializeInfo {
        public string bundleId;
        public string appVersion;
        public string appKey;
        public bool adsEnabled = true;
        public bool debug = false;
    }
}
