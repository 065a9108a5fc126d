/*
 * Base for things the player activates by touching them through a collision or a trigger. Without
 * a password it calls the overridable _Activate at once; with one it opens the shared password box
 * and waits for EnterPassword. Unless Looped, a successful activation latches so it cannot fire
 * again until Reset, which also cancels any open prompt before calling OnReset.
 */
using Assets.Code.UI;
using UnityEngine;

namespace Assets.Code
{
	public class Interactable : MonoBehaviour
	{
		public string Password = string.Empty;
		public bool UseSounds = true;
		public bool Looped = false;

		private bool _activated;
		private bool _inPassword;

		protected virtual bool _Activate(Player player)
		{
			return true;
		}

		protected virtual void OnReset()
		{
		
		}

		private void Reset()
		{
			_activated = false;
			if (_inPassword)
				PasswordBox.Instance.Cancel();
			_inPassword = false;
			OnReset();
		}

		private void OnCollisionEnter2D(Collision2D coll)
		{
			var player = coll.collider.GetComponent<Player>();
			Triggered(player);
		}

		private void OnCollisionExit2D(Collision2D coll)
		{
			// Leaving contact while the prompt is open cancels it, so the prompt closes once the
			// player moves away.
			if (_inPassword && coll.collider.GetComponent<Player>() != null)
			{
				PasswordBox.Instance.Cancel();
				_inPassword = false;
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			var player = other.GetComponent<Player>();
			Triggered(player);
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if (_inPassword && other.GetComponent<Player>() != null)
			{
				PasswordBox.Instance.Cancel();
				_inPassword = false;
			}
		}

		private void Triggered(Player player)
		{
			if (Looped || !_activated)
			{
				if (player != null)
				{
					if (!string.IsNullOrEmpty(Password))
					{
						PasswordBox.Instance.Show(this);
						_inPassword = true;
						if (UseSounds)
							SoundManager.Play(SoundManager.ClipTypes.Use);
					}
					else
					{
						// A false result plays the error sound and leaves the object unlatched, so
						// it can be tried again.
						var result = _Activate(player);
						if (result && !Looped)
						{
							_activated = true;
						}
						if(UseSounds)
							SoundManager.Play(result ? SoundManager.ClipTypes.Use : SoundManager.ClipTypes.Error);
					}
				}
			}
		}

		public void EnterPassword(string enteredText)
		{
			// Matching ignores case under the current culture and activates for the tagged player;
			// either way the prompt is closed afterwards.
			if (string.Equals(enteredText, Password, System.StringComparison.CurrentCultureIgnoreCase))
			{
				if (_Activate(Player.Instance) && !Looped)
				{
					_activated = true;
				}
			}
			else
			{
				Messanger.Message(gameObject, "Invalid Password");
				if(UseSounds)
					SoundManager.Play(SoundManager.ClipTypes.Error);
			}

			_inPassword = false;
			PasswordBox.Instance.Cancel();
		}
	}
}
