/*
 * Shows a floating "*message*" label over a world object. ShowMessage records the object and
 * offset, places the label and restarts its alpha tween. Update keeps the label over the object
 * while it is visible. The static Message calls find the label by the "messanger" tag each time.
 */
using UnityEngine;

namespace Assets.Code.UI
{
    public class Messanger : MonoBehaviour
    {
        TweenAlpha _tween;
        UILabel _label;

        GameObject _last;
        Vector3 _offsetLast;

        // Use this for initialization
        void Start()
        {
            _tween = GetComponent<TweenAlpha>();
            _label = GetComponent<UILabel>();
            // The label starts hidden, and only the tween raises its alpha.
            _tween.enabled = false;
            _label.alpha = 0;
        }

        void Position()
        {
            // The offset is added after conversion, so it is measured in UI space rather than
            // world space.
            var pos = World.OverWorldUI(_last) + _offsetLast;
            transform.position = pos;
        }

        // Update is called once per frame
        void Update()
        {
            if(_label.alpha > 0) Position();
        }

        void ShowMessage(GameObject over, string message, Vector3 offset)
        {
            _last = over;
            _offsetLast = offset;
            Position();
            _label.text = string.Format("*{0}*", message);
            _tween.ResetToBeginning();
            _tween.PlayForward();
        }

        static Messanger Instance
        {
            get
            {
                return GameObject.FindGameObjectWithTag("messanger").GetComponent<Messanger>();
            }
        }

        public static void Message(GameObject over, string message, Vector3 offset)
        {
            Instance.ShowMessage(over, message, offset);
        }

        public static void Message(GameObject over, string message)
        {
            Instance.ShowMessage(over, message, new Vector3());
        }
    }
}
