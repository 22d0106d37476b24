using System;

/// <summary>
/// One platform's settings, filled in PluginsController's inspector.
/// </summary>
[Serializable]
public class PlatformSettings
{
	public string bundleId;
	public string appKey;
	public string appVersion;
	public bool adsEnabled = true;
	public string ratingURL;
	public string infoURL;
}
