/*
 * Opens a door animation while colliders overlap its trigger, counting entries and exits, and lets
 * the player pass walls by switching its layer. A Lock found among the door group's children holds
 * back the player until the lock's collider is disabled; other colliders are always let through.
 * When VentUsers is set, each entering collider is vented with VentVelocity.
 */
using UnityEngine;

namespace Assets.Code
{
	public class Door : MonoBehaviour
	{
		public Vector2 VentVelocity = new Vector2(0.0f, -1.0f);
		public bool VentUsers;

		private Animator _animator;
		private Lock _lock;
		private int _hits;
		private bool _oldState;

		private void Start()
		{
			_oldState = false;
			_animator = GetComponent<Animator>();
			_lock = FindLock();
		}

		private Lock FindLock()
		{
			// Searches the children of the grandparent, so the door must sit two levels below the
			// group that holds the lock.
			var group = transform.parent.parent;
			for (var i = 0; i < group.childCount; ++i)
			{
				var child = group.GetChild(i);
				var lockPlease = child.GetComponent<Lock>();
				if (lockPlease != null)
				{
					return lockPlease;
				}
			}

			return null;
		}

		private void Reset()
		{
			_animator.SetBool("Collision", false);
			_hits = 0;
			_oldState = false;
		}

		private void PlayerCheck(Player player, bool entering)
		{
			if (player != null)
			{
				player.gameObject.layer =
					LayerMask.NameToLayer(entering ? "PlayerNoWall" : "Player");
			}
		}

		private void State(bool open)
		{
			// The sound plays only when the state changes, and only if an AudioSource is attached.
			if(_oldState != open && audio != null)
				audio.PlayOneShot(open ? SoundManager.Instance.DoorOpen : SoundManager.Instance.DoorClose);
			
			_animator.SetBool("Collision", open);		

			_oldState = open;
		}

		private void VentCheck(Collider2D other)
		{
			if (!VentUsers)
			{
				return;
			}

			var character = other.GetComponent<Character>();
			character.Vent(VentVelocity);
		}

		/// <summary>
		/// Returns true, meaning passable, when there is no lock, the collider is not a player, or
		/// the lock's collider is missing or disabled.
		/// </summary>
		private bool LockCheck(Player player)
		{
			if (_lock == null)
			{
				return true;
			}

			if (player == null)
			{
				return true;
			}

			if (_lock.collider2D == null || !_lock.collider2D.enabled)
			{
				return true;
			}

			return false;
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			var player = other.GetComponent<Player>();
			if (LockCheck(player))
			{
				_hits++;

				if (_hits >= 0)
					State(true);

				PlayerCheck(player, true);
				VentCheck(other);
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			var player = other.GetComponent<Player>();
			if (LockCheck(player))
			{
				_hits--;

				// Closes only when the count falls to zero; e.g. two enter and one exits leaves 1,
				// so the door stays open.
				if (_hits <= 0)
					State(false);

				PlayerCheck(player, false);
			}
		}
	}
}
