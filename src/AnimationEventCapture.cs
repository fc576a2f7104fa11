/*
 * Passes each string that an animation event sends to AEvent on to the OnAnimationEvent
 * subscribers, and drops all subscribers when the object is destroyed.
 */
using UnityEngine;

public class AnimationEventCapture : MonoBehaviour
{

    public delegate void AnimationEventDelegate(string eventName);

    public AnimationEventDelegate OnAnimationEvent;


    void AEvent(string eventName)
    {
        if (OnAnimationEvent != null)
            OnAnimationEvent(eventName);
    }


    void OnDestroy()
    {
        OnAnimationEvent = null;
    }
}
