// A stand-in for the engine: scene objects, their components and behaviours. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;
		internal int id = ++count;
		internal static int count;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject, copy = source.Copy(null);
			copy.transform.position = position;
			return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
		}

		/// <summary>
		/// Takes effect at the frame's end: a GameObject goes with its children, a component alone.
		/// </summary>
		public static void Destroy(Object obj){
			Scene.doomed.Add(obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new();

		public GameObject() : this("New Game Object") {}

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value){
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag){
			// A tag that is not defined gives null here; Unity throws.
			return Scene.objects.Find(g => g.tag == tag && g.activeInHierarchy);
		}

		internal GameObject Copy(Transform parent){
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.layer = layer;
			copy.activeSelf = activeSelf;
			copy.transform.position = transform.position;
			copy.transform.localScale = transform.localScale;
			copy.transform.parent = parent;
			// Component fields are copied shallowly, so a reference to an object inside the
			// original still points there; Unity points such references at the matching objects in
			// the copy.
			foreach(Component c in components.Skip(1)){
				Component k = c.Clone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			foreach(Transform child in transform){
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component Clone(){
			Component c = (Component)MemberwiseClone();
			c.id = ++count;
			return c;
		}
	}

	/// <summary>
	/// Positions are world positions; moving a transform moves its children with it.
	/// </summary>
	public class Transform : Component, IEnumerable {
		public Vector3 localScale = new Vector3(1, 1, 1);
		Vector3 pos;
		Transform up;
		List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return pos; }
			set {
				Vector3 d = value - pos;
				pos = value;
				foreach(Transform c in children){
					c.position += d;
				}
			}
		}

		public Transform parent {
			get { return up; }
			set {
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator(){
			return children.ToList().GetEnumerator();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>
		/// Runs the named method at once up to its first yield; the frame step resumes it.
		/// </summary>
		public void StartCoroutine(string methodName, object value = null){
			MethodInfo m = GetType().GetMethod(methodName, Scene.flags);
			Scene.Resume(new Scene.Routine { owner = this, body = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }) });
		}

		public static void print(object message){
			Console.Error.WriteLine(message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}
}
