/*
 * Holds shared tuning values and runs the explosion that resets the world. ResetWorld plays the
 * root's audio and starts Explosion, which shakes the main camera and fades in Fader over
 * ShakeTime. It then broadcasts "Reset" to components under the world object. Root is found by tag
 * each time it is used.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Code
{
    public class World : MonoBehaviour
    {
        public float CharactersPerSecond = 20;
        public float DialogueTTL = 2f;
        public float SecondsPerDot = 0.5f;
        public float DialogueResponseDelay = 0.5f;

        public UISprite Fader;

        bool _exploding;
        public float ShakeTime = 1, ShakeStrength = 0.1f;
        float _timer;

        public static World Root
        {
            get
            {
                return GameObject.FindGameObjectWithTag("world").GetComponent<World>();
            }
        }

        public static void ResetWorld()
        {
            Root.audio.Play();
            Root._timer = 0;
            Root.StartCoroutine(Root.Explosion());
        }

        public static bool IsExploding
        {
            get
            {
                return Root._exploding;
            }
        }

        public static Vector3 OverWorldUI(GameObject target)
        {
            return OverWorldUI(target, new Vector3());
        }

        /// <summary>
        /// Projects the world point through the main camera to the screen, then back through the UI
        /// camera, giving a UI-space position over the target.
        /// </summary>
        public static Vector3 OverWorldUI(GameObject target, Vector3 offset)
        {
            var pos = Camera.main.WorldToScreenPoint(target.transform.position + offset);
            return UICamera.mainCamera.ScreenToWorldPoint(pos);
        }

        IEnumerator Explosion()
        {
            _exploding = true;
            var z = Camera.main.transform.localPosition.z;
            while(_timer < ShakeTime)
            {
                _timer += Time.deltaTime;

                Vector2 pos = Random.insideUnitCircle * ShakeStrength;
                Camera.main.transform.localPosition = new Vector3(pos.x, pos.y, z);

                // The 1.1 factor makes the fader reach full opacity at about 91% of ShakeTime.
                Fader.alpha = 1.1f * _timer / ShakeTime;
                
                yield return null;
            }

            Camera.main.transform.localPosition = new Vector3(0, 0, z);
            Fader.alpha = 0;

            Root.BroadcastMessage("Reset");
            _exploding = false;
        }
    }
}
