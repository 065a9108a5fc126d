/*
 * Shows the Timer clock as minutes and two-digit seconds, e.g. 75.8 gives "1:15", and blinks while
 * the world explodes.
 */
using UnityEngine;
using Assets.Code;

namespace Assets.Code.UI
{
    [RequireComponent(typeof(UILabel))]
    public class TimeDisplay : MonoBehaviour
    {
        UILabel _label;
        Timer _timer;
        UITweener _blinker;
        bool _lastExploding;

        void Start()
        {
            _label = GetComponent<UILabel>();
            _timer = Timer.Instance;
            _blinker = GetComponent<UITweener>();
            _blinker.enabled = false;
            _lastExploding = World.IsExploding;
        }

        void Update()
        {
            float clock = _timer.Clock;
            int seconds = (int)clock;
            int minutes = seconds / 60;
            seconds %= 60;
            _label.text = string.Format("{0}:{1}", minutes.ToString("D1"), seconds.ToString("D2"));

            // Only a change in IsExploding touches the tween. Starting an explosion plays it;
            // ending one samples its first frame and disables it, so the label returns to its
            // start state.
            if(_lastExploding != World.IsExploding)
            {
                _lastExploding = World.IsExploding;
                if(_lastExploding)
                {
                    _blinker.PlayForward();
                }
                else
                {
                    _blinker.Sample(0f, false);
                    _blinker.enabled = false;
                }
            }
        }
    }
}
