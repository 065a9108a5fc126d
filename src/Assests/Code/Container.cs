/*
 * Drives an Animator's "Open" bool from physics contact: any collision or trigger that begins sets
 * it true, and any one that ends sets it false, with no count of overlapping contacts.
 */
using UnityEngine;

namespace Assests.Code
{
	public class Container : MonoBehaviour
	{
		private Animator _animator;

		private void Start()
		{
			_animator = GetComponent<Animator>();
		}

		private void OnCollisionEnter2D(Collision2D coll)
		{
			_animator.SetBool("Open", true);
		}

		private void OnCollisionExit2D(Collision2D coll)
		{
			_animator.SetBool("Open", false);
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			_animator.SetBool("Open", true);
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			_animator.SetBool("Open", false);
		}
	}
}
