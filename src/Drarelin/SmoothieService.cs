/*
 * Runs the smoothie activity on BaseActivityService. It sets its service and activity names, sets
 * the name again before base initialization, and follows each base update with the per-second auto
 * increment.
 */
namespace Drarelin {
using UnityEngine;

public class SmoothieService : BaseActivityService {

    public SmoothieService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.Smoothie;
        this.activityName = ActivityName.Smoothie;
    }

    public override void Initialize () {
        this.name = ServiceNames.Smoothie;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
