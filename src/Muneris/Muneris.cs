/*
 * Option objects and message-type constants whose fields start with preset defaults.
 */
using UnityEngine;

namespace Muneris {
    public class BannerAdOptions {
        /// <summary>
        /// Constructors that take no orientation keep this bottom default, and size keeps the
        /// enum's default value unless it is passed in.
        /// </summary>
        public BannerAdsOrientation orientation = BannerAdsOrientation.MUNERIS_BANNER_ADS_ORIENTATION_BOTTOM;
        public BannerAdsSize size;
		
		public BannerAdOptions(BannerAdsOrientation orientation, BannerAdsSize size) {
			this.orientation = orientation;
			this.size = size;
		}

		public BannerAdOptions(BannerAdsOrientation orientation) {
			this.orientation = orientation;
		}
		
		public BannerAdOptions() {
		}
    }

    /// <summary>
    /// Static fields, not constants, so they can be reassigned at runtime. ALL is -1.
    /// </summary>
    public static class MessageTypes {
        public static int MUNERIS_MESSAGE_CREDIT = 1;
        public static int MUNERIS_MESSAGE_TEXT = 2;
        public static int MUNERIS_MESSAGE_ALL = -1;
    }

    public class GetMessageOptions {
        public int types = MessageTypes.MUNERIS_MESSAGE_ALL;
        /// <summary>
        /// Defaults ask for all message types with a maxCount of -1.
        /// </summary>
        public int maxCount = -1;
        public GetMessageOptions() {

        }
    }
}
