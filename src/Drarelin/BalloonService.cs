/*
 * Runs the balloon activity as a service that adds the automatic gain as coins about once per
 * naturalIncrementTime seconds while the game runs.
 */
namespace Drarelin
{
using UnityEngine;

public class BalloonService : BaseActivityService {

  public BalloonLD levelDesign;


  [SaveableProperty]
  public double totalKongCollected = 0;


  public BalloonService (ServiceManager serviceManager) : base (serviceManager) {
    this.name = ServiceNames.Montgolfiere;
    this.activityName = ActivityName.Mongolfiere;
    this.naturalIncrementTime = 1;
  }

  public override void Initialize () {
      base.Initialize ();
      // The cast throws if the manager's parameters are not a BalloonLD, and it needs
      // activityManager, which base.Initialize looks up first.
      levelDesign = (BalloonLD)this.activityManager.activityLDParams;
  }

  public override void ActivityUpdate ()
  {
      BasicAutoIncrementPerSecond ();
  }

  public override void Destroy ()
  {
      base.Destroy ();
  }


}

}
