/*
 * Adds its ItemId to the player's inventory and shows it as a message; activation always succeeds.
 */
using Assets.Code.UI;

namespace Assets.Code
{
	public class Item : Interactable
	{
		public string ItemId;

		protected override bool _Activate(Player player)
		{
			player.GiveItem(ItemId);
			Messanger.Message(gameObject, ItemId);
			return true;
		}
	}
}
