/*
 * Explicit values: RDV through GameSuccess are 0 to 6, NULL 999, ImpactMeasure 998.
 */
using UnityEngine;

public enum SchedulerEventType {
    NULL            = 999,
    ImpactMeasure   = 998,

    RDV = 0,
    Bonus = 1,
    Conseil = 2,
    Success = 3,
    Story = 4,
    Tuto = 5,
    GameSuccess = 6
}
