/*
 * Runs the boxing activity as a service that adds the automatic gain as coins each time
 * naturalIncrementTime seconds pass while the game runs.
 */
namespace Drarelin {
using UnityEngine;

public class BoxeService : BaseActivityService {
    public BoxeService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.Boxe;
        this.activityName = ActivityName.Boxe;
    }

    public override void Initialize () {
        this.name = ServiceNames.Boxe;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }


}

}
