// Stand-in for the Unity engine's built-in components and assets (not this project's code):
// Renderer, Material, Shader, Texture, Rigidbody, Collider, Camera, the audio parts, Animation,
// ParticleEmitter, Physics and GUI. Nothing is drawn: a renderer only holds its materials, a
// rigidbody moves by its velocity, and sounds are printed as the device would play them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width = 256;
		public int height = 128;
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }

		public void SetColor(string property, Color value)
		{
			if (property == "_Color") color = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { new Material(Shader.Find("Diffuse")) };

		public Material sharedMaterial
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials[0] = value; }
		}

		public Material material
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials[0] = value; }
		}
	}

	public enum ForceMode { Force, Impulse }

	/// <summary>No gravity or collisions: forces change the velocity, the velocity moves the body while it is not kinematic.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Time.deltaTime; }

		public void WakeUp() { }
	}

	/// <summary>A box of the given size around the object's position, for triggers and ray casts.</summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>Every collider whose box the ray crosses within distance.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (GameObject go in Engine.scene.ToArray())
			{
				Collider c = go.destroyed || !go.activeInHierarchy ? null : go.collider;
				if (c == null) continue;
				Vector3 min = go.transform.position - c.size / 2, max = go.transform.position + c.size / 2;
				float near = 0, far = distance;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
					hits.Add(new RaycastHit { collider = c, distance = near });
			}
			return hits.ToArray();
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	public class Camera : Behaviour
	{
		public float depth;

		/// <summary>The live camera tagged MainCamera.</summary>
		public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.camera; } }
	}

	public class AudioListener : Behaviour
	{
		/// <summary>0 silences every sound.</summary>
		public static float volume = 1f;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>Printed as the device would play it, unless the listener's volume is 0.</summary>
		public void Play()
		{
			if (clip != null && AudioListener.volume > 0) Engine.Print("sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		public void PlayOneShot(AudioClip c)
		{
			if (c != null && AudioListener.volume > 0) Engine.Print("sound: " + c.name);
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { return isPlaying = true; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public static class GUI
	{
		/// <summary>Nothing is drawn here.</summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
