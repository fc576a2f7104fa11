/*
 * Base component for activity screens that shows a reward text chosen from GameController's
 * bonusTexts by progress. Awake caches the RectTransform, the GameController instance and the
 * text's CanvasGroup and RectTransform, then hides the text. ShowSuccessText picks an entry and
 * runs SuccessTextTween, a coroutine that fades and bounces the text in, plays its sound, holds it
 * on screen and fades it out. Only one tween runs at a time, because a new text cuts the running
 * one short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Drarelin;


public class ActivityUI : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rect;

    // -------------- 
    // Common UI parts
    // -------------- 
    public CanvasGroup bonusTextGroup; 
    public Text bonusText;
    private RectTransform bonusTextRect; 
    

   
    
    protected GameController game;


    /// <summary>
    /// Running tween, kept so ShowSuccessText can stop it; it stays set after the tween ends.
    /// </summary>
    private IEnumerator           SuccessTextTweenRef; 
    /// <summary>
    /// Last text shown; the same text is ignored until a different one has been shown.
    /// </summary>
    private string              lastSuccesText = string.Empty; 

    public virtual void Awake()
    {
         rect = GetComponent<RectTransform>();
         game = GameController.instance;

        // Animated succes text
        if( this.bonusText != null )
        {
            // Replaces any CanvasGroup assigned in the inspector with the one on bonusText, so
            // that component must exist there.
            this.bonusTextGroup = this.bonusText.GetComponent<CanvasGroup>();
            this.bonusTextRect  = this.bonusText.GetComponent<RectTransform>();
            this.bonusTextGroup.alpha = 0.0f; 
        }
    }
    
   
    
    public void ShowSuccessText( float progress = 0.0f )
    {
        if( this.bonusText == null )
        {
            Debug.LogError("[ActivityUI] trying to show success text but bonusText reference missing on " + this.gameObject ); 
            return;
        }

        // Progress scales the last index: with five texts, 0.6 gives 2.4 and floors to entry 2,
        // and 1.0 gives entry 4.
        double       p = (double)progress * ( game.bonusTexts.Length - 1 ); 
        int          i = Mathf.FloorToInt( (float)p ); 
        BonusText nextT = game.bonusTexts[ i ]; 

        // don't show the same text twice! :O 
        if( nextT.text != this.lastSuccesText )
        {
            // If we're animating then shorcut it
            if( this.SuccessTextTweenRef != null )
            {
                StopCoroutine( this.SuccessTextTweenRef ); 
                this.SuccessTextTweenRef = null; 

                // Resets alpha and scale so the next tween starts hidden and at normal scale.
                this.bonusTextGroup.alpha = 0.0f; 
                this.bonusTextRect.localScale = Vector3.one; 
            }

            this.lastSuccesText = nextT.text; 
            StartCoroutine( this.SuccessTextTweenRef = SuccessTextTween( nextT ) ); 
        }
    }
    
    private IEnumerator SuccessTextTween( BonusText t )
    {
        this.bonusText.text  = t.text.Translate( TranslationFailDefault.WARNING ); 
        this.bonusText.color = t.textColor; 
        
        float startTime  = Time.time;
        float startAlpha = this.bonusTextGroup.alpha; 
        
        Vector3 scale = Vector3.one * 0.05f;  
        Vector3 fullScale = Vector3.one; 

        // Fade in 
        float During = 0.5f; 
        while ( Time.time - startTime <= During ) 
        {
            float t0 = (Time.time - startTime) / During ;
            
            this.bonusTextGroup.alpha     = Mathf.Lerp( startAlpha, 1.0f, t0 ); 
            
            // Scale eases from 0.05 to full size along a bounce curve while alpha rises linearly
            // over 0.5 s.
            this.bonusTextRect.localScale = Vector3.Lerp( scale, fullScale, (float)Easing.BounceEaseIn( t0, 0.0, 1.0, 1.0) ); 

            yield return null; 
        }

        // Snaps to the final values, since the loop's last frame may stop short of t0 = 1.
        this.bonusTextGroup.alpha     = 1.0f; 
        this.bonusTextRect.localScale = fullScale; 

        if( t.soundName != SFXSoundName.NONE )
        {
            game.audioManager.PlaySound( t.soundName, SoundPlayType.UNDEFINED ); 
        }
        


        // Wait on screen 
        yield return new WaitForSeconds( 0.5f ); 

        // Fade out 
        startTime  = Time.time;
        startAlpha = this.bonusTextGroup.alpha; 

        During = 0.5f; 
        while ( Time.time - startTime <= During ) 
        {
            float t0 = (Time.time - startTime) / During ;
            
            this.bonusTextGroup.alpha     = Mathf.Lerp( startAlpha, 0.0f, t0 ); 
            
            yield return null; 
        }

        // Cleanup + reset 
        this.bonusTextGroup.alpha     = 0.0f; 

        yield break;
    }
}
