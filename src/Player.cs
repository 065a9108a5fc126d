/*
 * Player-controlled character. FixedUpdate turns axis input into velocity, aims the muzzle along
 * the facing, eases the camera zoom, and on the first movement starts the timer and hides the
 * intro. Update handles buttons: with the self-destruct item held, Fire1 resets the world, and
 * Fire2 fires the single-use gun. Input is ignored for a grace period after start and after each
 * reset. The inventory holds distinct item ids.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.UI;
using UnityEngine;

namespace Assets.Code
{
	public class Player : Character
	{
		public float MaxSpeed = 10.0f;
		public float MaxCameraShift = 4.0f;
		public float DefaultCameraSize = 7.0f;
		public float ZoomedCameraSize = 10.0f;
		public float ResetInputGracePeriod = 0.5f;

		public GameObject Muzzle;
		public GunReact GunResult;
		public IntroSequence Intro;

		public AudioClip Gun;
		public AudioClip InteractSuccess;
		public AudioClip InteractFail;

		private readonly List<string> _inventory = new List<string>();
		private Timer _timer;
		private bool _zooming;
		private float _zoom;
		private float _grace;
		private bool _locked;

		public static Player Instance
		{
			// Looked up by tag on every access, with no caching.
			get { return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>(); }
		}

		private void Start()
		{
			_timer = Timer.Instance;
			Muzzle.SetActive(false);
			_grace = ResetInputGracePeriod;
		}

		protected override void ResetCharacter()
		{
			_grace = ResetInputGracePeriod;
			_zoom = 0.0f;
			_zooming = false;
			_inventory.Clear();
			StopAllCoroutines();
			Muzzle.SetActive(false);
			gameObject.layer = LayerMask.NameToLayer("Player");
		}

		public void Zoom()
		{
			_zooming = true;
		}

		/// <summary>
		/// Zoom must be called every physics step to hold the zoom, because the flag clears here;
		/// the zoom then eases back by 0.1 per step, e.g. from full to default in 10 steps.
		/// </summary>
		private void UpdateCamera()
		{
			if (_zooming)
			{
				_zoom += 0.1f;
			}
			else
			{
				_zoom -= 0.1f;
			}

			_zoom = Mathf.Clamp(_zoom, 0.0f, 1.0f);

			_zooming = false;

			var size = Mathf.Lerp(DefaultCameraSize, ZoomedCameraSize, _zoom);
			Camera.main.orthographicSize = size;
		}

		private void Update()
		{
			if (_grace <= 0.0f)
			{
				if (HasItem("Hacked Self-Destruct") &&
				    Input.GetButtonDown("Fire1") &&
				    !World.IsExploding && !Intro.Visible)
				{
					World.ResetWorld();
				}

				if (Input.GetButtonDown("Fire2"))
				{
					ShootGun();
				}
			}
		}

		private void FixedUpdate()
		{
			if (_locked)
			{
				rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
				UpdateMotion(new Vector2(0.0f, 0.0f));
			}
			else if (_grace <= 0.0f)
			{
				if (!Vented)
				{
					var dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
					var vel = dir*MaxSpeed;
					rigidbody2D.velocity = vel;
					UpdateMotion(vel);
					// The timer starts only on the first movement, and only while its clock is
					// under 5.
					if (vel.sqrMagnitude > 0.0f && !_timer.Started && _timer.Clock < 5.0f)
					{
						_timer.Begin();
						Intro.Vanish();
					}

					var face = FaceDirection;
					float degrees;
					// Snaps the muzzle to the dominant axis; e.g. facing (0.7, -0.3) is mostly
					// along x and positive, so the muzzle turns to -90 degrees.
					if (Mathf.Abs(face.x) > Mathf.Abs(face.y))
					{
						degrees = face.x < 0.0f ? 90.0f : -90.0f;
					}
					else
					{
						degrees = face.y > 0.0f ? 0.0f : 180.0f;
					}

					Muzzle.transform.eulerAngles = new Vector3(0.0f, 0.0f, degrees);
				}
			}
			else
			{
				// While the grace period counts down, the animator is shown a stopped character.
				_grace -= Time.fixedDeltaTime;
				UpdateMotion(new Vector2());
			}
			UpdateCamera();
		}

		public void GiveItem(string itemId)
		{
			if (!_inventory.Contains(itemId))
			{
				_inventory.Add(itemId);
			}
		}

		public bool HasItem(string itemId)
		{
			return _inventory.Contains(itemId);
		}

		public void TakeItem(string itemId)
		{
			_inventory.Remove(itemId);
		}

		public IEnumerable<string> Inventory
		{
			get { return _inventory; }
		}

		private bool InGunZone()
		{
			var cols = Physics2D.OverlapPointAll(transform.position);
			var zone = cols.FirstOrDefault(x => x.gameObject.layer == LayerMask.NameToLayer("gun"));
			return zone != null;
		}

		private IEnumerator MuzzleEffect()
		{
			Muzzle.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			Muzzle.SetActive(false);
		}

		private void ShootGun()
		{
			// Without the gun nothing happens, not even an error sound.
			if (!HasItem("Gun"))
			{
				return;
			}

			if (!InGunZone())
			{
				Messanger.Message(gameObject, "weapon suppression field in effect");
				SoundManager.Play(SoundManager.ClipTypes.Error);
				return;
			}

			// Casts up to 100 units against the killzone layer only; the first hit with an NPC
			// among its parents kills that NPC, and later hits are ignored.
			var hits = Physics2D.RaycastAll(transform.position, FaceDirection, 100.0f,
			                                LayerMask.GetMask("killzone"));
			foreach (var hit in hits)
			{
				var target = hit.collider.gameObject;
				var npc = NGUITools.FindInParents<NPC>(target);
				if (npc == null)
				{
					continue;
				}

				npc.Kill();
				break;
			}

			// The shot goes off even if no NPC was hit; the gun is then removed, so each Gun item
			// fires once.
			StartCoroutine(MuzzleEffect());
			SoundManager.Play(SoundManager.ClipTypes.Gun);
			TakeItem("Gun");
			GunResult.GunShot();
		}

		public void Lock()
		{
			_locked = true;
		}
	}
}
