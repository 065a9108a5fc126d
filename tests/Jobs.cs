using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assests.Code;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One test for each job of the game, played on the example's station.
	/// </summary>
	public class Jobs
	{
		/// <summary>
		/// Each fact drives a freshly built station through Play: it sets input axes, buttons and
		/// typed text, moves objects and runs frames, then checks labels, animator flags, positions
		/// and counts of heard clips. Time only moves with Scene.Frame, at 0.02 seconds a frame, so
		/// frame counts below convert straight to game seconds. Play.Station clears the Scene,
		/// Time, Input and Localization statics before each build, but they stay shared
		/// process-wide, which is why Play.cs turns off test parallelization for the assembly.
		/// </summary>
		[Fact]
		public void WalkMovesThePlayerAfterTheGracePeriod()
		{
			// Zero frames here, so the grace period that the default 26 frames would skip is still
			// running when the walk starts.
			var station = Play.Station(0);
			var player = station.Get<Player>("Player");
			var animator = player.GetComponent<Animator>();
			// Twenty frames still fall inside the grace period, so the player must not have moved.
			Play.Walk(1f, 0f, 20);
			Assert.Equal(0f, player.transform.position.x);

			// These 15 frames bring the total to 35, past the default 26, and the player covers
			// about 2 units.
			Play.Walk(1f, 0f, 15);
			Assert.Equal(2f, player.transform.position.x, 3);
			Assert.Equal(10f, animator.GetFloat("Horizontal"));
			Assert.True(animator.GetBool("Motion"));
			Assert.True(player.audio.isPlaying);
			Assert.Equal(-90f, player.Muzzle.transform.eulerAngles.z);

			Play.Walk(0f, 1f, 5);
			Assert.Equal(10f, animator.GetFloat("Vertical"));
			Assert.Equal(0f, player.Muzzle.transform.eulerAngles.z);

			Play.Frames(1);
			// The sorting order is the y position times -100, truncated; an order below -90
			// therefore means the walk up left y above 0.9.
			Assert.Equal(-(int)(player.transform.position.y * 100), player.renderer.sortingOrder);
			Assert.True(player.renderer.sortingOrder < -90);
			Assert.False(animator.GetBool("Motion"));
			Assert.False(player.audio.isPlaying);

			// Placing the player higher up must give a lower order, so objects further up draw
			// behind those below.
			Play.Put(player, 0f, 40f);
			var order = player.renderer.sortingOrder;
			Play.Put(player, 0f, 50f);
			Assert.True(player.renderer.sortingOrder < order);
		}

		[Fact]
		public void FirstMoveStartsTheLoopAndVanishesTheIntro()
		{
			var station = Play.Station();
			var timer = station.Get<Timer>("timer");
			var intro = station.Get<IntroSequence>("intro");
			Assert.False(timer.Started);

			// A single frame of input is the first move, and that alone starts the timer and hides
			// the intro.
			Play.Walk(1f, 0f, 1);
			Assert.True(timer.Started);
			Assert.False(intro.Visible);
			Assert.Equal(0, Play.Heard("music"));

			// 30 frames is 0.6 seconds, long enough for the fade-out to finish and the music to
			// start once.
			Play.Frames(30);
			Assert.Equal(0f, intro.Controls.alpha);
			Assert.Equal(0.8f, intro.Bubble.material.GetFloat("_Radius"), 2);
			Assert.False(intro.Bubble.gameObject.activeSelf);
			Assert.Equal(1, Play.Heard("music"));

			intro.Appear();
			Play.Frames(30);
			Assert.True(intro.Visible);
			Assert.Equal(1f, intro.Controls.alpha);
			Assert.Equal(0.3f, intro.Bubble.material.GetFloat("_Radius"), 2);
		}

		[Fact]
		public void ClockShowsMinutesAndSecondsAndBlinksWhileExploding()
		{
			var station = Play.Station();
			var clock = station.Get<UILabel>("clock");
			Play.Walk(1f, 0f, 1);
			// Together with the walk frame that is 106 frames, or 2.12 seconds since the first
			// move, shown as minutes and seconds "0:02".
			Play.Frames(105);
			Assert.Equal("0:02", clock.text);

			World.ResetWorld();
			var alphas = new List<float>();
			// Sampling the alpha on each of 40 frames catches both halves of the blink; a single
			// sample could land on either.
			for (var i = 0; i < 40; ++i)
			{
				Play.Frames(1);
				alphas.Add(clock.alpha);
			}

			Assert.Contains(alphas, x => x < 0.5f);
			Assert.Contains(alphas, x => x > 0.5f);
			// After these 20 frames the clock is steady again at full alpha and reads zero.
			Play.Frames(20);
			Assert.Equal(1f, clock.alpha);
			Assert.Equal("0:00", clock.text);
		}

		[Fact]
		public void TimerBeginsEachScheduleAtItsTimeOnceALoop()
		{
			var station = Play.Station();
			var talk = station.Get<Schedule>("engineer schedule");
			Play.Walk(1f, 0f, 1);
			// 45 frames is 0.9 seconds after the first move and the schedule has not started yet;
			// 10 frames later, at 1.1 seconds, it has.
			Play.Frames(45);
			Assert.False(talk.IsRunning);
			Play.Frames(10);
			Assert.True(talk.IsRunning);

			talk.Halt();
			// Once halted, it stays off for the rest of this loop, so the timer begins it only
			// once per loop.
			Play.Frames(50);
			Assert.False(talk.IsRunning);

			World.ResetWorld();
			// After the reset, a new first move starts a new loop, and the schedule begins again
			// at the same point in it.
			Play.Frames(80);
			Play.Walk(-1f, 0f, 1);
			Play.Frames(55);
			Assert.True(talk.IsRunning);
		}

		[Fact]
		public void ScheduleInteractableRunsDialogueWaypointsAndDelay()
		{
			var station = Play.Station();
			var npc = station.Get<NPC>("engineer");
			var console = station.Get<ScheduleInteractable>("console");
			// An empty password lets touching the console run its schedule without any typing.
			console.Password = string.Empty;
			Play.Put(station.Get<Player>("Player"), 12f, 2f);
			Assert.Equal("Who is at the console?", npc.Dialogue);
			Assert.Equal("by the console", npc.Waypoint.name);

			// 60 frames, or 1.2 seconds, are enough for the npc to reach the console, so its
			// waypoint is cleared.
			Play.Frames(60);
			Assert.Null(npc.Waypoint);
			Assert.Equal(12f, npc.transform.position.x, 0);
			Assert.True(console.MySchedule.IsRunning);

			Play.Frames(50);
			Assert.Equal("2", npc.Waypoint.name);
			// After the delay the npc walks on to the waypoint named "2" near x = 14, and the
			// console's schedule ends there.
			Play.Frames(60);
			Assert.Equal(14f, npc.transform.position.x, 0);
			Assert.False(console.MySchedule.IsRunning);
		}

		[Fact]
		public void DialogueBoxesShowTypedLinesOfNearbyNpcs()
		{
			var station = Play.Station();
			var npc = station.Get<NPC>("engineer");
			var boxes = station.Root.GetComponentsInChildren<DialogueBox>();
			// The ten boxes exist up front; a box is only switched on while it follows a nearby
			// npc.
			Assert.Equal(10, boxes.Length);
			npc.Dialogue = "Hi there";
			Play.Frames(5);
			Assert.DoesNotContain(boxes, x => x.gameObject.activeSelf);

			// The npc is out of range until the player stands next to it, so no box shows in the
			// first five frames.
			Play.Put(station.Get<Player>("Player"), 10f, 0f);
			Play.Frames(4);
			var box = boxes.Single(x => x.gameObject.activeSelf);
			Assert.Same(npc, box.Target);
			// Xunit takes the expected start first, so this checks that the box text is a prefix
			// of the line: typing has begun but has not finished.
			Assert.StartsWith(box.Text, "Hi there");
			Assert.NotEqual("Hi there", box.Text);
			Play.Frames(20);
			Assert.Equal("Hi there", box.Text);

			// After 100 more frames the line has expired, so the box hides and drops its target.
			Play.Frames(100);
			Assert.False(box.gameObject.activeSelf);
			Assert.Null(box.Target);
			npc.Dialogue = "Hi there";
			Play.Frames(1);
			// Killing the npc one frame after it starts a new line must hide the box before that
			// line shows.
			npc.Kill();
			Play.Frames(1);
			Assert.DoesNotContain(boxes, x => x.gameObject.activeSelf);
		}

		[Fact]
		public void TouchedItemsGoToTheInventoryWithAFadingMessage()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var message = station.Get<UILabel>("message");
			// 15 frames of walking right reach the gun, which is picked up on touch and shows its
			// name wrapped in asterisks.
			Play.Walk(1f, 0f, 15);
			Assert.True(player.HasItem("Gun"));
			Assert.Equal("*Gun*", message.text);
			Assert.True(message.alpha > 0.9f);
			Assert.Equal(1, Play.Heard("use"));
			Assert.Equal("Gun\n", station.Text("inventory"));
			Assert.Equal(1f, station.Get<UILabel>("gun").alpha);
			Assert.Equal(0f, station.Get<UILabel>("key").alpha);

			Play.Walk(1f, 0f, 10);
			Assert.Equal("Gun\nkey\n", station.Text("inventory"));
			// Sounds that are playing without a clip are counted on the sound manager's children;
			// picking up the key makes this count two.
			Assert.Equal(2, station.Get<SoundManager>("sounds").GetComponentsInChildren<AudioSource>().Count(x => x.clip == null && x.isPlaying));
			Assert.Equal(1f, station.Get<UILabel>("key").alpha);
			// 80 frames, or 1.6 seconds, let the message fade to nothing.
			Play.Frames(80);
			Assert.Equal(0f, message.alpha);
		}

		[Fact]
		public void LockOpensWithItsKeyAndThenLetsThePlayerThroughTheDoor()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var door = station.Get<Animator>("door");
			// With no key, touching the lock at x = 8 refuses the player, so the door at x = 10
			// stays shut.
			Play.Put(player, 8f, 0f);
			Assert.Equal("*locked*", station.Text("message"));
			Assert.Equal(1, Play.Heard("error"));
			Play.Put(player, 10f, 0f);
			Assert.False(door.GetBool("Collision"));
			// Stepping away first ends the contact, so the next touch on the lock counts as a new
			// one.
			Play.Put(player, 10f, 3f);

			player.GiveItem("key");
			Play.Put(player, 8f, 0f);
			Assert.Equal("*unlocked*", station.Text("message"));
			Assert.False(station.Get<Lock>("lock").collider2D.enabled);
			// Once the lock's collider is off, the door opens for the player and moves it to the
			// layer that passes through walls.
			Play.Put(player, 10f, 0f);
			Assert.True(door.GetBool("Collision"));
			Assert.Equal(1, Play.Heard("door open"));
			Assert.Equal(LayerMask.NameToLayer("PlayerNoWall"), player.gameObject.layer);

			// Leaving the door closes it and puts the player back on its normal layer.
			Play.Put(player, 10f, 3f);
			Assert.False(door.GetBool("Collision"));
			Assert.Equal(1, Play.Heard("door close"));
			Assert.Equal(LayerMask.NameToLayer("Player"), player.gameObject.layer);
		}

		[Fact]
		public void RightPasswordActivatesTheConsole()
		{
			var station = Play.Station();
			var password = station.Get<UILabel>("password");
			// Standing at (12, 2) touches the console, which shows four empty places for the
			// password.
			Play.Put(station.Get<Player>("Player"), 12f, 2f);
			Assert.Equal("_ _ _ _", password.text);
			Assert.Equal(1f, password.alpha);

			// Typed text only lasts one frame, so the console reads it during this single frame.
			Input.Type("lift");
			Play.Frames(1);
			Assert.Equal(0f, password.alpha);
			Assert.Equal("Who is at the console?", station.Get<NPC>("engineer").Dialogue);
		}

		[Fact]
		public void GunInAGunZoneKillsTheNpcItFaces()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var npc = station.Get<NPC>("engineer");
			var talk = station.Get<Schedule>("engineer schedule");
			var win = station.Get<Schedule>("win schedule");
			// Adding the win schedule to the gun's reactions lets the test check that a kill
			// starts it.
			station.Get<GunReact>("gun react").SchedulesToStart.Add(win);
			talk.Begin();
			player.GiveItem("Gun");
			// The npc is given a waypoint so the test can see that the shot clears it and stops
			// its movement.
			npc.Waypoint = station.Get<Transform>("1").gameObject;
			Play.Put(player, 14f, 0f);
			// One frame of walking up turns the player to face the npc above it at x = 14.
			Play.Walk(0f, 1f, 1);

			Input.PressButton("Fire2");
			Play.Frames(1);
			Assert.True(npc.Dead);
			var x = npc.transform.position.x;
			Play.Frames(5);
			Assert.Equal(x, npc.transform.position.x);
			Assert.Null(npc.Waypoint);
			Assert.True(player.Muzzle.activeSelf);
			Assert.Equal(1, Play.Heard("gun"));
			Assert.False(player.HasItem("Gun"));
			Assert.False(talk.IsRunning);
			Assert.True(win.IsRunning);
			// A Begin after the kill leaves the engineer's schedule off, because its npc is dead.
			talk.Begin();
			Assert.False(talk.IsRunning);
			Play.Frames(10);
			// Within 10 frames the muzzle flash is gone.
			Assert.False(player.Muzzle.activeSelf);
		}

		[Fact]
		public void OnlyADeadNpcCanBeSearched()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var npc = station.Get<NPC>("engineer");
			// Standing at y = 3.2 touches the npc; a live npc refuses the search and only plays
			// the error sound.
			Play.Put(player, 14f, 3.2f);
			Assert.False(player.HasItem("keycard"));
			Assert.Equal(1, Play.Heard("error"));

			// Moving away first ends the contact, so the touch after the kill is a new one.
			Play.Put(player, 14f, 0f);
			npc.Kill();
			Play.Put(player, 14f, 3.2f);
			Assert.True(player.HasItem("keycard"));
			Assert.True(npc.DeadUsed);
			Assert.True(npc.GetComponent<Animator>().GetBool("Used"));
		}

		[Fact]
		public void AlarmNarrationAndExplosionFollowTheClock()
		{
			var station = Play.Station();
			var timer = station.Get<Timer>("timer");
			var beams = station.Get<SpriteRenderer>("beams");
			// These times are in seconds of clock: 3.5 s is 175 frames, 4 s is 200 and 6 s is 300,
			// all counted from the first move.
			timer.AlarmTime = 3.5f;
			timer.OverloadMessageTime = 4f;
			timer.ExplodeTime = 6f;
			var alphas = new List<float>();
			Play.Walk(1f, 0f, 1);
			// The 180 frames reach 3.6 seconds, just past the alarm, so the beams have started to
			// pulse but have not yet reached full alpha.
			for (var i = 0; i < 180; ++i)
			{
				Play.Frames(1);
				alphas.Add(beams.color.a);
			}

			Assert.InRange(alphas.Max(), 0.65f, 0.72f);
			Assert.Equal(1, Play.Heard("alarm"));
			Assert.True(beams.GetComponent<Animator>().GetBool("highalert"));
			Assert.True(station.Get<Animator>("light").GetBool("highalert"));

			alphas.Clear();
			// By now 291 frames have run, or 5.82 seconds: the alarm has sounded twice and the
			// overload narration has played, but 6 seconds have not passed, so nothing explodes.
			for (var i = 0; i < 110; ++i)
			{
				Play.Frames(1);
				alphas.Add(beams.color.a);
			}

			Assert.True(alphas.Max() > 0.9f);
			Assert.Equal(2, Play.Heard("alarm"));
			Assert.Equal(1, Play.Heard("overload narration"));
			Assert.False(World.IsExploding);
			// Another 20 frames pass 6 seconds, and the explosion begins.
			Play.Frames(20);
			Assert.True(World.IsExploding);
		}

		[Fact]
		public void HackedSelfDestructExplodesAndResetsTheStation()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var npc = station.Get<NPC>("engineer");
			var timer = station.Get<Timer>("timer");
			var camera = Camera.main.transform;
			player.GiveItem("Hacked Self-Destruct");
			player.GiveItem("key");
			// Before the first move the timer has not started, so the hacked item does nothing.
			Input.PressButton("Fire1");
			Play.Frames(1);
			Assert.False(World.IsExploding);

			Play.Walk(1f, 0f, 1);
			// These steps prepare the station for the explosion: the key opens the lock, the npc
			// is placed in the door and killed, its schedule and the alarm begin, and the player
			// stands at the console.
			Play.Put(player, 8f, 0f);
			Play.Put(npc, 10f, 0f);
			npc.Kill();
			station.Get<Schedule>("engineer schedule").Begin();
			World.Root.BroadcastMessage("Alarm");
			Play.Put(player, 12f, 2f);
			Play.Frames(50);
			var clock = timer.Clock;
			Input.PressButton("Fire1");
			Play.Frames(10);
			Assert.True(World.IsExploding);
			Assert.Equal(1, Play.Heard("explosion"));
			// The camera shakes only along x and y; its depth of -10 stays the same.
			Assert.NotEqual(0f, camera.localPosition.x);
			Assert.Equal(-10f, camera.localPosition.z);
			Assert.True(station.Get<UISprite>("fader").alpha > 0.1f);
			Assert.True(timer.Clock < clock);

			// 45 more frames carry the explosion through to the reset, which puts every checked
			// object back to its starting state.
			Play.Frames(45);
			Assert.False(World.IsExploding);
			Assert.Equal(0f, camera.localPosition.x);
			Assert.Equal(0f, station.Get<UISprite>("fader").alpha);
			Assert.Equal(0f, player.transform.position.x);
			Assert.Empty(player.Inventory);
			Assert.False(npc.Dead);
			Assert.Equal(14f, npc.transform.position.x);
			Assert.True(station.Get<Lock>("lock").collider2D.enabled);
			Assert.False(station.Get<Animator>("door").GetBool("Collision"));
			Assert.Equal(0f, station.Get<UILabel>("password").alpha);
			Assert.False(station.Get<Schedule>("engineer schedule").IsRunning);
			Assert.False(timer.Started);
			Assert.Equal(0f, timer.Clock);
			Assert.False(station.Get<Animator>("beams").GetBool("highalert"));
			// A second music play means the music started again after the reset.
			Assert.Equal(2, Play.Heard("music"));
		}

		[Fact]
		public void VentingDoorBlowsTheCharacterOutUntilTheReset()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			// 25 frames of walking down, past the grace period, give a steady velocity of 5 units
			// a second downwards.
			Play.Walk(0f, -1f, 25);
			Assert.Equal(new Vector2(0f, -5f), player.rigidbody2D.velocity);
			Assert.False(player.audio.isPlaying);
			player.Vent(new Vector2(3f, 0f));
			// Venting does not change the velocity at once; it only takes effect in later frames.
			Assert.Equal(new Vector2(0f, -5f), player.rigidbody2D.velocity);
			// While the player is being blown out, walking input no longer moves it along x, it
			// spins, and it keeps drifting down.
			Play.Walk(1f, 0f, 10);
			Assert.Equal(0f, player.transform.position.x);
			Assert.True(player.transform.eulerAngles.z > 0f);
			Assert.True(player.transform.position.y < -5f);

			World.ResetWorld();
			// 51 frames after the reset the player is upright again with its rotation locked.
			Play.Frames(51);
			Assert.Equal(0f, player.transform.position.y);
			Assert.Equal(0f, player.transform.eulerAngles.z);
			Assert.True(player.rigidbody2D.fixedAngle);
		}

		[Fact]
		public void ZoomZoneEasesTheCameraOutWhileInside()
		{
			Play.Station();
			// Walking left for 45 frames reaches the zoom zone, and the size eases out to 10; 30
			// frames outside bring it back to 7.
			Play.Walk(-1f, 0f, 45);
			Assert.Equal(10f, Camera.main.orthographicSize);
			Play.Walk(1f, 0f, 30);
			Assert.Equal(7f, Camera.main.orthographicSize);
		}

		[Fact]
		public void SpaceBackgroundScrollsAgainstThePlayerAndTurnsWithIt()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var grid = station.Get<SpriteRenderer>("space").transform.parent;
			var x = grid.localPosition.x;
			// Left alone, the grid drifts 0.01 a frame, so 10 frames move it by 0.1.
			Play.Frames(10);
			Assert.Equal(x + 0.1f, grid.localPosition.x, 3);

			Play.Walk(1f, 0f, 10);
			// Walking right for 10 frames adds the same 0.2 drift but moves the grid 2 units the
			// other way, against the player.
			Assert.Equal(x + 0.2f - 2f, grid.localPosition.x, 3);
			Play.Walk(1f, 0f, 40);
			// After a long walk the grid is still within -8 to 8, so the scrolling does not carry
			// it off without limit.
			Assert.InRange(grid.localPosition.x, -8f, 8f);

			player.transform.eulerAngles = new Vector3(0f, 0f, 30f);
			Play.Frames(1);
			Assert.Equal(30f, station.Get<SpaceController>("space").transform.eulerAngles.z);
		}

		[Fact]
		public void ContainerOpensWhileTouched()
		{
			var station = Play.Station();
			var container = station.Get<Animator>("container");
			// Touching the container for 20 frames opens it; after 10 more frames of walking left
			// it has been left behind and is shut again.
			Play.Walk(-1f, 0f, 20);
			Assert.True(container.GetBool("Open"));
			Play.Walk(-1f, 0f, 10);
			Assert.False(container.GetBool("Open"));
		}

		[Fact]
		public void WinLockEndsTheGame()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var theEnd = station.Get<UILabel>("the end");
			Play.Walk(1f, 0f, 1);
			player.GiveItem("keycard");
			// With the keycard, touching the win lock at x = 19.5 ends the loop: the timer stops
			// and walking no longer moves the player.
			Play.Put(player, 19.5f, 0f);
			Assert.False(station.Get<Timer>("timer").Started);
			Play.Walk(-1f, 0f, 5);
			Assert.Equal(19.5f, player.transform.position.x);

			Play.Frames(55);
			Assert.Equal(1f, station.Get<UISprite>("win fade").alpha);
			Assert.Equal(0f, station.Get<UIPanel>("HUD").alpha);
			Assert.True(station.Get<Schedule>("win schedule").IsRunning);
			// The end label is still hidden 195 frames after the win and is fully shown 110 frames
			// later.
			Play.Frames(140);
			Assert.Equal(0f, theEnd.alpha);
			Play.Frames(110);
			Assert.Equal(1f, theEnd.alpha);
		}

		[Fact]
		public void LanguagePopupListsKnownLanguagesAndSetsTheChosenOne()
		{
			var station = Play.Station();
			Assert.Equal(new[] { "English", "Deutsch" }, station.Languages.items);
			station.Languages.value = "Deutsch";
			Assert.Equal("Deutsch", Localization.language);

			// Station(0) first resets the Localization statics to null; the values set afterwards
			// must reach the popup within one frame.
			station = Play.Station(0);
			Localization.knownLanguages = new[] { "English", "Esperanto" };
			Localization.language = "Esperanto";
			Play.Frames(1);
			Assert.Equal(Localization.knownLanguages, station.Languages.items);
			Assert.Equal("Esperanto", station.Languages.value);
		}
	}
}
