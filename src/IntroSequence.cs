/*
 * Fades the intro controls and grows a shader bubble's radius to hide the intro, or plays the same
 * tween in reverse to show it again. Start records the starting alpha and radius, which Appear
 * restores; a finished vanish hides the bubble and starts the music.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Code
{
	public class IntroSequence : MonoBehaviour
	{
		public float VanishTime = 0.5f;
		public float MaxRadius = 0.8f;

		public SpriteRenderer Bubble;
		public UIWidget Controls;

		private float _bubbleRadius;
		private float _controlsAlpha;
		private bool _vanished;

		public bool Visible
		{
			get { return !_vanished; }
		}

		private float Radius
		{
			get { return Bubble.material.GetFloat("_Radius"); }
			set { Bubble.material.SetFloat("_Radius", value); }
		}

		private float Alpha
		{
			get { return Controls.alpha; }
			set { Controls.alpha = value; }
		}

		private void Start()
		{
			Bubble.gameObject.SetActive(true);
			_bubbleRadius = Radius;
			_controlsAlpha = Alpha;
			_vanished = false;
		}

		private void Reset()
		{
			
		}

		public void Vanish()
		{
			if (_vanished)
			{
				return;
			}
			_vanished = true;
			// Stopping any running tween first keeps two tweens from writing alpha and radius at
			// once.
			StopAllCoroutines();
			StartCoroutine(TweenCoroutine(true));
		}

		public void Appear()
		{
			if (!_vanished)
				return;
			_vanished = false;
			StopAllCoroutines();
			StartCoroutine(TweenCoroutine(false));
		}

		private IEnumerator TweenCoroutine(bool vanish)
		{
			Bubble.gameObject.SetActive(true);
			var delta = 0.0f;
			// t runs from 0 to 1 over VanishTime and is flipped for Appear; e.g. with VanishTime
			// 0.5 and 0.2 elapsed, t is 0.4 when vanishing and 0.6 when appearing.
			while (delta < VanishTime)
			{
				var t = delta/VanishTime;

				if (!vanish)
				{
					t = 1.0f - t;
				}

				Alpha = Mathf.Lerp(_controlsAlpha, 0.0f, t);
				Radius = Mathf.SmoothStep(_bubbleRadius, MaxRadius, t);
				yield return null;
				delta += Time.deltaTime;
			}

			// The loop ends before t reaches 1, so the end values are set here directly.
			if (vanish)
			{
				Bubble.gameObject.SetActive(false);
				Alpha = 0.0f;
				SoundManager.Instance.StartMusic();
			}
			else
			{
				Alpha = _controlsAlpha;
				Radius = _bubbleRadius;
			}
		}
	}
}
