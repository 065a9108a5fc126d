/*
 * Opens when the player holds Key, or always when Key is empty, by disabling its BoxCollider2D and
 * showing UnlockText; otherwise it shows FailText and reports failure. OnReset turns the collider
 * back on.
 */
using Assets.Code.UI;
using UnityEngine;

namespace Assets.Code
{
	public class Lock : Interactable
	{
		public string Key;
		public string FailText = "locked";
		public string UnlockText = "unlocked";

		protected override void OnReset()
		{
			var col = GetComponent<BoxCollider2D>();
			if (col != null)
			{
				col.enabled = true;
			}
		}

		protected override bool _Activate(Player player)
		{
			if (string.IsNullOrEmpty(Key) || 
				player.HasItem(Key))
			{
				var col = GetComponent<BoxCollider2D>();
				if (col != null)
				{
					col.enabled = false;
				}
				Messanger.Message(gameObject, UnlockText);
				return true;
			}
			else
			{
				Messanger.Message(gameObject, FailText);
				return false;
			}
		}
	}
}
