using System;
using System.Linq;
using Assets.Code;
using Assets.Code.UI;
using Assests.Code;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds the one station scene from the game's classes under an inactive world root, wired as
	/// their code expects; activating Root wakes it. From the start, walking right reaches the gun,
	/// the key, the lock and its door, the self-destruct, the console above it, the gun zone with the
	/// engineer and the exit; left the container and the zoom zone; down the vent.
	/// </summary>
	public sealed class Station
	{
		public readonly GameObject Root;
		public readonly UIPopupList Languages;

		public Station()
		{
			Root = new GameObject("World");
			Root.SetActive(false);
			Root.tag = "world";
			var world = Root.AddComponent<World>();
			Root.AddComponent<AudioSource>().clip = Clip("explosion");

			// Interface: the UI camera, the HUD panel with its labels, the fader and the end.
			var ui = Make("UI", Root, 0f, 0f, typeof(Camera), typeof(UICamera));
			ui.GetComponent<Camera>().orthographicSize = 1f;
			var hud = Make("HUD", ui, 0f, 0f, typeof(UIPanel));
			var message = Label(hud, "message", typeof(TweenAlpha), typeof(Messanger));
			message.tag = "messanger";
			message.GetComponent<TweenAlpha>().to = 0f;
			message.GetComponent<TweenAlpha>().duration = 1.5f;
			var passwordBox = Make("password box", hud, 0f, 0f, typeof(PasswordBox));
			passwordBox.tag = "password";
			Label(passwordBox, "password");
			var clock = Label(hud, "clock", typeof(TweenAlpha), typeof(TimeDisplay)).GetComponent<TweenAlpha>();
			clock.to = 0f;
			clock.duration = 0.1f;
			clock.style = UITweener.Style.PingPong;
			Label(hud, "inventory", typeof(InventoryUI));
			Label(hud, "gun", typeof(GunUI)).GetComponent<UILabel>().text = "[gun]";
			var key = Label(hud, "key", typeof(ItemUI));
			key.GetComponent<ItemUI>().ItemID = "key";
			key.GetComponent<UILabel>().text = "[key]";
			var controls = Label(hud, "controls").GetComponent<UILabel>();
			controls.text = "arrows walk, fire2 shoots";
			Languages = Make("language", hud, 0f, 0f, typeof(LanguageSelection)).GetComponent<UIPopupList>();
			Languages.items.AddRange(new[] { "English", "Deutsch" });
			var prefab = new GameObject("bubble box");
			prefab.SetActive(false);
			var corner = Make("corner", prefab, 0f, 0f, typeof(UISprite));
			Label(prefab, "bubble");
			prefab.AddComponent<DialogueBox>().Corner = corner.GetComponent<UISprite>();
			Make("dialogue", hud, 0f, 0f, typeof(DialogueManager)).GetComponent<DialogueManager>().DialogueBoxPrefab = prefab;
			world.Fader = Make("fader", ui, 0f, 0f, typeof(UISprite)).GetComponent<UISprite>();
			world.Fader.alpha = 0f;
			var winFade = Make("win fade", ui, 0f, 0f, typeof(UISprite)).GetComponent<UISprite>();
			winFade.alpha = 0f;
			var theEnd = Label(Make("end", ui, 0f, 0f, typeof(UIPanel)), "the end").GetComponent<UILabel>();
			theEnd.text = "THE END";
			theEnd.alpha = 0f;

			// The player, with its camera and muzzle.
			var player = Make("Player", Root, 0f, 0f, typeof(AudioSource), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Player));
			player.tag = "Player";
			player.layer = LayerMask.NameToLayer("Player");
			player.GetComponent<AudioSource>().clip = Clip("steps");
			player.GetComponent<Rigidbody2D>().fixedAngle = true;
			Box(player, 0.8f, 0.8f, false);
			var camera = Make("Main Camera", player, 0f, 0f, typeof(Camera));
			camera.tag = "MainCamera";
			camera.transform.localPosition = new Vector3(0f, 0f, -10f);
			camera.GetComponent<Camera>().orthographicSize = 7f;
			var intro = Make("intro", Root, 0f, 0f, typeof(IntroSequence)).GetComponent<IntroSequence>();
			intro.Bubble = Make("bubble", intro.gameObject, 0f, 0f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			intro.Bubble.material.SetFloat("_Radius", 0.3f);
			intro.Controls = controls;

			// The engineer, its schedules and the clock that starts them.
			var npc = Make("engineer", Root, 14f, 4f, typeof(AudioSource), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(NPC)).GetComponent<NPC>();
			npc.gameObject.layer = LayerMask.NameToLayer("Characters");
			npc.audio.clip = Clip("steps");
			npc.rigidbody2D.fixedAngle = true;
			Box(npc.gameObject, 0.8f, 1.6f, false);
			Box(Make("killzone", npc.gameObject, 0f, 0f), 1f, 2f, true).gameObject.layer = LayerMask.NameToLayer("killzone");
			Box(Make("body", npc.gameObject, 0f, 0f, typeof(DeadInteractable)), 1.2f, 1.2f, true).GetComponent<DeadInteractable>().ItemId = "keycard";
			var route = Make("route", Root, 0f, 0f);
			Make("2", route, 14f, 4f);
			Make("1", route, 16f, 4f);
			var talk = Plan("engineer schedule", npc,
				new Schedule.Item { Type = Schedule.ItemType.Block, Block = new TextAsset(
					"0: Hello? Is somebody out there?\n-\n0: The core is overloading. Find the keycard!\n-\n.\n/\n0: Still here? Get to the exit.") },
				new Schedule.Item { Type = Schedule.ItemType.Path, Waypoint = route },
				new Schedule.Item { Type = Schedule.ItemType.Block });
			var timer = Make("timer", Root, 0f, 0f, typeof(AudioSource), typeof(Timer)).GetComponent<Timer>();
			timer.gameObject.tag = "timer";
			timer.audio.clip = Clip("alarm");
			timer.ExplodeTime = 60f;
			timer.Items.Add(new Timer.Item { Time = 1f, Schedule = talk });
			var sounds = Make("sounds", Root, 0f, 0f, typeof(SoundManager)).GetComponent<SoundManager>();
			sounds.gameObject.tag = "sounds";
			for (var i = 0; i < 3; ++i)
			{
				Make("pool", sounds.gameObject, 0f, 0f, typeof(AudioSource));
			}

			Make("music", sounds.gameObject, 0f, 0f, typeof(AudioSource)).GetComponent<AudioSource>().clip = Clip("music");
			sounds.Gun = Clip("gun");
			sounds.Error = Clip("error");
			sounds.Use = Clip("use");
			sounds.DoorOpen = Clip("door open");
			sounds.DoorClose = Clip("door close");
			sounds.OverloadNarration = Clip("overload narration");

			// Along the corridor.
			Item("Gun", 3f, 0f);
			Item("key", 5f, 0f);
			var airlock = Make("airlock", Root, 8f, 0f);
			Box(Make("lock", airlock, 0f, 0f, typeof(Lock)), 1f, 1f, false).GetComponent<Lock>().Key = "key";
			Box(Make("door", Make("frame", airlock, 2f, 0f), 0f, 0f, typeof(Animator), typeof(AudioSource), typeof(Door)), 1f, 1f, true);
			Item("Hacked Self-Destruct", 12f, 0f);
			var console = Box(Make("console", Root, 12f, 2.5f, typeof(ScheduleInteractable)), 1f, 1f, false).GetComponent<ScheduleInteractable>();
			console.Password = "lift";
			console.MySchedule = Plan("console schedule", npc,
				new Schedule.Item { Type = Schedule.ItemType.Dialogue, Dialogue = "Who is at the console?" },
				new Schedule.Item { Type = Schedule.ItemType.Waypoint, Waypoint = Make("by the console", Root, 12f, 4f), WaypointBlocks = false },
				new Schedule.Item { Type = Schedule.ItemType.Delay, Delay = 2 },
				new Schedule.Item { Type = Schedule.ItemType.Waypoint, Waypoint = route.transform.GetChild(0).gameObject });
			Box(Make("gun zone", Root, 14f, 2f), 4f, 8f, true).gameObject.layer = LayerMask.NameToLayer("gun");
			var exit = Box(Make("exit", Root, 20f, 0f, typeof(WinLock)), 1f, 1f, false).GetComponent<WinLock>();
			exit.Key = "keycard";
			exit.FadeObject = winFade;
			exit.FadeAwayObject = hud.GetComponent<UIPanel>();
			exit.TheEnd = theEnd;
			exit.WinSchedule = Plan("win schedule", npc, new Schedule.Item { Type = Schedule.ItemType.Delay, Delay = 1 });
			var react = Make("gun react", Root, 0f, 0f, typeof(GunReact)).GetComponent<GunReact>();
			react.SchedulesToHalt.Add(talk);
			react.SchedulesToHalt.Add(console.MySchedule);

			// Off the corridor, and around the whole station.
			Box(Make("container", Root, -4f, 0f, typeof(Animator), typeof(Container)), 1f, 1f, true);
			Box(Make("zoom zone", Root, -8f, 0f, typeof(ZoomZone)), 3f, 3f, true);
			var vent = Make("vent door", Make("frame", Make("vent", Root, 0f, -5f), 0f, 0f), 0f, 0f, typeof(Animator), typeof(AudioSource), typeof(Door));
			Box(vent, 2f, 1f, true).GetComponent<Door>().VentUsers = true;
			vent.GetComponent<Door>().VentVelocity = new Vector2(0f, -5f);
			var lights = Make("lights", Root, 0f, 0f, typeof(Lights)).GetComponent<Lights>();
			lights.Beams = Make("beams", lights.gameObject, 0f, 0f, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
			lights.Light = Make("light", lights.gameObject, 0f, 0f, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
			var space = Make("space", Root, 0f, 0f, typeof(Camera), typeof(SpaceController)).GetComponent<SpaceController>();
			space.camera.orthographicSize = 7f;
			space.SpaceTexture = new Sprite { bounds = new Bounds(new Vector3(), new Vector3(8f, 8f, 0f)) };
			space.Speed = new Vector2(0.5f, 0.2f);

			var hero = player.GetComponent<Player>();
			hero.Muzzle = Make("muzzle", player, 0f, 0.5f);
			hero.GunResult = react;
			hero.Intro = intro;
		}

		/// <summary>
		/// The component of type T on the object with that name under the root.
		/// </summary>
		public T Get<T>(string name) where T : Component
		{
			return Root.GetComponentsInChildren<T>().First(x => x.name == name);
		}

		private static AudioClip Clip(string name)
		{
			return new AudioClip(name, 1f);
		}

		/// <summary>
		/// A child placed at that local position, its components added while the root is inactive.
		/// </summary>
		private static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, 0f);
			foreach (var type in components)
			{
				go.AddComponent(type);
			}

			return go;
		}

		private static GameObject Label(GameObject parent, string name, params Type[] components)
		{
			return Make(name, parent, 0f, 0f, new[] { typeof(UILabel) }.Concat(components).ToArray());
		}

		private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
		{
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.isTrigger = trigger;
			return box;
		}

		private void Item(string id, float x, float y)
		{
			Box(Make(id, Root, x, y, typeof(Item)), 1f, 1f, true).GetComponent<Item>().ItemId = id;
		}

		private Schedule Plan(string name, NPC npc, params Schedule.Item[] items)
		{
			var schedule = Make(name, Root, 0f, 0f, typeof(Schedule)).GetComponent<Schedule>();
			schedule.Targets = new[] { npc };
			schedule.Items.AddRange(items);
			return schedule;
		}
	}
}
