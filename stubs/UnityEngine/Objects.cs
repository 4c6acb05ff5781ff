// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform, coroutines). The life cycle and the frame loop live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Only components are searched, so asking for GameObject returns an empty array in this stub,
	/// unlike Unity, which returns the active game objects.
	/// </summary>
	public class Object {
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b){
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if(aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b){ return !(a == b); }
		public static implicit operator bool(Object o){ return o != null; }
		public override bool Equals(object other){ return other is Object && this == (Object)other; }
		public override int GetHashCode(){ return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Host.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Host.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0f){ Host.Destroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f){ Host.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj){ Host.DestroyNow(obj); }
		/// <summary>
		/// The body is empty in this stub, so the call has no effect, unlike Unity, which keeps the
		/// target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target){ }

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach(GameObject go in Host.Snapshot()){
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go.components){
					if(c is T && !c.destroyed) found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public static void print(object message){ Debug.Log(message); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// A template (prefab) or a clone under construction: it and its children stay asleep and out of the scene.
		internal bool inert;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name){
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.Register(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if(!active || inert || destroyed) return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		internal bool inScene {
			get {
				if(inert || destroyed) return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.inScene;
			}
		}

		public void SetActive(bool value){
			if(value == active) return;
			if(value){
				active = true;
				Host.Activate(this);
			} else {
				List<GameObject> wasActive = Host.ActiveHierarchy(this);
				active = false;
				Host.Deactivate(wasActive);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType){
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			Host.FillSerialized(c);
			components.Add(c);
			if(activeInHierarchy) Host.Wake(c);
			return c;
		}

		public T GetComponent<T>(){ return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type){
			foreach(Component c in components){
				if(type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>(){
			List<T> found = new List<T>();
			foreach(Component c in components){
				if(c is T && !c.destroyed) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		/// Host-facing: calls the method on every script of this object, as Unity's animation events do.
		public void SendMessage(string methodName, object value = null){
			foreach(MonoBehaviour mb in GetComponents<MonoBehaviour>()){
				if(value == null) Host.Call(mb, methodName);
				else Host.Call(mb, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type){ return gameObject.GetComponent(type); }
		public T[] GetComponents<T>(){ return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if(m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if(script != null) Host.EnabledChanged(script);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine){ return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName){
			return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, methodName));
		}

		public void StopAllCoroutines(){ Host.StopCoroutines(this, null); }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			T instance = (T)Activator.CreateInstance(typeof(T), true);
			Host.FillSerialized(instance);
			return instance;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waiting;
		internal int frame;
		internal bool atEndOfFrame;
		internal float resumeAt;
		internal bool done;
	}

	public class Transform : Component {
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position {
			get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale); }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true){
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if(parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if(newParent != null) newParent.children.Add(this);
			if(worldPositionStays){
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index){ return children[index]; }

		public void Rotate(Vector3 eulers){ m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle){ Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void Translate(Vector3 translation){ position += rotation * translation; }

		public Vector3 TransformPoint(Vector3 point){
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point){
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(p.x / m_LocalScale.x, p.y / m_LocalScale.y, p.z / m_LocalScale.z);
		}
	}
}
