/*
 * Runs the course activity on BaseActivityService and adds the per-second auto increment after
 * each base update. It carries two counters marked SaveableProperty, total clicks and caught
 * butterflies. GetGlobalGPCMultiplier returns GlobalGPCMultiplier unchanged.
 */
namespace Drarelin {
using UnityEngine;

public class RunService : BaseActivityService {
    [SaveableProperty]
    public double totalClicks = 0;
    [SaveableProperty]
    public double caughtButterflies = 0;

    /// <summary>
    /// The multiplier shared by all activities (running RDVs).
    /// </summary>
    public double GetGlobalGPCMultiplier () {
        return GlobalGPCMultiplier;
    }

    public RunService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.Course;
        this.activityName = ActivityName.Course;
    }

    public override void Initialize () {
        this.name = ServiceNames.Course;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
