/*
 * Runs the fishing activity on the shared BaseActivityService logic. It names itself, repeats the
 * name before base initialization, and adds the per-second auto increment after every base update.
 */
namespace Drarelin {
using UnityEngine;

public class PecheService : BaseActivityService {

    public PecheService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.Peche;
        this.activityName = ActivityName.Peche;
    }

    public override void Initialize () {
        this.name = ServiceNames.Peche;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
