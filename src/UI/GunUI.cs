using UnityEngine;

namespace Assets.Code.UI
{
	/// <summary>
	/// Shows the label only while the player holds "Gun".
	/// </summary>
	public class GunUI : MonoBehaviour
	{
		Player _player;
		UILabel _label;

		// Use this for initialization
		void Start()
		{
			_player = Player.Instance;
			_label = GetComponent<UILabel>();
		}
		
		// Update is called once per frame
		void Update()
		{
			_label.alpha = _player.HasItem("Gun") ? 1f : 0f;
		}
	}
}
