/*
 * Links the yoga activity to the service manager: its name is set at construction and again before
 * base initialisation, and each activity update then calls BasicAutoIncrementPerSecond.
 */
namespace Drarelin {
using UnityEngine;

public class YogaService : BaseActivityService {

    public YogaService (ServiceManager serviceManager) : base (serviceManager) {
        this.name = ServiceNames.YogaService;
        this.activityName = ActivityName.Yoga;
    }

    public override void Initialize () {
        this.name = ServiceNames.YogaService;
        base.Initialize ();
    }

    public override void ActivityUpdate () {
        base.ActivityUpdate ();
        this.BasicAutoIncrementPerSecond ();
    }
}

}
