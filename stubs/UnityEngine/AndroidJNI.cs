// Stand-in for the Unity engine's Java bridge on Android (not this project's code): AndroidJNI,
// AndroidJavaObject and jvalue. No Java runs here; a static call is printed as the device's
// native call, with its arguments.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct jvalue
	{
		public bool z;
		public int i;
		public IntPtr l;
	}

	public class AndroidJavaObject : IDisposable
	{
		internal static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
		readonly IntPtr handle;

		/// <summary>Only java.lang.String is made here: its value is the first argument.</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			handle = AndroidJNI.Handle(args.Length > 0 ? args[0] : className);
		}

		public IntPtr GetRawObject() { return handle; }

		/// <summary>Releases the reference: the handle no longer names the value.</summary>
		public void Dispose() { objects.Remove(handle); }
	}

	public static class AndroidJNI
	{
		static readonly List<string> names = new List<string> { null };
		static int handles;

		internal static IntPtr Handle(object value)
		{
			IntPtr h = new IntPtr(++handles);
			AndroidJavaObject.objects[h] = value;
			return h;
		}

		static IntPtr Name(string name)
		{
			names.Add(name);
			return new IntPtr(names.Count - 1);
		}

		public static IntPtr FindClass(string name) { return Name(name); }

		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return Name(names[(int)clazz] + "." + name + " " + sig); }

		/// <summary>Printed as "native: class.method(args)"; the signature says which jvalue field each argument is.</summary>
		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			string method = names[(int)methodID];
			string sig = method.Substring(method.IndexOf(' ') + 2);
			List<string> shown = new List<string>();
			for (int i = 0, s = 0; i < args.Length; i++)
			{
				char kind = sig[s];
				if (kind == 'L') s = sig.IndexOf(';', s) + 1; else s++;
				shown.Add(kind == 'Z' ? args[i].z.ToString().ToLowerInvariant() : kind == 'I' ? args[i].i.ToString() : Quote(args[i].l));
			}
			Engine.Print("native: " + method.Substring(0, method.IndexOf(' ')) + "(" + string.Join(", ", shown) + ")");
		}

		static string Quote(IntPtr l)
		{
			return AndroidJavaObject.objects.TryGetValue(l, out object o) ? "\"" + o + "\"" : "null";
		}
	}
}
