/*
 * Shows the player's inventory in a label, one item per line, each followed by a newline. The text
 * is only reassigned when it changes, e.g. Key and Gun give "Key\nGun\n".
 */
using UnityEngine;
using System.Linq;

namespace Assets.Code.UI
{
    public class InventoryUI : MonoBehaviour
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
            var result = _player.Inventory.Aggregate(string.Empty, (current, item) => current + (item + "\n"));
            if(_label.text != result) _label.text = result;
        }
    }
}
