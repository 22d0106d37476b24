namespace Muneris {
    /// <summary>
    /// Where a banner sits; the plug-ins hand the number on to the native side.
    /// </summary>
    public enum BannerAdsOrientation {
        MUNERIS_BANNER_ADS_ORIENTATION_TOP = 0,
        MUNERIS_BANNER_ADS_ORIENTATION_BOTTOM = 1
    }

    /// <summary>
    /// A banner's size; an options object that sets none has the default.
    /// </summary>
    public enum BannerAdsSize {
        MUNERIS_BANNER_ADS_SIZE_DEFAULT = 0
    }
}
