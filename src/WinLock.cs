/*
 * Ends the game when this lock opens. After the base activation succeeds, it locks the player,
 * pauses the timer and starts a coroutine. The coroutine fades one UI object in and another out
 * over FadeTime, plays WinSchedule to its end, waits TheEndDelay and then fades in the end label.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Code
{
    public class WinLock : Lock
    {
        public UIRect FadeObject;
        public Schedule WinSchedule;
        public UILabel TheEnd;
        public float FadeTime = 1f, TheEndDelay = 2f;
        public UIRect FadeAwayObject;

        protected override bool _Activate(Player player)
        {
            if(!base._Activate(player)) return false;

            Debug.Log("You won the fucking game!!!");

            Player.Instance.Lock();
            Timer.Instance.Pause();

            StartCoroutine(WinCoroutine());

            return true;
        }

        IEnumerator WinCoroutine()
        {
            float time = 0;

            while(time < FadeTime)
            {
                time += Time.deltaTime;
                // Lerp clamps its factor, so an overshooting last frame still lands on exactly 1
                // and 0.
                FadeObject.alpha = Mathf.Lerp(0, 1, time / FadeTime);
                FadeAwayObject.alpha = Mathf.Lerp(1, 0, time / FadeTime);
                yield return null;
            }

            WinSchedule.Begin();
            while(WinSchedule.IsRunning) yield return null;

            yield return new WaitForSeconds(TheEndDelay);

            TweenAlpha.Begin(TheEnd.gameObject, 2, 1);
        }
    }
}
