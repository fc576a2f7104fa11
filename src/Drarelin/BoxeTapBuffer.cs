/*
 * Data holders for buffered taps: a time value, plus a tap's finger, mouse flag, gesture and
 * frappe.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Drarelin
{
	public class TapBufferUnit
	{
		public float t;
	}

	public class BoxeTap
	{
		public int fingerId = -1;
		public bool fakeMouseTap;
		public Gesture gesture;
		public FrappeType frappe;
	}
}
