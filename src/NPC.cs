/*
 * Non-player character that walks toward a waypoint, types out its dialogue a character at a time,
 * and can be killed. Typing speed and how long a finished line stays come from the root World.
 * Update clears a line once it has lingered past full typing, and passes the dead and used flags
 * to the animator.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Code
{
	public class NPC : Character
	{
		public float MaxSpeed = 2.0f;
		public GameObject Waypoint;
		public bool AltDialoguePosition;
		
		private float _elapsedTypeTime;
		private string _dialogue;
		/// <summary>
		/// -1 marks the height as not yet computed.
		/// </summary>
		private float _cachedHeight = -1.0f;
		private bool _dead;
		private bool _deadUsed;
		private World _world;

		public string Dialogue
		{
			get { return _dialogue; }
			set
			{
				_dialogue = value;
				_elapsedTypeTime = 0.0f;
			}
		}

		public string TypedDialogue
		{
			get
			{
				if (string.IsNullOrEmpty(Dialogue))
				{
					return string.Empty;
				}

				if (_dead)
				{
					return string.Empty;
				}

				// Reveals characters in proportion to elapsed time; e.g. 20 per second after 0.25
				// s shows 5, capped at the line length.
				var length =
					(int) (MyWorld.CharactersPerSecond*_elapsedTypeTime);
				length = Mathf.Min(length, Dialogue.Length);
				return Dialogue.Substring(0, length);
			}
		}

		public float Height
		{
			get
			{
				if (_cachedHeight > 0.0f)
				{
					return _cachedHeight;
				}

				var colliders = GetComponentsInChildren<BoxCollider2D>();
				// Caches the tallest BoxCollider2D on this object or its children; a result of
				// zero or less is computed again on the next call.
				_cachedHeight = colliders.Max(x => x.size.y);
				return _cachedHeight;
			}
		}

		private World MyWorld
		{
			get { return _world ?? (_world = World.Root); }
		}

		public bool Dead
		{
			get { return _dead; }
		}

		public bool DeadUsed
		{
			// Reports used only while the NPC is dead.
			get { return _dead && _deadUsed; }
			set { _deadUsed = value; }
		}

		public void Kill()
		{
			_dead = true;
		}

		protected override void ResetCharacter()
		{
			Waypoint = null;
			Dialogue = string.Empty;
			_dead = false;
			_deadUsed = false;
		}

		private void Update()
		{
			if (!string.IsNullOrEmpty(Dialogue))
			{
				_elapsedTypeTime += Time.deltaTime;
				// Subtracts the time needed to type the whole line, so DialogueTTL counts only the
				// time after typing finishes.
				if (_elapsedTypeTime - Dialogue.Length/MyWorld.CharactersPerSecond > MyWorld.DialogueTTL)
				{
					Dialogue = string.Empty;
				}
			}

			animator.SetBool("Dead", Dead);
			animator.SetBool("Used", DeadUsed);
		}

		private void FixedUpdate()
		{
			if (!Vented)
			{
				if (Waypoint != null && !_dead)
				{
					var direction = Waypoint.transform.position - transform.position;
					// Stops once the waypoint is nearer than one physics step of travel, so the
					// NPC does not overshoot and swing back and forth around it.
					if (direction.magnitude < MaxSpeed*Time.fixedDeltaTime)
					{
						Waypoint = null;
						rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
						return;
					}

					direction.Normalize();
					rigidbody2D.velocity = direction*MaxSpeed;
				}
				else
				{
					Waypoint = null;
					rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
				}

				UpdateMotion(rigidbody2D.velocity);
			}
		}
	}
}
