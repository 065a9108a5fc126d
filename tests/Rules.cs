using Assets.Code;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules and branches the jobs rest on.
	/// </summary>
	public class Rules
	{
		[Fact]
		public void BlockTextWaitsSpeaksBreaksWalksItsPathInNameOrderAndResumes()
		{
			var station = Play.Station();
			var npc = station.Get<NPC>("engineer");
			// The station's own engineer schedule is broken off so that only the test schedule
			// sets the npc's lines and path.
			station.Get<Schedule>("engineer schedule").Break();
			var schedule = new GameObject("test", typeof(Schedule)).GetComponent<Schedule>();
			schedule.Targets = new[] { npc };
			// The block's lines are checked by timing alone: "One" is showing at 45 frames, "Two"
			// from 55 frames to 145 frames, "Three" by 155 frames, and "Four" after the path.
			schedule.Items.Add(new Schedule.Item { Type = Schedule.ItemType.Block, Block = new TextAsset("0: One\n..\n0: Two\n*3\n\n0: Three\n-\n/\n0: Four") });
			schedule.Items.Add(new Schedule.Item { Type = Schedule.ItemType.Path, Waypoint = station.Get<Transform>("route").gameObject });
			// This item has no Block; the second Begin below shows that it is passed over without
			// waiting.
			schedule.Items.Add(new Schedule.Item { Type = Schedule.ItemType.Block });
			Play.Walk(1f, 0f, 1);
			schedule.Begin();
			Play.Frames(45);
			Assert.Equal("One", npc.Dialogue);
			Play.Frames(10);
			Assert.Equal("Two", npc.Dialogue);
			Play.Frames(90);
			Assert.Equal("Two", npc.Dialogue);
			Play.Frames(10);
			Assert.Equal("Three", npc.Dialogue);

			Play.Frames(40);
			// The path has the npc visit the route's waypoints starting with the one named "1",
			// and then it ends near x = 14.
			Assert.Equal("1", npc.Waypoint.name);
			Play.Frames(100);
			Assert.Equal("Four", npc.Dialogue);
			Assert.Equal(14f, npc.transform.position.x, 0);
			Assert.False(schedule.IsRunning);

			schedule.Items.RemoveRange(0, 2);
			schedule.Items.Add(new Schedule.Item { Type = Schedule.ItemType.Dialogue, Dialogue = "After" });
			// What remains is the empty block followed by one line of dialogue, and that line
			// shows within Begin itself, before any frame runs.
			schedule.Begin();
			Assert.Equal("After", npc.Dialogue);
		}

		[Fact]
		public void PasswordBoxTakesLettersAndDigitsButMovementKeys()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var password = station.Get<UILabel>("password");
			Play.Put(player, 12f, 2f);
			// Of "qwLi", q and w are dropped, while L and i are kept and shown in uppercase, one
			// letter to each place.
			Input.Type("qwLi");
			Play.Frames(1);
			Assert.Equal("L I _ _", password.text);
			// A backspace removes the last letter entered.
			Input.Type("\b");
			Play.Frames(1);
			Assert.Equal("L _ _ _", password.text);

			// The "!" is dropped, and "ock" fills the four places; that full entry is wrong, so
			// the box hides and an error plays.
			Input.Type("o!ck");
			Play.Frames(1);
			Assert.Equal("*Invalid Password*", station.Text("message"));
			Assert.Equal(1, Play.Heard("error"));
			Assert.Equal(0f, password.alpha);

			Play.Put(player, 13f, 0f);
			// Leaving the console and coming back shows the box again after a wrong password.
			Play.Put(player, 12f, 2f);
			Assert.Equal(1f, password.alpha);
			Play.Put(player, 13f, 0f);
			Assert.Equal(0f, password.alpha);
		}

		[Fact]
		public void DoorCountsWhatIsInsideAndRefusesOnlyThePlayerAtALock()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var npc = station.Get<NPC>("engineer");
			var door = station.Get<Animator>("door");
			// An npc in the door opens it.
			Play.Put(npc, 10f, 0f);
			Assert.True(door.GetBool("Collision"));
			// While the lock is still on, the player is kept off the wall-passing layer and does
			// not hold the door open: once the npc leaves, it closes.
			Play.Put(player, 10f, 0f);
			Assert.Equal(LayerMask.NameToLayer("Player"), player.gameObject.layer);
			Play.Put(npc, 10f, 3f);
			Assert.False(door.GetBool("Collision"));
			Play.Put(player, 10f, -3f);

			station.Get<Lock>("lock").collider2D.enabled = false;
			// With the lock off, the player also holds the door open, so it closes only when both
			// have left; that makes the second open sound.
			Play.Put(player, 10f, 0f);
			Play.Put(npc, 10f, 0f);
			Play.Put(npc, 10f, 3f);
			Assert.True(door.GetBool("Collision"));
			Play.Put(player, 10f, -3f);
			Assert.False(door.GetBool("Collision"));
			Assert.Equal(2, Play.Heard("door open"));
		}

		[Fact]
		public void OneTimeInteractablesActOnceAndLoopedOnesOnEveryTouch()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			// The gun at x = 3 is taken once; leaving and touching it again plays no second use
			// sound.
			Play.Put(player, 3f, 0f);
			Play.Put(player, 0f, 0f);
			Play.Put(player, 3f, 0f);
			Assert.Equal(1, Play.Heard("use"));

			// After it is set to looped, the key at x = 5 reacts on every new touch, each time
			// playing the use sound.
			station.Get<Item>("key").Looped = true;
			Play.Put(player, 5f, 0f);
			Play.Put(player, 0f, 0f);
			Assert.Equal(2, Play.Heard("use"));
			Play.Put(player, 5f, 0f);
			Assert.Equal(3, Play.Heard("use"));
		}

		[Fact]
		public void NpcTypesItsLineThenClearsItAfterItsTimeToLive()
		{
			var station = Play.Station();
			var npc = station.Get<NPC>("engineer");
			npc.Dialogue = "Hello";
			// Six frames, or 0.12 seconds, type "He"; by frame 110 the whole line is typed, and by
			// frame 115 its time to live has run out and it is cleared.
			Play.Frames(6);
			Assert.Equal("He", npc.TypedDialogue);
			Play.Frames(104);
			Assert.Equal("Hello", npc.TypedDialogue);
			Play.Frames(5);
			Assert.Equal(string.Empty, npc.Dialogue);

			npc.Dialogue = "Hello";
			// Killing the npc stops it typing the new line, so nothing has been typed 20 frames
			// later.
			npc.Kill();
			Play.Frames(20);
			Assert.Equal(string.Empty, npc.TypedDialogue);
		}

		[Fact]
		public void GunNeedsTheGunAndAZoneAndKillsOnlyTheFirstNpc()
		{
			var station = Play.Station();
			var player = station.Get<Player>("Player");
			var npc = station.Get<NPC>("engineer");
			var behind = Object.Instantiate(npc.gameObject).GetComponent<NPC>();
			behind.transform.parent = station.Root.transform;
			// The clone stands at y = 7, further along the line of fire than the first npc, which
			// makes it the one that must survive.
			behind.transform.position = new Vector3(14f, 7f, 0f);
			Play.Put(player, 14f, 0f);
			Play.Walk(0f, 1f, 1);
			Input.PressButton("Fire2");
			Play.Frames(1);
			Assert.False(npc.Dead);
			// Without the gun, pressing fire plays nothing at all, not even the error sound.
			Assert.Equal(0, Play.Heard("gun") + Play.Heard("error"));

			player.GiveItem("Gun");
			// At (0, 0) the player is outside any gun zone, so the shot is refused and the gun is
			// kept.
			Play.Put(player, 0f, 0f);
			Input.PressButton("Fire2");
			Play.Frames(1);
			Assert.Equal("*weapon suppression field in effect*", station.Text("message"));
			Assert.Equal(1, Play.Heard("error"));
			Assert.True(player.HasItem("Gun"));

			Play.Put(player, 14f, 0f);
			Input.PressButton("Fire2");
			Play.Frames(1);
			Assert.True(npc.Dead);
			Assert.False(behind.Dead);
		}
	}
}
