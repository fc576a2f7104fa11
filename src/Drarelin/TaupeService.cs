/*
 * Runs the TappeTaupe activity on BaseActivityService. It sets its names, repeats the service name
 * before base initialization, and adds the per-second auto increment after each base update.
 */
namespace Drarelin {
using UnityEngine;

public class TaupeService : BaseActivityService {

    public TaupeService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.TappeTaupe;
        this.activityName = ActivityName.Taupe;
    }

    public override void Initialize () {
        this.name = ServiceNames.TappeTaupe;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
