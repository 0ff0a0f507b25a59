// A stand-in for the engine's player loop: the scene, the frame step, time, keyboard and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The host's side: the objects in the scene, the loader that builds it, and one frame at a time.
	/// </summary>
	public static class Scene {
		public static List<GameObject> objects = new();
		public static Action loader;
		internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<Object> doomed = new();
		internal static bool reload;
		static List<Routine> routines = new();
		static int frame;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float due;
			public int frame;
		}

		/// <summary>
		/// Empties the scene and builds it again through the loader.
		/// </summary>
		public static void Load(){
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			Physics2D.touching.Clear();
			Physics2D.overlapping.Clear();
			reload = false;
			loader();
		}

		/// <summary>
		/// Keeps an object and its children out of the scene, to be copied in by Instantiate.
		/// </summary>
		public static GameObject Prefab(GameObject g){
			objects.Remove(g);
			foreach(Transform t in g.transform){
				Prefab(t.gameObject);
			}
			return g;
		}

		public static void Step(){
			frame++;
			Time.time = frame * Time.deltaTime;
			Input.Next();
			foreach(MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.started)){
				b.started = true;
				Call(b, "Start", null);
			}
			Physics2D.Simulate();
			foreach(MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.enabled)){
				Call(b, "Update", null);
			}
			foreach(Routine r in routines.Where(r => r.frame < frame && Time.time >= r.due - 1e-4f).ToList()){
				routines.Remove(r);
				Resume(r);
			}
			foreach(Object o in doomed){
				if(o is GameObject g){
					Destroy(g);
				}else{
					o.destroyed = true;
					((Component)o).gameObject.components.Remove((Component)o);
				}
			}
			doomed.Clear();
			objects.RemoveAll(g => g.destroyed);
			routines.RemoveAll(r => r.owner.destroyed || r.owner.gameObject.destroyed);
			if(reload){
				Load();
			}
		}

		static void Destroy(GameObject g){
			g.destroyed = true;
			g.transform.parent = null;
			foreach(Transform t in g.transform){
				Destroy(t.gameObject);
			}
		}

		internal static List<T> Active<T>(){
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		internal static void Resume(Routine r){
			if(r.body.MoveNext()){
				WaitForSeconds wait = r.body.Current as WaitForSeconds;
				r.due = Time.time + (wait == null ? 0 : wait.seconds);
				r.frame = frame;
				routines.Add(r);
			}
		}

		/// <summary>
		/// Sends a message: the method of that name, private or public, on every MonoBehaviour of the object.
		/// </summary>
		internal static void Send(GameObject g, string message, object arg){
			foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()){
				Call(b, message, arg);
			}
		}

		static void Call(MonoBehaviour b, string message, object arg){
			MethodInfo m = b.GetType().GetMethod(message, flags);
			m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1 / 60f; } }
	}

	public enum KeyCode { Space }

	public static class Input {
		static HashSet<KeyCode> held = new(), last = new(), down = new(), up = new();
		static Dictionary<string, float> axes = new();

		public static void SetKey(KeyCode key, bool pressed){
			if(pressed){
				held.Add(key);
			}else{
				held.Remove(key);
			}
		}

		public static void SetAxis(string axisName, float value){
			axes[axisName] = value;
		}

		internal static void Next(){
			down = new HashSet<KeyCode>(held.Except(last));
			up = new HashSet<KeyCode>(last.Except(held));
			last = new HashSet<KeyCode>(held);
		}

		public static bool GetKeyDown(KeyCode key){
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key){
			return up.Contains(key);
		}

		public static float GetAxis(string axisName){
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}
	}

	public static class Application {
		public static int loadedLevel;

		public static void LoadLevel(int index){
			loadedLevel = index;
			Scene.reload = true;
		}
	}
}
