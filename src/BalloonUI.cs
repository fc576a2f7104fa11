/*
 * Shows a row of letter widgets, each tied to a KongLetters value and faded through its own
 * CanvasGroup inside a shared group. ShowLetter fades in the shared group and then the chosen
 * letter. Complete does the same, then pulses the shared group's alpha until passedAllFullPatterns
 * is set true, after which ClearLetters hides every letter. Starting either one stops a pending
 * hide of the group, and ShowLetter also cuts a running completion pulse short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Drarelin;

/// <summary>
/// One letter slot: the letter it stands for, plus the transform and CanvasGroup that display it.
/// </summary>
[System.Serializable]
public class BalloonUILetters
{
    public KongLetters  letter;
    public RectTransform rect; 
    public CanvasGroup  group; 
}

public class BalloonUI : ActivityUI
{
    public BalloonUILetters[] letters; 

    public CanvasGroup allLettersGroup; 
    private Color transparent = new Color( 1.0f, 1.0f, 1.0f, 0.0f ); 
    
    
    private IEnumerator             CompleteRef; 
    public  bool            passedAllFullPatterns = false; 

    private IEnumerator         HideLetterGroupRef; 

    public override void Awake()
    {
        base.Awake();
        game = GameController.instance;
    }
    
    /// <summary>
    /// Linear search that returns the first slot with that letter, or null when none matches.
    /// </summary>
    public BalloonUILetters GetLetter( KongLetters letter )
    {
        foreach( BalloonUILetters letter_ui in this.letters )
        {
            if( letter_ui.letter == letter )
            {
                return letter_ui; 
            }
        }

        return null; 
    }

    public void ShowLetter( KongLetters letter )
    {
        if( this.CompleteRef != null )
        {
            StopCoroutine( this.CompleteRef ); 
            // Clears every letter, since the pulse may have been stopped partway.
            this.ClearLetters(); 
            this.CompleteRef = null; 
        }

        BalloonUILetters l = GetLetter( letter ); 

        if( this.HideLetterGroupRef != null ) 
        {
            StopCoroutine( this.HideLetterGroupRef );
            this.HideLetterGroupRef = null; 
        }

        StartCoroutine( 
                        ShowAllLettersThenHighlightOne( l ) 
                      );  
    }

    public void Complete( KongLetters letter )
    {
        BalloonUILetters l = GetLetter( letter );

        // Reset before the loop starts; setting it true from outside ends the pulse.
        this.passedAllFullPatterns = false; 
        if( this.HideLetterGroupRef != null ) 
        {
            StopCoroutine( this.HideLetterGroupRef );
            this.HideLetterGroupRef = null; 
        }

        StartCoroutine( CompleteRef = Complete( l ) ); 
    }

    private IEnumerator HideLetterGroup()
    {
        // Keeps the letters up for two seconds, then fades them out over 0.5 s.
        yield return new WaitForSeconds( 2.0f ); 

        float startTime   = Time.time;
        float startAlpha  = this.allLettersGroup.alpha; 
        
        float During = 0.5f; 
        
        while ( Time.time - startTime <= During ) 
        {
            float t0 = (Time.time - startTime) / During ;
            this.allLettersGroup.alpha = Mathf.Lerp( startAlpha, 0.0f, t0 ); 
            
            yield return null; 
        }

        this.allLettersGroup.alpha    = 0.0f; 
    }

    private IEnumerator ShowAllLettersThenHighlightOne( BalloonUILetters l, float targetAlpha = 1.0f )
    {
        float startTime   = Time.time;
        float startAlpha  = this.allLettersGroup.alpha; 
        
        // Fade in 
        float During = 0.2f; 
        while ( Time.time - startTime <= During ) 
        {
            float t0 = (Time.time - startTime) / During ;
            this.allLettersGroup.alpha = Mathf.Lerp( startAlpha, targetAlpha, t0 ); 
            
            yield return null; 
        }

        // Sets full alpha whatever targetAlpha was.
        this.allLettersGroup.alpha = 1.0f; 

        startTime   = Time.time;
        startAlpha  = l.group.alpha; 

        During = 0.2f; 
        while ( Time.time - startTime <= During ) 
        {
            float t0 = (Time.time - startTime) / During ;
            l.group.alpha = Mathf.Lerp( startAlpha, 1.0f, t0 ); 
            
            yield return null; 
        }

        l.group.alpha = 1.0f; 
    }

    private IEnumerator Complete( BalloonUILetters l )
    {
        yield return StartCoroutine( ShowAllLettersThenHighlightOne( l ) );
        
        float startAlpha  = this.allLettersGroup.alpha; 

        float startTime        = Time.time;
        float LetterWobbleFreq = 8.0f; 
        // This phase makes the cosine begin at the current alpha; after the fade-in that alpha is
        // 1, so the phase is 0 and the pulse starts without a jump.
        float startPhase       = Mathf.Acos( startAlpha ); 

        while( ! passedAllFullPatterns )
        {
            float t = Time.time - startTime; 
            // Alpha swings between 0 and 1 at 8 rad/s, a period of about 0.79 s.
            this.allLettersGroup.alpha = Mathf.Cos( t * LetterWobbleFreq + startPhase ) * 0.5f + 0.5f;
            yield return null; 
        }

        this.allLettersGroup.alpha = 1.0f; 

        this.ClearLetters(); 
    }
    
    public void ClearLetters()
    {
        // Stops every coroutine on this component, including the Complete pulse that calls it and
        // any ActivityUI success text tween.
        StopAllCoroutines(); 

        foreach( BalloonUILetters l in this.letters )
        {
            l.group.alpha = 0.0f; 
        }
    }
}
