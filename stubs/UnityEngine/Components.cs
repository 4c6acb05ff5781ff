// Stand-in for the Unity engine's physics, audio, particles and animation components (UnityEngine.Collider,
// BoxCollider, Physics, AudioSource, AudioClip, AudioListener, ParticleSystem, Animator): they keep their
// state; triggers and raycasts test axis-aligned boxes; nothing sounds or animates.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// The world box around the collider's eight corners.
		public override Bounds bounds {
			get {
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for(int i = 0; i < 8; i++){
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public static class Physics {
		internal static readonly List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		static List<Collider> ActiveColliders(){
			List<Collider> colliders = new List<Collider>();
			foreach(Collider c in Object.FindObjectsOfType<Collider>()){
				if(c.enabled) colliders.Add(c);
			}
			return colliders;
		}

		/// <summary>
		/// Unlike Unity, which tests each collider's real shape and skips one containing the
		/// origin, this stub tests world bounding boxes, so an origin inside a box counts as a hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction){
			Ray ray = new Ray(origin, direction);
			foreach(Collider c in ActiveColliders()){
				if(c.bounds.IntersectRay(ray)) return true;
			}
			return false;
		}

		/// When two colliders begin to overlap and at least one is a trigger, both objects' scripts get OnTriggerEnter.
		internal static void Step(){
			List<Collider> colliders = ActiveColliders();
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for(int i = 0; i < colliders.Count; i++){
				for(int j = i + 1; j < colliders.Count; j++){
					Collider a = colliders[i], b = colliders[j];
					// Unlike Unity, no Rigidbody is needed for a trigger to fire here, and
					// OnTriggerExit and OnTriggerStay are never sent.
					if(a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if(!touching.Contains(pair)) entered.Add(pair);
				}
			}
			touching.Clear();
			touching.AddRange(now);
			foreach(KeyValuePair<Collider, Collider> pair in entered){
				SendTrigger(pair.Key, pair.Value);
				SendTrigger(pair.Value, pair.Key);
			}
		}

		static void SendTrigger(Collider self, Collider other){
			if(self == null || other == null || !self.gameObject.activeInHierarchy) return;
			foreach(MonoBehaviour mb in self.GetComponents<MonoBehaviour>()) Host.Call(mb, "OnTriggerEnter", other);
		}
	}

	public sealed class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream){
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = 1f * lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Pause or Stop, even after a non-looping clip would have ended
		/// in Unity.
		/// </summary>
		public void Play(){ isPlaying = true; }
		public void Pause(){ isPlaying = false; }
		public void Stop(){ isPlaying = false; }
	}

	public static class AudioListener {
		public static float volume = 1f;
		public static bool pause;
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			public Color color;
			public float rotation;
		}

		Particle[] particles = new Particle[0];
		public int maxParticles = 1000;

		public bool isPlaying { get; private set; }
		public void Play(){ isPlaying = true; }

		public int GetParticles(Particle[] buffer){
			int count = Math.Min(buffer.Length, particles.Length);
			Array.Copy(particles, buffer, count);
			return count;
		}

		public void SetParticles(Particle[] buffer, int size){
			particles = new Particle[Math.Min(size, maxParticles)];
			Array.Copy(buffer, particles, particles.Length);
		}
	}

	/// Records the triggers set on it; the animation's events are sent by the host.
	public class Animator : Behaviour {
		public readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name){ triggers.Add(name); }
	}
}
