// A stand-in for the engine's camera, animation, sound, sprites, particles and UI text: each keeps what
// it is told so that a reader can see it; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine {

	public class Camera : Behaviour {
		public static Camera main {
			get { return Scene.objects.Find(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>(); }
		}
	}

	public class Animator : Behaviour {
		public float speed = 1;
		public Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value){
			parameters[name] = value;
		}

		public void SetFloat(string name, float value){
			parameters[name] = value;
		}

		public void SetTrigger(string name){
			parameters[name] = true;
		}
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		public void Play(){
			isPlaying = true;
		}
	}

	public class SpriteRenderer : Component {
		public Color color;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play(){
			isPlaying = true;
		}

		public void Stop(){
			isPlaying = false;
		}
	}

	public class TextAsset : Object {
		public string text;

		public TextAsset(string text){
			this.text = text;
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}
}
