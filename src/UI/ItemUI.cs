using UnityEngine;

namespace Assets.Code.UI
{
    /// <summary>
    /// Shows the widget only while the player holds the item named ItemID.
    /// </summary>
    public class ItemUI : MonoBehaviour
    {
        public string ItemID = string.Empty;

        Player _player;
        UIRect _object;
        // Use this for initialization
        void Start()
        {
            _player = Player.Instance;
            _object = GetComponent<UIRect>();
        }
        
        // Update is called once per frame
        void Update()
        {
            _object.alpha = _player.HasItem(ItemID) ? 1f : 0f;
        }
    }
}
