/*
 * Calls Zoom on any player each physics step it stays in this trigger.
 */
using UnityEngine;

namespace Assets.Code
{
	public class ZoomZone : MonoBehaviour
	{
		void OnTriggerStay2D(Collider2D other)
		{
			var p = other.GetComponent<Player>();
			if(p == null) return;
			p.Zoom();
		}
	}
}
