using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The host's part: builds the station, wakes it, then plays one typed command a line and prints
	/// what a player sees and hears.
	/// </summary>
	public static class Program
	{
		private static readonly Dictionary<UILabel, string> _shown = new Dictionary<UILabel, string>();
		private static string _language;

		public static void Main()
		{
			var station = new Station();
			station.Root.SetActive(true);
			var player = station.Get<Assets.Code.Player>("Player").transform;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var words = line.Trim().Split(new[] { ' ' }, 2);
				var argument = words.Length > 1 ? words[1] : string.Empty;
				int frames;
				if (!int.TryParse(argument, out frames))
				{
					frames = 10;
				}

				switch (words[0])
				{
					case "left":
					case "right":
						Input.SetAxis("Horizontal", words[0] == "left" ? -1f : 1f);
						break;
					case "up":
					case "down":
						Input.SetAxis("Vertical", words[0] == "down" ? -1f : 1f);
						break;
					case "fire1":
						Input.PressButton("Fire1");
						break;
					case "fire2":
						Input.PressButton("Fire2");
						break;
					case "type":
						Input.Type(argument.Replace("\\b", "\b"));
						frames = 10;
						break;
					case "pick":
						station.Languages.value = argument;
						break;
					case "wait":
						break;
					default:
						Console.WriteLine("commands: left|right|up|down [frames], fire1, fire2, type TEXT, pick NAME, wait [frames]");
						continue;
				}

				for (var i = 0; i < frames; ++i)
				{
					var heard = AudioSource.Started.Count;
					Scene.Frame();
					foreach (var clip in AudioSource.Started.Skip(heard))
					{
						Console.WriteLine("sound: " + clip.name);
					}

					if (i % 25 == 24 || i == frames - 1)
					{
						Show();
					}
				}

				Input.SetAxis("Horizontal", 0f);
				Input.SetAxis("Vertical", 0f);
				Console.WriteLine("player at " + player.position);
			}
		}

		/// <summary>
		/// Prints each label whose text or visibility changed: a label shows while its object is
		/// active, it has text and its alpha times its panel's is at least one half.
		/// </summary>
		private static void Show()
		{
			foreach (var label in _shown.Keys.Union(UnityEngine.Object.FindObjectsOfType<UILabel>()).ToList())
			{
				var panel = NGUITools.FindInParents<UIPanel>(label.gameObject);
				var text = label.gameObject.activeInHierarchy && label.alpha * (panel == null ? 1f : panel.alpha) >= 0.5f
					? label.text.Trim().Replace("\n", ", ") : string.Empty;
				string last;
				if (_shown.TryGetValue(label, out last) ? last != text : text.Length > 0)
				{
					Console.WriteLine("[{0}] {1}", label.name, text.Length > 0 ? text : "(gone)");
				}

				_shown[label] = text;
			}

			if (Localization.language != _language)
			{
				_language = Localization.language;
				Console.WriteLine("language: " + _language);
			}
		}
	}
}
