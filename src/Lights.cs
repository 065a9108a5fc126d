/*
 * Pulses the beam sprite's alpha up to a strength value and back down, with each half taking one
 * period. The alarm switches both animators to high alert and uses its own period and strength.
 */
using UnityEngine;

namespace Assets.Code
{
	public class Lights : MonoBehaviour
	{
		public float LowSpeed = 1.5f;
		public float AlarmSpeed = 1.0f;
		public float LowStrength = 0.7f;
		public float AlarmStrength = 1.0f;

		public SpriteRenderer Beams;
		public SpriteRenderer Light;

		private float _fadeTime;
		private bool _fadeIn;
		private bool _alarm;
		private Animator _lightAnimator;
		private Animator _beamAnimator;

		private void Awake()
		{
			_lightAnimator = Light.GetComponent<Animator>();
			_beamAnimator = Beams.GetComponent<Animator>();
		}

		private void Reset()
		{
			_fadeTime = 0.0f;
			_fadeIn = false;
			_alarm = false;

			_lightAnimator.SetBool("highalert", false);
			_beamAnimator.SetBool("highalert", false);
		}

		private void Alarm()
		{
			_alarm = true;
			// Rescales the elapsed time so the pulse keeps its phase; e.g. 0.75 into a 1.5 period
			// becomes 0.5 into a 1.0 period.
			_fadeTime = AlarmSpeed*_fadeTime/LowSpeed;
			_lightAnimator.SetBool("highalert", true);
			_beamAnimator.SetBool("highalert", true);
		}

		private void Update()
		{
			_fadeTime += Time.deltaTime;
			var color = Beams.color;
			var speed = _alarm ? AlarmSpeed : LowSpeed;
			var strength = _alarm ? AlarmStrength : LowStrength;
			if (_fadeIn)
			{
				color.a = strength*_fadeTime/speed;
			}
			else
			{
				color.a = strength - strength*_fadeTime/speed;
			}

			Beams.color = color;

			if (_fadeTime > speed)
			{
				_fadeIn = !_fadeIn;
				// Subtracting the period instead of zeroing it carries the extra time into the
				// next half cycle.
				_fadeTime -= speed;
			}
		}
	}
}
