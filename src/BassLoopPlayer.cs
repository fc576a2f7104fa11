/*
 * Restarts a bass clip in step with the sequencer: the owner sets currentLoop and calls OnStep
 * once per step, and every 192 steps this raises OnLoopDone, stops the sound it started and plays
 * currentLoop again through the game's audio manager. A changed clip therefore only starts
 * sounding at the next 192-step boundary.
 */
using UnityEngine;

public class BassLoopPlayer : MonoBehaviour
{

	OrchestraBehaviour orchestra;
	OrchestraLD ld;
	Drarelin.GameController game;

	AudioClip _currentLoop;
	SoundInstance playingBassSound;
	bool loopIsDirty;

    public delegate void BassLoopPlayerEvent();
    public BassLoopPlayerEvent OnLoopDone;
    
    /// <summary>
    /// Starting at int.MaxValue makes the first OnStep call pass the check and start the loop at
    /// once; after the reset the boundary comes again on the 193rd call.
    /// </summary>
    int stepsTaken = int.MaxValue;
    int bassLoopIndex;

    public AudioClip currentLoop
	{
		get
		{
			return _currentLoop;
		}

		set
		{
			if (_currentLoop == value)
			{
				return;
			}

			_currentLoop = value;
			loopIsDirty = true;
		}
	}

	private void Awake() {
		game = Drarelin.GameController.instance;
	}

	public void Init(OrchestraBehaviour o)
	{
		orchestra = o;
		ld = orchestra.ld;
		
	}

    public void OnStep()
    {
        if (stepsTaken >= 192)
        {
			if (OnLoopDone != null) {
				OnLoopDone ();
			}
			// Forced dirty so the clip restarts at every boundary even when currentLoop is
			// unchanged.
			loopIsDirty = true;

			CheckLoopIntegrity ();
	        
            stepsTaken = 0;
        }

        stepsTaken++;
    }

	void CheckLoopIntegrity() {
		if (loopIsDirty)
		{
			if (playingBassSound != null) {
				game.audioManager.StopSound (playingBassSound);
			}
			playingBassSound = game.audioManager.PlaySound (currentLoop, SoundName.BASS, SoundType.SFX, SoundPlayType.PARALLEL);
			loopIsDirty = false;
		}
	}

	void OnDestroy() {
		if (playingBassSound != null) {
			game.audioManager.StopSound (playingBassSound);
		}
	}
}
