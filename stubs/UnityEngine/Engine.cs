// Stand-in for the Unity engine's run-time loop (not this project's code): the live scene, Awake
// and Main on creation, Start before the first Update, the per-frame messages, coroutines,
// deferred Destroy with OnDestroy, level loading through the host's level builder, and the
// device output that the host prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static bool detaching;
		static bool building;
		static int pendingLevel = -1;
		static AsyncOperation pendingLoad;

		/// <summary>Builds the objects of a level's scene; set by the host.</summary>
		public static Action<int> LevelBuilder;

		/// <summary>Where the device's doings (sounds, URLs, native and service calls) are printed.</summary>
		public static TextWriter Device = Console.Out;

		public static bool QuitRequested;

		public static void Print(string line) { Device.WriteLine(line); }

		/// <summary>The live objects of the scene.</summary>
		public static GameObject[] Objects { get { return scene.Where(go => !go.destroyed).ToArray(); } }

		internal static void Register(GameObject go)
		{
			if (detaching) return;
			go.inScene = true;
			scene.Add(go);
		}

		internal static GameObject Detached(string name)
		{
			detaching = true;
			try { return new GameObject(name); }
			finally { detaching = false; }
		}

		/// <summary>Takes an object and its children out of the scene: a prefab is an asset.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.inScene = false;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		internal static void Spawn(GameObject go)
		{
			Register(go);
			foreach (Transform child in go.transform.children) Spawn(child.gameObject);
			if (!building) foreach (Component c in go.components.ToArray()) Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			if (building || !(c is MonoBehaviour mb) || mb.awoken || !c.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
			Call(mb, "Main");
		}

		/// <summary>Loads a level at once: the objects not kept by DontDestroyOnLoad go, the host builds the new ones.</summary>
		public static void LoadLevel(int index)
		{
			foreach (GameObject go in scene.ToArray())
				if (!go.transform.root.gameObject.persistent) DestroyNow(go);
			Application.loadedLevel = index;
			building = true;
			try { LevelBuilder?.Invoke(index); }
			finally { building = false; }
			foreach (GameObject go in scene.ToArray())
				foreach (Component c in go.components.ToArray()) Awaken(c);
		}

		internal static AsyncOperation LoadLevelAsync(int index)
		{
			pendingLevel = index;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) list.Add(mb);
			}
			return list;
		}

		/// <summary>One frame of frameTime seconds, scaled by Time.timeScale.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started || mb.destroyed) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "FixedUpdate");
			foreach (GameObject go in scene.ToArray())
			{
				Rigidbody body = go.destroyed ? null : go.rigidbody;
				if (body != null && !body.isKinematic) go.transform.position += body.velocity * Time.deltaTime;
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "Update");
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine co in mb.routines.ToArray()) co.Step();
				mb.routines.RemoveAll(co => co.done);
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "LateUpdate");
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Call(mb, "OnGUI");
			Input.EndFrame();
			EndOfFrame();
			if (pendingLoad != null)
			{
				AsyncOperation op = pendingLoad;
				pendingLoad = null;
				LoadLevel(pendingLevel);
				op.isDone = true;
			}
		}

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
				{
					if (o is GameObject go) DestroyNow(go);
					else if (o is Component c && !c.destroyed) DestroyComponent(c);
				}
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			go.transform.parent = null;
			scene.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		/// <summary>The app sent to the background (true) and back (false).</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		public static void Quit() { Broadcast("OnApplicationQuit", null); }

		/// <summary>The ball (or any body) entering or leaving a trigger: both objects hear of it.</summary>
		public static void Trigger(GameObject a, GameObject b, bool enter)
		{
			string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
			Send(a, message, b.collider);
			Send(b, message, a.collider);
		}

		static void Send(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.enabled) Call(mb, message, arg);
		}

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours()) Call(mb, message, arg);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Sends an engine message to one behaviour, whatever the method's visibility.</summary>
		internal static void Call(MonoBehaviour mb, string message, object arg = null)
		{
			if (!methods.TryGetValue((mb.GetType(), message), out MethodInfo m))
			{
				for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
				methods[(mb.GetType(), message)] = m;
			}
			if (m == null) return;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			object result = Invoke(m, mb, args);
			if (result is IEnumerator routine) mb.StartCoroutine_Auto(routine);
		}

		/// <summary>As in the engine, a script's exception is logged and the frame goes on.</summary>
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		/// <summary>Empties the scene and the engine's statics: a new launch in the same process.</summary>
		public static void Reset()
		{
			scene.Clear();
			pendingDestroy.Clear();
			pendingLoad = null;
			pendingLevel = -1;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
		}
	}
}
