// Stand-in for the Unity engine: camera, audio, animator, renderers and assets. Art and sound are
// blank placeholders; AudioSource.Started lets the host see what starts playing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Orthographic; the screen is 600 pixels high and aspect times that wide.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private const float ScreenHeight = 600f;

		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		public static Camera main
		{
			get
			{
				return Scene.All(true).Where(x => x.tag == "MainCamera")
					.Select(x => x.GetComponent<Camera>()).FirstOrDefault(x => x != null && x.enabled);
			}
		}

		private float PixelsPerUnit
		{
			get { return ScreenHeight / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var view = position - transform.position;
			return new Vector3(view.x * PixelsPerUnit + ScreenHeight * aspect / 2f, view.y * PixelsPerUnit + ScreenHeight / 2f, view.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var view = new Vector3((position.x - ScreenHeight * aspect / 2f) / PixelsPerUnit, (position.y - ScreenHeight / 2f) / PixelsPerUnit, position.z);
			return view + transform.position;
		}
	}

	public sealed class AudioClip : Object
	{
		public readonly float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>
	/// Plays while the time of its clips has not run out.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public static readonly List<AudioClip> Started = new List<AudioClip>();

		public AudioClip clip;
		private float _until;

		public bool isPlaying
		{
			get { return Time.time < _until; }
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			Begin(clip, delay);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Begin(clip, 0f);
		}

		public void Stop()
		{
			_until = 0f;
		}

		private void Begin(AudioClip played, float delay)
		{
			if (played != null)
			{
				_until = Math.Max(_until, Time.time + delay + played.length);
				Started.Add(played);
			}
		}
	}

	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public void SetBool(string name, bool value) { _parameters[name] = value ? 1f : 0f; }
		public bool GetBool(string name) { return GetFloat(name) != 0f; }

		public float GetFloat(string name)
		{
			float value;
			return _parameters.TryGetValue(name, out value) ? value : 0f;
		}
	}

	public class Renderer : Component
	{
		private int _sortingOrder;
		public Material material = new Material();

		/// <summary>Unity keeps the order in 16 bits and clamps what is set outside them.</summary>
		public int sortingOrder
		{
			get { return _sortingOrder; }
			set { _sortingOrder = Math.Clamp(value, short.MinValue, short.MaxValue); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public sealed class Material : Object
	{
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}
	}

	public sealed class Sprite : Object
	{
		public Bounds bounds;
	}

	public sealed class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}
}
