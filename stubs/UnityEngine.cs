// Stand-in for the Unity engine: the members that src/ and Program.cs call, and the frame loop that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is { destroyed: false };

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject(original.name);
			copy.transform.position = position;
			foreach (var component in original.components)
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.Wake();
			return copy;
		}

		/// <summary>
		/// Unity destroys the object after the current frame's updates; this stub queues it with a
		/// due time and removes it at the start of the first later frame that reaches that time.
		/// </summary>
		public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
		public static void DestroyObject(GameObject obj) => Destroy(obj);
		public static void DontDestroyOnLoad(Component target) => target.gameObject.kept = true;
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new();
		internal List<Component> components = new();
		internal bool kept;
		public string tag;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) => all.FirstOrDefault(o => o.activeSelf && o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(o => o.activeSelf && o.tag == tag);

		public void SendMessage(string methodName, object value)
		{
			// Unity calls the method on every script of the object that has it; this stub calls
			// only the first, throws when none has it, and converts the text argument to the
			// parameter's type.
			var receiver = components.First(c => c.GetType().GetMethod(methodName, Engine.flags) != null);
			var method = receiver.GetType().GetMethod(methodName, Engine.flags);
			method.Invoke(receiver, method.GetParameters().Select(p => Convert.ChangeType(value, p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
		}

		internal void Wake()
		{
			foreach (var behaviour in components.OfType<Behaviour>().Where(b => !b.awoken))
			{
				behaviour.awoken = true;
				behaviour.Call("Awake");
			}
		}

		internal void DestroyNow()
		{
			all.Remove(this);
			destroyed = true;
			foreach (var component in components)
			{
				component.destroyed = true;
				if (component is Behaviour { awoken: true } behaviour)
				{
					behaviour.Call("OnDestroy");
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken, started;

		internal void Call(string method) => GetType().GetMethod(method, Engine.flags)?.Invoke(this, null);
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				Engine.routines.Add((this, routine));
			}
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Invoking(methodName, time, repeatRate));

		IEnumerator Invoking(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			do
			{
				Call(methodName);
				yield return new WaitForSeconds(repeatRate);
			}
			while (repeatRate > 0);
		}
	}

	public class WaitUntil
	{
		internal Func<bool> ready;

		public WaitUntil(Func<bool> predicate) => ready = predicate;
	}

	public class WaitForSeconds : WaitUntil
	{
		public WaitForSeconds(float seconds) : base(null)
		{
			float end = Time.time + seconds;
			ready = () => Time.time >= end;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		internal List<Transform> children = new();

		public Transform parent
		{
			// Unlike Unity, setting a parent here never removes the child from an earlier parent.
			set => value.children.Add(this);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// Empty here; Unity turns the transform to face the target.
		/// </summary>
		public void LookAt(Transform target)
		{
		}
	}

	public struct Vector3(float x, float y, float z)
	{
		public float x = x, y = y, z = z;

		public static float Distance(Vector3 a, Vector3 b) => new System.Numerics.Vector3(a.x - b.x, a.y - b.y, a.z - b.z).Length();
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public class Animator : Component
	{
		// Made on first use, so each copy of a prefab has its own.
		Dictionary<string, bool> parameters;

		public void SetBool(string name, bool value) => (parameters ??= new())[name] = value;
		public void SetTrigger(string name) => SetBool(name, true);
		public bool GetBool(string name) => parameters?.GetValueOrDefault(name) == true;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		/// <summary>
		/// Only logs; Unity plays the clip.
		/// </summary>
		public void Play() => Debug.Log("Playing " + clip.name);
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory for the process, unlike Unity, which saves prefs to disk.
		/// </summary>
		static Dictionary<string, int> values = new();
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Time
	{
		public static float timeScale = 1, time;
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum NetworkReachability
	{
		ReachableViaLocalAreaNetwork,
		NotReachable
	}

	public static class Application
	{
		public static NetworkReachability internetReachability;
		public static string identifier;
		internal static bool quit;
		public static void OpenURL(string url) => Debug.Log("Opening " + url);
		/// <summary>
		/// Unity closes the player; here the flag only ends Main's input loop.
		/// </summary>
		public static void Quit() => quit = true;
	}

	public class AsyncOperation
	{
		internal int index;
		public float progress;
		public bool allowSceneActivation = true;
	}

	internal static class Engine
	{
		internal const float step = 0.125f;
		internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
		internal static List<(GameObject target, float due)> destroys = new();

		internal static void Frame()
		{
			Time.time += step * Time.timeScale;
			var loading = SceneManager.loading;
			if (loading != null && (loading.progress = Math.Min(loading.progress + 0.3f, 0.9f)) >= 0.9f && loading.allowSceneActivation)
			{
				SceneManager.Load();
			}
			foreach (var d in destroys.ToList().Where(d => Time.time >= d.due))
			{
				destroys.Remove(d);
				d.target.DestroyNow();
			}
			foreach (var behaviour in GameObject.all.SelectMany(o => o.components.OfType<Behaviour>()).ToList())
			{
				if (behaviour.gameObject.activeSelf && behaviour.enabled)
				{
					if (!behaviour.started)
					{
						behaviour.started = true;
						behaviour.Call("Start");
					}
					behaviour.Call("Update");
				}
			}
			foreach (var r in routines.ToList())
			{
				if (!r.owner || !(r.routine.Current is WaitUntil wait && !wait.ready()) && !r.routine.MoveNext())
				{
					routines.Remove(r);
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public record struct Scene(int buildIndex, string name);

	public static class SceneManager
	{
		internal static List<(string name, Action build)> scenes;
		internal static AsyncOperation loading;
		static Scene active;

		public static Scene GetActiveScene() => active;
		public static void LoadScene(int sceneBuildIndex) => loading = new AsyncOperation { index = sceneBuildIndex, progress = 0.9f };
		public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => loading = new AsyncOperation { index = sceneBuildIndex };

		internal static void Load()
		{
			active = new Scene(loading.index, scenes[loading.index].name);
			loading = null;
			GameObject.all.Where(o => !o.kept).ToList().ForEach(o => o.DestroyNow());
			scenes[active.buildIndex].build();
			GameObject.all.Where(o => o.activeSelf).ToList().ForEach(o => o.Wake());
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public float fillAmount;
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed;
		Vector3? destination;

		public void SetDestination(Vector3 target) => destination = target;

		void Update()
		{
			// Unlike Unity's agent, this moves in a straight line at a fixed speed, with no
			// navigation mesh, path or acceleration.
			if (destination is Vector3 target && Vector3.Distance(target, transform.position) is > 0 and var distance)
			{
				float k = Math.Min(speed * Engine.step * Time.timeScale, distance) / distance;
				var p = transform.position;
				transform.position = new Vector3(p.x + (target.x - p.x) * k, p.y + (target.y - p.y) * k, p.z + (target.z - p.z) * k);
			}
		}
	}
}
