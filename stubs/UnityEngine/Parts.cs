// Stands in for the Unity 4 engine's plain parts: they hold their values; no rendering, no physics, no sound
// (AudioSource prints what plays, so a run can show it).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public int renderQueue = 2000;
		public Material() { }
		public Material(Material source) { name = source.name; renderQueue = source.renderQueue; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Returns the shared material itself, so changing it changes every renderer that shares
		/// it. In Unity, reading material first makes a copy for this renderer alone.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		Particle[] m_particles = new Particle[0];
		public float emissionRate;
		public bool isPlaying;

		public void Play() { isPlaying = true; }

		public int GetParticles(Particle[] particles)
		{
			int count = System.Math.Min(particles.Length, m_particles.Length);
			System.Array.Copy(m_particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[size];
			System.Array.Copy(particles, m_particles, size);
		}
	}

	public class Rigidbody : Component { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float drag;
		public bool fixedAngle;
		public bool isKinematic;
	}

	public class Collider : Behaviour { }

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				GameObject go = Host.s_objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Played(clip);
		}

		public void Stop() { isPlaying = false; }

		/// <summary>
		/// Only prints the clip name. volumeScale and volume are ignored here, while Unity scales
		/// the one-shot's loudness by both.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) { Played(oneShot); }

		void Played(AudioClip played)
		{
			if (!mute && played != null)
				Host.Print("Audio: " + played.name + (loop && played == clip ? " (loop)" : ""));
		}
	}
}
