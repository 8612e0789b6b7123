// Stand-in for the Unity engine: the player loop that Unity runs (object lifecycle, messages,
// coroutines, destruction, scene loading and prefab cloning). The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int loading;
		static string pendingLevel;

		/// Builds the named scene's objects; set by the host.
		public static Action<string> sceneBuilder;
		public static string loadedLevelName = "";
		public static bool quitRequested;

		internal static void Register(GameObject go) { objects.Add(go); }

		/// Marks a host-made object as a prefab: it stays out of the scene and is only cloned.
		public static void MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.prefab = true;
				objects.Remove(t.gameObject);
			}
		}

		public static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
			{
				if (!go.destroyed) list.Add(go);
			}
			return list;
		}

		/// Loads a scene now: drops what was not kept, builds the new one, then wakes it.
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.keptOnLoad && go.transform.parent == null) DestroyNow(go);
			}
			loadedLevelName = name;
			List<GameObject> before = new List<GameObject>(objects);
			loading++;
			try
			{
				if (sceneBuilder != null) sceneBuilder(name);
			}
			finally
			{
				loading--;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!before.Contains(go)) WakeUp(go);
			}
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		static void WakeUp(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Awaken(c);
			foreach (Component c in go.components.ToArray()) Enable(c);
		}

		static void Awaken(Component c)
		{
			if (c.awoken || !(c is MonoBehaviour)) return;
			c.awoken = true;
			Call(c, "Awake", null);
		}

		static void Enable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || b.enableCalled || !b.enabled || b.destroyed) return;
			b.enableCalled = true;
			Call(b, "OnEnable", null);
		}

		static void Disable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable", null);
		}

		internal static void ComponentAdded(Component c)
		{
			if (loading > 0 || c.gameObject.prefab || !c.gameObject.activeInHierarchy) return;
			Awaken(c);
			Enable(c);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (loading > 0 || go.prefab) return;
			bool nowActive = go.activeInHierarchy;
			if (wasActive == nowActive) return;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				GameObject child = t.gameObject;
				if (child != go && !child.activeSelf) continue;
				if (nowActive)
				{
					WakeUp(child);
				}
				else
				{
					foreach (Component c in child.components.ToArray())
					{
						Disable(c);
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null) b.StopAllCoroutines();
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (loading > 0 || b.gameObject.prefab || !b.gameObject.activeInHierarchy) return;
			if (b.enabled)
			{
				Awaken(b);
				Enable(b);
			}
			else
			{
				Disable(b);
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && b.awoken) list.Add(b);
				}
			}
			return list;
		}

		static void RunStarts(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour b in list)
			{
				if (!b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		static void Broadcast(string message, Action after)
		{
			List<MonoBehaviour> list = LiveBehaviours();
			RunStarts(list);
			foreach (MonoBehaviour b in list)
			{
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, null);
			}
			if (after != null) after();
		}

		/// Sends OnApplicationQuit to the live scripts, as Unity does when the application quits.
		public static void Quit()
		{
			foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit", null);
		}

		/// Runs one frame of dt seconds of real time.
		public static void Step(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			// FixedUpdate runs exactly once per Step here, using the frame's deltaTime. Unity
			// instead runs it on a fixed timestep, zero or more times a frame, with a physics step
			// after each run.
			Broadcast("FixedUpdate", null);
			if (Time.deltaTime > 0) Physics2D.Simulate(Time.deltaTime);
			Broadcast("Update", null);
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (!c.done && c.Ready()) c.Advance();
				}
				b.coroutines.RemoveAll(delegate(Coroutine c) { return c.done; });
			}
			Broadcast("LateUpdate", null);
			// Unity sends OnWillRenderObject to the scripts of each visible renderer, once per camera;
			// here the one camera sees every enabled renderer.
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				Renderer r = FindMethod(b.GetType(), "OnWillRenderObject") != null ? b.GetComponent<Renderer>() : null;
				if (r != null && r.enabled && b.started && b.enabled && Camera.current != null) Call(b, "OnWillRenderObject", null);
			}
			GUI.BeginPass();
			Broadcast("OnGUI", null);
			GUI.EndPass();
			// Objects passed to Destroy are removed here, after OnGUI. Unity removes them after
			// the current Update loop and before rendering, so in this stub OnWillRenderObject and
			// OnGUI still reach them in the same frame.
			ProcessDestroys();
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		internal static void Call(Component target, string name, object arg)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return;
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
				object result = method.Invoke(target, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(routine, methodName);
			owner.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null) return go.transform;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.prefab || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
				}
			}
			return list;
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) toDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			foreach (Object obj in toDestroy.ToArray())
			{
				toDestroy.Remove(obj);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component component = obj as Component;
			if (component is Transform)
			{
				DestroyNow(component.gameObject);
			}
			else if (component != null)
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				b.StopAllCoroutines();
				Disable(b);
				if (b.awoken) Call(b, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.id = Object.NewId();
				return copy;
			}
			GameObject source = go != null ? go : component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			loading++;
			GameObject clone;
			try
			{
				clone = CloneHierarchy(source, parent, map);
				clone.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
				clone.transform.localRotation = source.transform.rotation;
				clone.name = source.name + "(Clone)";
				foreach (Object o in map.Values)
				{
					if (o is Component) Remap((Component)o, map);
				}
			}
			finally
			{
				loading--;
			}
			if (loading == 0) WakeUp(clone);
			foreach (Transform t in clone.GetComponentsInChildren<Transform>(true))
			{
				if (t.gameObject != clone) WakeUp(t.gameObject);
			}
			return go != null ? (Object)clone : map[component];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.SetActiveRaw(source.activeSelf);
			Transform t = clone.transform;
			map[source] = clone;
			map[source.transform] = t;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				// MemberwiseClone copies every field, including private fields that are not
				// serialized, and Remap then points object references into the clone. Unity's
				// Instantiate copies only serialized fields, so fields that are not serialized
				// keep their initial values there.
				Component copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				copy.id = Object.NewId();
				copy.gameObjectValue = clone;
				copy.awoken = false;
				copy.started = false;
				copy.enableCalled = false;
				MonoBehaviour b = copy as MonoBehaviour;
				if (b != null) b.ResetCoroutines();
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				CloneHierarchy(child.gameObject, t, map);
			}
			return clone;
		}

		static void Remap(Component copy, Dictionary<Object, Object> map)
		{
			if (copy is Transform) return;
			for (Type type = copy.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "gameObjectValue") continue;
					object value = f.GetValue(copy);
					if (value == null) continue;
					Object o = value as Object;
					Object mapped;
					if (o != null)
					{
						if (map.TryGetValue(o, out mapped)) f.SetValue(copy, mapped);
					}
					else if (value is Array)
					{
						Array array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++)
						{
							Object e = array.GetValue(i) as Object;
							if (e != null && map.TryGetValue(e, out mapped)) array.SetValue(mapped, i);
						}
						f.SetValue(copy, array);
					}
					else if (value is IList && value.GetType().IsGenericType && !f.IsInitOnly)
					{
						IList list = (IList)Activator.CreateInstance(value.GetType());
						foreach (object e in (IList)value)
						{
							Object eo = e as Object;
							list.Add(eo != null && map.TryGetValue(eo, out mapped) ? mapped : e);
						}
						f.SetValue(copy, list);
					}
				}
			}
		}
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal bool done;
		float resumeAt;
		int resumeFrame;
		Coroutine waitFor;

		internal Coroutine(IEnumerator routine, string methodName)
		{
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (waitFor != null && !waitFor.done) return false;
			return Time.time >= resumeAt && Time.frameCount >= resumeFrame;
		}

		internal void Advance()
		{
			waitFor = null;
			resumeAt = 0;
			resumeFrame = 0;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object current = top.Current;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null)
				{
					resumeAt = Time.time + wait.seconds;
					return;
				}
				Coroutine other = current as Coroutine;
				if (other != null)
				{
					if (other.done) continue;
					waitFor = other;
					return;
				}
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				resumeFrame = Time.frameCount + 1;
				return;
			}
		}
	}
}
