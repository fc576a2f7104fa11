/*
 * Runs the orchestra activity on BaseActivityService. It sets its service and activity names, sets
 * the name again before base initialization, and adds the per-second auto increment after each
 * base update.
 */
namespace Drarelin {
using UnityEngine;

public class OrchestraService : BaseActivityService {

    public OrchestraService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.Orchestra;
        this.activityName = ActivityName.Orchestra;
    }

    public override void Initialize () {
        this.name = ServiceNames.Orchestra;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
