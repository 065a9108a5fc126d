/*
 * An item that can be taken only from a dead NPC found among its parents; taking it marks that
 * NPC's body as used before the item is granted.
 */
using UnityEngine;

namespace Assets.Code
{
	public class DeadInteractable : Item
	{
		private NPC _npc;

		private void Start()
		{
			_npc = NGUITools.FindInParents<NPC>(gameObject);
			if (_npc == null)
			{
				Debug.LogError("Failed to find NPC in Dead Interactable.");
			}
		}

		protected override bool _Activate(Player player)
		{
			if (!_npc.Dead)
			{
				return false;
			}

			_npc.DeadUsed = true;
			return base._Activate(player);
		}
	}
}
