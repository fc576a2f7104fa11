/*
 * MODE_A through MODE_ACT take 0 to 9; NULL is set apart at 999.
 */
using UnityEngine;

public enum SchedulerEventTriggerType {
	MODE_A,
	MODE_B,
	MODE_C,
	MODE_D,
	MODE_E,
	MODE_F,
	MODE_G,
    MODE_START,
    MODE_END,
    MODE_ACT,
    NULL = 999
}
