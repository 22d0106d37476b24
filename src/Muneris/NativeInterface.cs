using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;

namespace Muneris {
    /// <summary>
    /// The device side of Muneris: static calls into the Java plug-ins on Android, pages opened
    /// in the browser, and what the device says of itself.
    /// </summary>
    public static class NativeInterface {
        /// <summary>
        /// Calls a static void Java method taking only strings, e.g.
        /// JNICallVoid("com/example/Plugin", "initialize", key, version). Only Android has Java.
        /// </summary>
        public static void JNICallVoid(string className, string methodName, params string[] args) {
            if (Application.platform != RuntimePlatform.Android) return;
            IntPtr clazz = AndroidJNI.FindClass(className);
            StringBuilder sig = new StringBuilder("(");
            jvalue[] values = new jvalue[args.Length];
            for (int i = 0; i < args.Length; i++) {
                sig.Append("Ljava/lang/String;");
                values[i].l = new AndroidJavaObject("java.lang.String", new object[] { args[i] }).GetRawObject();
            }
            sig.Append(")V");
            IntPtr method = AndroidJNI.GetStaticMethodID(clazz, methodName, sig.ToString());
            AndroidJNI.CallStaticVoidMethod(clazz, method, values);
        }

        public static void DisplayURL(string url) {
            Application.OpenURL(url);
        }

        public static string GetDeviceID() {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetDeviceCountry() {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        public static string GetDeviceLanguage() {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// The hardware address of the first network interface that is up, other than loopback,
        /// as "02:fc:00:00:00:01"; empty when there is none.
        /// </summary>
        public static string GetDeviceMACAddress() {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                byte[] address = nic.GetPhysicalAddress().GetAddressBytes();
                if (address.Length == 0) continue;
                return BitConverter.ToString(address).Replace('-', ':').ToLowerInvariant();
            }
            return string.Empty;
        }
    }
}
