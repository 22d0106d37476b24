/*
 * Plain data classes describe the app, device, agent, user and locale, and JSONHeader.BuildHeader
 * fills one of each into a single header. It reads Manager for the bundle id, app version and
 * agent version, Unity's Screen, SystemInfo and Application for the device and engine details, and
 * NativeInterface for the country, language, device id and MAC address. The app section is always
 * created as AndroidAppData, whose packageName holds the bundle id. The other data classes carry
 * fields only.
 */
using UnityEngine;
using System;

namespace Muneris {
    public class JSONAppData {
		public string ver;
	}

	public class AndroidAppData: JSONAppData {
        public string packageName;
	}

	public class IPhoneAppData: JSONAppData {
        public string bundleId;
	}

    public class JSONDeviceData {
		public string screenSize;
        public string osVer;
        public string manuf;
        public string osName;
        public string model;
    }

	public class JSONAgentData {
        public string platform;
        public string name;
        public string ver;
		public JSONSystemData system; 
    }

    public class JSONSystemData {
        public string name;
		public string ver;
    }

    public class JSONUserData {
        public string deviceId;
        public string mac;
    }


    public class JSONLocaleData {
        public string lang;
        public string country;
    }

    public class JSONHeader {
        public JSONAppData app;
        public JSONDeviceData device;
        public JSONAgentData agent;
        public JSONUserData user;
        public JSONLocaleData locale;

		/// <summary>
		/// Both editor platforms match the first branch and return "android", before the later
		/// checks that also list them. Any platform with no branch falls through to the final
		/// return.
		/// </summary>
		private static string GetAgentID() {
			if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
				return "android";	
			}else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				return "ios";	
			}else if(Application.platform == RuntimePlatform.LinuxPlayer) {
				return "linux";	
			}else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
				return "osx";	
			}else if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				return "windows";	
			}else if(Application.platform == RuntimePlatform.Android) {
				return "android";	
			}
			return "unknwon";	
		}

		/// <summary>
		/// Builds and returns a new header on each call, with every section set.
		/// </summary>
		public static JSONHeader BuildHeader() {
			Manager mgr = Manager.GetSingleton();
			JSONHeader header = new JSONHeader();
			
			JSONAppData app = new AndroidAppData() { packageName = Manager.GetBundleId() };
			app.ver = Manager.GetApplicationVersion();
			header.app = app;
			
			JSONDeviceData device = new JSONDeviceData();
			// Width and height joined by "x", e.g. 1920 and 1080 give "1920x1080".
			device.screenSize = Screen.width + "x" + Screen.height;
			device.model = SystemInfo.deviceModel;
			
			// Splits at the last space, so "Mac OS X 10.15" gives name "Mac OS X" and version
			// "10.15". The string must contain a space: without one, LastIndexOf returns -1 and
			// Substring(0, -1) throws.
			string os = SystemInfo.operatingSystem;
			int lastSpace = os.LastIndexOf(" ");
			var parts = new string[] { os.Substring(0, lastSpace), os.Substring(lastSpace + 1, os.Length - lastSpace - 1) };
			device.osName = parts[0];
			device.osVer = parts[1];
			
			// The manufacturer is a fixed label chosen by platform, and is not read from the
			// device.
			if(Application.platform == RuntimePlatform.Android) {
				device.manuf = "Android Manufacturer";
			}else if(Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) {
				device.manuf = "Apple";
			}else {
				device.manuf = "Unknown";
			}
			header.device = device;
			
			JSONAgentData agent = new JSONAgentData();
			agent.ver = Manager.GetVersion();
			agent.platform = GetAgentID();
			agent.name = "muneris";
			JSONSystemData sysData = new JSONSystemData();
			sysData.ver = Application.unityVersion;
			sysData.name = "unity";
			agent.system = sysData;
			header.agent = agent;

			JSONLocaleData locale = new JSONLocaleData();
			locale.country = NativeInterface.GetDeviceCountry();
			locale.lang = NativeInterface.GetDeviceLanguage();
			header.locale = locale;

			JSONUserData user = new JSONUserData();
			user.deviceId = NativeInterface.GetDeviceID();
			user.mac = NativeInterface.GetDeviceMACAddress();
			header.user = user;

			return header;
		}

    }
}
