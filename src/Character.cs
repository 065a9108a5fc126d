/*
 * Shared base for moving characters: it keeps a facing vector and passes it, with a motion flag,
 * to the Animator. It starts and stops footstep audio when motion changes, and can knock the
 * character into free physics flight. Awake records the start position and facing. Reset restores
 * both, undoes any vent using the saved kinematic and drag values, and then calls ResetCharacter
 * for subclasses.
 */
using UnityEngine;

namespace Assets.Code
{
	[RequireComponent(typeof(Animator))]
	public class Character : YSortOrder
	{
		public enum Direction
		{
			Up,
			Down,
			Left,
			Right
		}

		private float _horizontal = 0.0f;
		private float _vertical = 0.0f;

		private Animator _animator = null;

		protected Animator animator
		{
			get { return _animator; }
		}

		private AudioSource _audio;
		
		private Vector3 _originalPosition;

		public Direction InitialDirection = Direction.Down;

		private void SetupDirection()
		{
			switch (InitialDirection)
			{
				case Direction.Up:
					_horizontal = 0.0f;
					_vertical = 1.0f;
					break;
				case Direction.Down:
					_horizontal = 0.0f;
					_vertical = -1.0f;
					break;
				case Direction.Left:
					_horizontal = -1.0f;
					_vertical = 0.0f;
					break;
				case Direction.Right:
					_horizontal = 1.0f;
					_vertical = 0.0f;
					break;
			}
		}

		protected Vector2 FaceDirection
		{
			get { return new Vector2(_horizontal, _vertical); }
		}

		private void Awake()
		{
			SetupDirection();
			_animator = GetComponent<Animator>();
			_audio = GetComponent<AudioSource>();
			_originalPosition = transform.position;
		}

		protected virtual void ResetCharacter()
		{

		}

		/// <summary>
		/// Undoes a vent first, then clears velocity, position and the last motion flag, so the
		/// next UpdateMotion that detects motion plays the audio again.
		/// </summary>
		private void Reset()
		{
			if (Vented)
			{
				rigidbody2D.isKinematic = _wasKinematic;
				rigidbody2D.fixedAngle = true;
				transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				rigidbody2D.drag = _oldLinDrag;
				_vented = false;
			}

			rigidbody2D.velocity = new Vector2();
			transform.position = _originalPosition;
			_lastMotion = false;
			SetupDirection();
			ResetCharacter();
		}

		private bool _vented;
		private bool _wasKinematic;
		private float _oldLinDrag;

		protected bool Vented
		{
			get { return _vented; }
		}

		/// <summary>
		/// Ignored while already vented, so the saved kinematic and drag values are the ones from
		/// before the first vent.
		/// </summary>
		public void Vent(Vector2 velocity)
		{
			if (_vented)
			{
				return;
			}

			_wasKinematic = rigidbody2D.isKinematic;
			_oldLinDrag = rigidbody2D.drag;

			rigidbody2D.drag = 0.0f;
			rigidbody2D.angularDrag = 0.0f;
			rigidbody2D.isKinematic = false;
			rigidbody2D.fixedAngle = false;
			rigidbody2D.velocity = velocity;
			rigidbody2D.AddTorque(10.0f);

			_vented = true;

			_audio.Stop();
		}

		private bool _lastMotion;

		protected void UpdateMotion(Vector2 delta)
		{

			// Facing changes only for a nonzero delta, so a stopped character keeps its last
			// direction; e.g. delta (0,0) after (3,0) leaves Horizontal at 3.
			var motion = false;

			var deltaX = Mathf.Abs(delta.x);
			var deltaY = Mathf.Abs(delta.y);
			if (deltaX > 0.0f || deltaY > 0.0f)
			{
				motion = true;
				_horizontal = delta.x;
				_vertical = delta.y;
			}

			_animator.SetFloat("Horizontal", _horizontal);
			_animator.SetFloat("Vertical", _vertical);
			_animator.SetBool("Motion", motion);

			UpdateSortOrder();

			// Audio toggles only when the motion flag changes, so it is not restarted every step;
			// a vented character that starts moving stops the audio instead of playing it.
			if (_lastMotion != motion)
			{
				if (motion && !Vented)
				{
					_audio.Play();
				}
				else
				{
					_audio.Stop();
				}
			}

			_lastMotion = motion;
		}
	}
}
