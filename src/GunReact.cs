/*
 * On a gunshot, halts and breaks every schedule in the halt list, then begins every schedule in
 * the start list, in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
	public class GunReact : MonoBehaviour
	{
		public List<Schedule> SchedulesToHalt = new List<Schedule>();
		public List<Schedule> SchedulesToStart = new List<Schedule>();

		public void GunShot()
		{
			foreach (var schedule in SchedulesToHalt)
			{
				schedule.Halt();
				schedule.Break();
			}

			foreach (var schedule in SchedulesToStart)
			{
				schedule.Begin();
			}
		}
	}
}
