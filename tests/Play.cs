using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Plays the example's station as the start does: frames, axes, buttons and typing.
	/// </summary>
	internal static class Play
	{
		/// <summary>
		/// A fresh station, woken and run past the player's grace period unless told otherwise.
		/// </summary>
		public static Station Station(int frames = 26)
		{
			Scene.Clear();
			Localization.knownLanguages = null;
			Localization.language = null;
			var station = new Station();
			station.Root.SetActive(true);
			Frames(frames);
			return station;
		}

		public static void Frames(int count)
		{
			for (var i = 0; i < count; ++i)
			{
				Scene.Frame();
			}
		}

		public static void Walk(float horizontal, float vertical, int frames)
		{
			Input.SetAxis("Horizontal", horizontal);
			Input.SetAxis("Vertical", vertical);
			Frames(frames);
			Input.SetAxis("Horizontal", 0f);
			Input.SetAxis("Vertical", 0f);
		}

		/// <summary>
		/// Moves the object there and runs one frame, so contacts begin or end at once.
		/// </summary>
		public static void Put(Component component, float x, float y)
		{
			component.transform.position = new Vector3(x, y, 0f);
			Frames(1);
		}

		public static int Heard(string clip)
		{
			return AudioSource.Started.Count(x => x.name == clip);
		}

		public static string Text(this Station station, string label)
		{
			return station.Get<UILabel>(label).text;
		}
	}
}
