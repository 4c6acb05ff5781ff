// Stand-in for the Unity engine's player loop: the scene's objects, the life cycle messages (Awake, OnEnable,
// Start, Update, OnDisable, OnTriggerEnter, OnWillRenderObject, OnRenderImage) called by name through
// reflection, coroutines, Instantiate and Destroy. The host (the example program or a test) drives it
// with Frame(); nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Host {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool inEndOfFrame;

		/// False once Application.Quit was called.
		public static bool Running = true;

		/// Host-facing: every object of the scene (templates left out), in creation order.
		public static List<GameObject> SceneObjects(){
			return Snapshot().FindAll(go => go.inScene);
		}

		/// Host-facing: makes the object a template kept out of the scene, as a prefab is.
		public static GameObject Prefab(GameObject go){
			go.inert = true;
			return go;
		}

		/// Host-facing: destroys every object and starts the clock again, for a new scene.
		public static void Reset(){
			foreach(GameObject go in Snapshot()){
				if(go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			Physics.touching.Clear();
			Time.Reset();
			Input.Reset();
			Running = true;
		}

		/// Host-facing: runs one frame of the player loop.
		public static void Frame(){
			Time.Advance();
			Physics.Step();
			foreach(MonoBehaviour mb in LiveScripts()){
				if(mb.live && !mb.started){
					mb.started = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if(routine != null) StartCoroutine(mb, routine);
				}
			}
			// Only Update is sent here. This stub never calls LateUpdate or FixedUpdate, unlike
			// Unity, which calls LateUpdate after all Update calls of the frame and FixedUpdate on
			// its fixed time step.
			foreach(MonoBehaviour mb in LiveScripts()){
				if(mb.live && mb.started) Call(mb, "Update");
			}
			StepCoroutines(false);
			DestroyDue();
			foreach(GameObject go in Snapshot()){
				if(!go.activeInHierarchy) continue;
				Renderer renderer = go.GetComponent<Renderer>();
				if(renderer != null && renderer.enabled) SendToLive(go, "OnWillRenderObject");
				Camera cam = go.GetComponent<Camera>();
				if(cam != null && cam.enabled) SendToLive(go, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24), null);
			}
			inEndOfFrame = true;
			StepCoroutines(true);
			inEndOfFrame = false;
			DestroyDue();
			Input.EndFrame();
		}

		internal static void Register(GameObject go){ objects.Add(go); }

		internal static List<GameObject> Snapshot(){ return new List<GameObject>(objects); }

		static List<MonoBehaviour> LiveScripts(){
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach(GameObject go in Snapshot()){
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go.components.ToArray()){
					MonoBehaviour mb = c as MonoBehaviour;
					if(mb != null && mb.live) scripts.Add(mb);
				}
			}
			return scripts;
		}

		static void SendToLive(GameObject go, string message, params object[] args){
			foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>()){
				if(mb.live) Call(mb, message, args);
			}
		}

		// -- Messages -------------------------------------------------------------------------------

		/// Calls the method of that name and parameter count, whatever its access; null when there is none.
		internal static object Call(MonoBehaviour target, string name, params object[] args){
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if(method == null) return null;
			ParameterInfo[] parameters = method.GetParameters();
			for(int i = 0; i < args.Length; i++){
				if(args[i] is IConvertible && !parameters[i].ParameterType.IsInstanceOfType(args[i])) args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
			}
			try {
				return method.Invoke(target, args);
			} catch(TargetInvocationException e){
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		static MethodInfo FindMethod(Type type, string name, int parameterCount){
			string key = type.FullName + "." + name + "/" + parameterCount;
			MethodInfo found;
			if(methods.TryGetValue(key, out found)) return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType){
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if(m.Name == name && m.GetParameters().Length == parameterCount){
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		// -- Life cycle -----------------------------------------------------------------------------

		/// The object and its children that are active in the hierarchy, parents first.
		internal static List<GameObject> ActiveHierarchy(GameObject root){
			List<GameObject> list = new List<GameObject>();
			if(root.activeInHierarchy) Collect(root, list);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list){
			if(!go.activeInHierarchy) return;
			list.Add(go);
			foreach(Transform child in go.transform.children.ToArray()) Collect(child.gameObject, list);
		}

		internal static void Activate(GameObject root){
			foreach(GameObject go in ActiveHierarchy(root)){
				foreach(Component c in go.components.ToArray()){
					if(go.activeInHierarchy) Wake(c);
				}
			}
		}

		/// Awake once, then OnEnable when the script is enabled.
		internal static void Wake(Component c){
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb == null || mb.destroyed) return;
			if(!mb.awoken){
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if(mb.enabled && !mb.live && mb.gameObject.activeInHierarchy){
				mb.live = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void Deactivate(List<GameObject> wasActive){
			foreach(GameObject go in wasActive){
				foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>()){
					StopCoroutines(mb, null);
					Sleep(mb);
				}
			}
		}

		static void Sleep(MonoBehaviour mb){
			if(!mb.live) return;
			mb.live = false;
			Call(mb, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour mb){
			if(!mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if(mb.enabled) Wake(mb);
			else Sleep(mb);
		}

		/// Fields Unity serializes start empty, not null.
		internal static void FillSerialized(object target){
			foreach(FieldInfo f in SerializedFields(target.GetType())){
				if(f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if(t == typeof(string)) f.SetValue(target, string.Empty);
				else if(t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if(typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) continue;
				else if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
				else if(t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t));
			}
		}

		static List<FieldInfo> SerializedFields(Type type){
			List<FieldInfo> fields = new List<FieldInfo>();
			for(Type t = type; t != null && t != typeof(Object); t = t.BaseType){
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if(f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) fields.Add(f);
				}
			}
			return fields;
		}

		// -- Instantiate ----------------------------------------------------------------------------

		/// Clones the object with its children and components, copying the serialized fields and pointing
		/// references that lead inside the original at their copies; the clone wakes once it is complete.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation){
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map){
				if(!(pair.Key is Component)) continue;
				foreach(FieldInfo f in SerializedFields(pair.Key.GetType())){
					f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
				}
			}
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			copy.inert = false;
			Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map){
			GameObject go = new GameObject(source.name);
			go.inert = true;
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach(Component c in source.components){
				if(!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			}
			foreach(Transform child in source.transform.children){
				CopyHierarchy(child.gameObject, go.transform, map).inert = false;
			}
			if(parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map){
			Object obj = value as Object;
			if(obj != null) return map.ContainsKey(obj) ? map[obj] : obj;
			Array array = value as Array;
			if(array != null){
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if(list != null && value.GetType().IsGenericType){
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		// -- Destroy --------------------------------------------------------------------------------

		internal static void Destroy(Object obj, float t){
			if(obj == null) return;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyDue(){
			foreach(KeyValuePair<Object, float> pending in pendingDestroys.ToArray()){
				if(pending.Value > Time.time) continue;
				pendingDestroys.Remove(pending);
				DestroyNow(pending.Key);
			}
		}

		internal static void DestroyNow(Object obj){
			if(obj == null) return;
			GameObject go = obj as GameObject;
			if(go != null){
				List<GameObject> hierarchy = new List<GameObject>();
				CollectAll(go, hierarchy);
				// Scripts being destroyed only get OnDisable here. No OnDestroy message is sent in
				// this stub, unlike Unity, which calls OnDestroy on each script of a destroyed
				// object or component.
				foreach(GameObject g in hierarchy){
					foreach(MonoBehaviour mb in g.GetComponents<MonoBehaviour>()){
						StopCoroutines(mb, null);
						Sleep(mb);
					}
				}
				if(go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach(GameObject g in hierarchy){
					g.destroyed = true;
					foreach(Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
				return;
			}
			Component component = obj as Component;
			if(component != null){
				// Destroying a Transform silently does nothing in this stub, whereas Unity refuses
				// it and logs an error.
				if(component is Transform) return;
				MonoBehaviour mb = component as MonoBehaviour;
				if(mb != null){
					StopCoroutines(mb, null);
					Sleep(mb);
				}
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		static void CollectAll(GameObject go, List<GameObject> list){
			list.Add(go);
			foreach(Transform child in go.transform.children) CollectAll(child.gameObject, list);
		}

		// -- Coroutines -----------------------------------------------------------------------------

		/// Runs at once to the first yield; a script whose object is inactive can't start one.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine){
			if(!owner.gameObject.activeInHierarchy){
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// Stops the owner's coroutines, or only the one given.
		internal static void StopCoroutines(MonoBehaviour owner, Coroutine only){
			foreach(Coroutine c in coroutines.ToArray()){
				if(c.owner == (object)owner && (only == null || only == c)){
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		static void StepCoroutines(bool endOfFrame){
			foreach(Coroutine c in coroutines.ToArray()){
				if(!c.done && Ready(c, endOfFrame)) Advance(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame){
			if(c.waiting is WaitForEndOfFrame) return endOfFrame && !(c.frame == Time.frameCount && c.atEndOfFrame);
			if(endOfFrame) return false;
			if(c.waiting is WaitForSeconds) return c.frame < Time.frameCount && Time.time >= c.resumeAt;
			Coroutine inner = c.waiting as Coroutine;
			if(inner != null) return inner.done;
			return c.frame < Time.frameCount;
		}

		static void Advance(Coroutine c){
			if(!c.routine.MoveNext()){
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			c.waiting = c.routine.Current;
			c.frame = Time.frameCount;
			c.atEndOfFrame = inEndOfFrame;
			WaitForSeconds wait = c.waiting as WaitForSeconds;
			if(wait != null) c.resumeAt = Time.time + wait.seconds;
		}
	}
}
