/*
 * Moves a SmoothieFruitBehaviour through QuickFSM states, each of which reads the fruit from
 * args[0] in Initialize. The rising state integrates velocity, spin and gravity until world y
 * passes 100, then switches to the exit state. Falling and exit zero the velocity, reparent the
 * fruit under cameraFrontContainer in a random lane and invoke OnDeath while local y is under
 * -cameraHeightRange. Every Update does nothing while freezGame is set.
 */
using UnityEngine;
using QuickFSM;

namespace Drarelin
{
public class FruitState :MiniState
{
    public SmoothieFruitBehaviour fruit;

    public override void Initialize()
    {
        base.Initialize();
        // Throws InvalidCastException unless the first argument is a SmoothieFruitBehaviour;
        // subclasses use fruit only after this base call.
        fruit = (SmoothieFruitBehaviour)args[0];
    }
}

public class FruitRisingState : FruitState
{
	private float yVelTrack;
	private float yVelSign;
	
	public override void Initialize()
	{
		base.Initialize();
		UpdateTrack();
	}
	
	private void UpdateTrack()
	{
		yVelTrack = fruit.velocity.y;
		yVelSign = Mathf.Sign(yVelTrack);
	}
	
    public override void Update()
    {
        base.Update();

		if ( GameController.instance.freezGame)
		{
			return;
		}

        if (fruit.transform.position.y > 100)
        {
            fruit.state.SwitchState<FruitExitState>(fruit, null, null, null, null);
        }
        else
        {
			// Explicit Euler step: position moves with the velocity from before this frame's
			// gravity. With velocity.y 10, gravity.y 20 and dt 0.02 the fruit rises 0.2 and
			// velocity.y drops to 9.6.
			fruit.transform.position += fruit.velocity * Time.deltaTime;
			fruit.transform.Rotate(fruit.angularVelocityAxis, fruit.angularVelocity * Time.deltaTime, Space.Self);
			
			fruit.velocity -= SmoothieFruitBehaviour.gravity * Time.deltaTime;
		}
    }
}

public class FruitFallingState : FruitState
{
	private float verticalVel;
    private float laneX;
    
	public override void Initialize()
	{
		base.Initialize();
		verticalVel = Mathf.Abs(fruit.velocity.y);
		fruit.velocity = Vector3.zero;
		
		fruit.makeupCollider.center = fruit.centerColliderPos;
		
		fruit.gameObject.transform.SetParent(fruit.cameraFrontContainer.transform, false);
        
        laneX = fruit.behaviour.fruitLanes[(int)Random.Range(0f, fruit.behaviour.fruitLanes.Count)];
        // Lanes are offsets from the left edge and the fruit starts at the top: width 10, laneX 3,
        // height 6 gives local (-2, 3, 0).
        fruit.gameObject.transform.localPosition = Vector3.left*fruit.behaviour.cameraWidthRange/2 + Vector3.right*laneX + Vector3.up*fruit.behaviour.cameraHeightRange/2;
	}
	
	public override void Update()
	{
		base.Update();

		if ( GameController.instance.freezGame)
		{
			return;
		}

		
		Vector3 moveDir = Vector3.down * fruit.behaviour.smoothieLD.gravity*Time.deltaTime;

		fruit.transform.position += moveDir;
		// Converted into local space so the collider center shifts upward in world space, against
		// the motion, by this frame's step plus 0.1 whatever the fruit's rotation.
		Vector3 invRot = Quaternion.Inverse(fruit.transform.rotation) * (moveDir + Vector3.down * 0.1f);
		fruit.makeupCollider.center = fruit.centerColliderPos - invRot;
		
		float camHeight = fruit.behaviour.cameraHeightRange;
		if (fruit.gameObject.transform.localPosition.y < -camHeight)
		{
			if(fruit.OnDeath != null) {
				fruit.OnDeath(fruit);
			}
		}
	}
}

public class FruitExitState : FruitState
{
	private float verticalVel;
    private float laneX;
    
	public override void Initialize()
	{
		base.Initialize();
		verticalVel = Mathf.Abs(fruit.velocity.y);
		fruit.velocity = Vector3.zero;
		
		fruit.makeupCollider.center = fruit.centerColliderPos;
		
		fruit.gameObject.transform.SetParent(fruit.cameraFrontContainer.transform, false);
        
        laneX = fruit.behaviour.fruitLanes[(int)Random.Range(0f, fruit.behaviour.fruitLanes.Count)];
        // Starts at -cameraHeightRange - 1, already below the check in Update, so the first
        // unfrozen frame invokes OnDeath.
        fruit.gameObject.transform.localPosition = Vector3.left*fruit.behaviour.cameraWidthRange/2 + Vector3.right*laneX + Vector3.up*(-fruit.behaviour.cameraHeightRange - 1);
	}
	
	public override void Update()
	{
		base.Update();

		if ( GameController.instance.freezGame)
		{
			return;
		}

		
		float camHeight = fruit.behaviour.cameraHeightRange;
		if (fruit.gameObject.transform.localPosition.y < -camHeight)
		{
			if(fruit.OnDeath != null) {
				fruit.OnDeath(fruit);
			}
		}
	}
}

public class FruitIdleState : FruitState
{
}
}
