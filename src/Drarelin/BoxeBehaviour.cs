/*
 * Runs a rhythm punching activity: notes spawn in a zone and, as they pass an event zone, the
 * player hits them with taps on the left or right half of the screen, with both halves at once, or
 * by holding for long notes. Touch taps and fake taps stay in taps until released, and CheckTaps
 * reduces the held set to a left, right or double hit for Tap. Tap tests the first two notes of
 * notesList against the event zone and scores through verifiedNote or the service's
 * ManualIncrement. PlayUpdate spawns notes through createNote, retires notes that have passed the
 * zone, pays for held long notes, keeps a one-second gain window for the rate text, and drives
 * berserk mode from the gauge and timer bars. Five hits in a combo raise the multiplier and a miss
 * lowers it; Init must run first, since it caches the service, level data, scene objects and zone
 * bounds the other members use.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Drarelin
{
    public class BoxeBehaviour : ActivityBehaviour
    {
        /// <summary>
        /// Level parameters read in Init: spawn shares, speeds, tolerance, multiplier bounds, hold
        /// and berserk settings used throughout.
        /// </summary>
        private BoxeLD boxeLD;

        private PunchingBallObject punchingBallObject;
        /// <summary>
        /// Plays the punch triggers. While a long note is charged, it is swapped out for the cat's
        /// own Animator, and it is swapped back on release.
        /// </summary>
        private Animator catAnimator;
        private GameObject cat;
        private List<SoundName> frappeSoundNames = new List<SoundName> { SoundName.FRAPPE_1, SoundName.FRAPPE_2, SoundName.FRAPPE_3 };
        protected BoxeUI boxeUI;

		private float avgBPM = 0;

		private float delta = 0;
        private float deltaPercent = 100;

        private float lastLongTap;

        /// <summary>
        /// Live notes in spawn order. Only the front entries are tested for hits and expiry, so
        /// index 0 is treated as the oldest note.
        /// </summary>
        protected List<GameObject> notesList = new List<GameObject>();
        /// <summary>
        /// Notes that left play unhit but stay visible until they fall below bottomZone, where
        /// PlayUpdate destroys them.
        /// </summary>
        protected List<GameObject> noteListToDestroy = new List<GameObject>();

		/// <summary>
		/// Counts successful hits. Every fifth hit raises the multiplier, and a miss resets the
		/// count to zero.
		/// </summary>
		protected int comboEvolution = 0;

        protected Rect worldScreensize;

        /// <summary>
        /// Set once the gauge fills, which lets createNote spawn a berserk note. It is cleared when
        /// the berserk timer runs out.
        /// </summary>
        protected bool berserkMod = false;
        /// <summary>
        /// Set by any touch down and cleared once per second of play, so difficulty time only
        /// advances in seconds when the player touched.
        /// </summary>
        protected bool hasDownTouch = false;

        /// <summary>
        /// Time of the last spawn, compared with 1 / notePerSec in PlayUpdate.
        /// </summary>
        private float noteInitTime = 0f;

        /// <summary>
        /// Runs parallel with gainsTimeList: each manual gain with its fixed time, kept for one
        /// second so that coinsGetLastSec holds their running sum.
        /// </summary>
        protected List<double> gainsList = new List<double>();
        protected List<float> gainsTimeList = new List<float>();
        protected double coinsGetLastSec;

        /// <summary>
        /// Event zone bounds cached once in Init. Hit tests compare note edges against them.
        /// </summary>
        float botomEventZonePos;
        float topEventZonePos;

		//Look back
		protected GameObject lastNoteClicked;
		/// <summary>
		/// Frame of the last verifiedNote call. Tap skips the miss penalty for a tap evaluated in
		/// that same frame.
		/// </summary>
		protected int lastFrameClicked;
		BoxeService boxeService;
		/// <summary>
		/// Taps currently held down, both real and fake. CheckTaps reads them to detect a two-sided
		/// hit.
		/// </summary>
		List<BoxeTap> taps = new List<BoxeTap>();
		/// <summary>
		/// Scratch list so that matching taps can be removed from taps after the foreach over it
		/// has ended.
		/// </summary>
		List<BoxeTap> tapsGC = new List<BoxeTap> ();

		/// <summary>
		/// Fixed time of the last hold tick in checkLongNoteMaintain. It starts at -1, before any
		/// fixed time.
		/// </summary>
		float lastTapTime = -1;

		/// <summary>
		/// Caches the service, UI and level data, sets the multiplier to 1 and both bars to 0,
		/// sizes the gauge by berserkClicks and the timer by berserkTimer, and caches the event
		/// zone bounds. The cat's own Animator starts disabled, so the punching ball animator plays
		/// the triggers until a long note is charged.
		/// </summary>
		public override void Init ( ActivityManager mngr )
		{
			base.Init ( mngr );

			boxeService = (BoxeService)mngr.activityService;

			LoadActivityUI ( "BoxeUI" );
			boxeUI = activityUI as BoxeUI;

			boxeLD = activityManager.activityLDParams as BoxeLD;

			// Starting cap. PlayUpdate raises it toward maxMultiplierHard as play time grows.
			boxeService.maxActivityMultiplier = boxeLD.maxMultiplier;

            punchingBallObject = activityManager.activityObject as PunchingBallObject;
			cat = punchingBallObject.cat;
			catAnimator = punchingBallObject.punchingBallAnimator;
			cat.SetActive ( true );
			catAnimator.speed = 2;

			worldScreensize = boxeUI.noteSpawnZone.GetComponent<RectTransform> ().rect;

            commonActivityUI.barUI.currentGameMultContainer.gameObject.SetActive(true);

            boxeService.ActivityMultiplier = 1;
			commonActivityUI.barUI.currentGameMult.text = "" + boxeService.ActivityMultiplier;

			commonActivityUI.barUI.jauge.value = 0;
			commonActivityUI.barUI.gameTimer.value = 0;

			commonActivityUI.barUI.jauge.maxValue = boxeLD.berserkClicks;
			commonActivityUI.barUI.gameTimer.maxValue = boxeLD.berserkTimer;

            commonActivityUI.transform.parent.GetComponent<Canvas>().sortingOrder = 4;

			// Bottom and top y of the event zone, ignoring anchors and pivot. A note hits when its
			// span overlaps this range.
			botomEventZonePos = boxeUI.eventZone.GetComponent<RectTransform> ().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y;
			topEventZonePos = boxeUI.eventZone.GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + boxeUI.eventZone.GetComponent<RectTransform> ().rect.height;

			((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().enabled = false;
		}

		public override void Start()
        {
            commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto[3];
        }

		public override void ActivityExit ()
		{
			// Hides the cat that Init showed, before the base exit runs.
			cat.SetActive ( false );
			base.ActivityExit ();
		}

		/// <summary>
		/// Records the touch as a held tap on the left or right half and evaluates it at once.
		/// hasDownTouch is set before the popup check, so a touch under a popup still counts toward
		/// difficulty time but scores nothing.
		/// </summary>
		protected override void OnTouchDown ( Gesture gesture )
		{
			base.OnTouchDown ( gesture );

			hasDownTouch = true;

            if(game.uiManager.popupManager.hasActivePopup)
            {
                return;
            }

			BoxeTap tap = new BoxeTap ();
			tap.gesture = gesture;
			// A touch exactly on the midline counts as left.
			if ( gesture.position.x <= Screen.width / 2 )
			{
				tap.fingerId = gesture.fingerIndex;
				tap.frappe = FrappeType.LEFT;
			}
			else if ( gesture.position.x > Screen.width / 2 )
			{
				tap.fingerId = gesture.fingerIndex;
				tap.frappe = FrappeType.RIGHT;
			}

			// Both branches assign fingerId, so this test only drops a touch whose fingerIndex is
			// negative.
			if ( tap.fingerId > -1 )
			{
				taps.Add ( tap );
				CheckTaps ( tap );
			}
		}

		protected override void OnTouchUp ( Gesture gesture )
		{
			// Releasing on the side of a long front note ends its charge through removingLongTap.
			// Then the released finger's taps are dropped from taps. Fake taps have no finger and
			// are left for FakeTap to remove.
			base.OnTouchUp ( gesture );

			// A zero-pressure release counts as left, whatever its position.
			bool releasesLeftLong = ( gesture.pressure == 0 || gesture.position.x <= Screen.width / 2 ) && notesList[0].name.Contains ( "long" ) && notesList[0].name.Contains ( "Left" );
			if ( releasesLeftLong || ( gesture.position.x > Screen.width / 2 && notesList[0].name.Contains ( "long" ) && notesList[0].name.Contains ( "Right" ) ) )
			{
				if ( releasesLeftLong )
				{
					Instantiate ( punchingBallObject.chargedFrapFx, boxeUI.leftCursor.transform );
				}
				else
				{
					Instantiate ( punchingBallObject.chargedFrapFx, boxeUI.rightCursor.transform );
				}
				removingLongTap ();
			}

			tapsGC.Clear ();
			foreach ( BoxeTap tap in taps )
			{
                if (tap.fakeMouseTap)
                {
                    continue;
                }
				if ( gesture.fingerIndex == tap.fingerId )
				{
					tapsGC.Add ( tap );
				}
			}

			foreach ( BoxeTap tapGC in tapsGC )
			{
				taps.Remove ( tapGC );
			}

		}

		// Check all current tap
		// Sends tapType as left, right, or double for lookback
		void CheckTaps ( BoxeTap lastTap )
		{
			// If the opposite side is also held, the hit is a double (2); otherwise left gives 0
			// and right gives 1. A left tap while the right mouse button is held scores nothing,
			// and a second tap on the same side is a plain single.
			bool left = lastTap.frappe == FrappeType.LEFT;
			bool leftTap = false;
			bool rightTap = false;

			foreach ( BoxeTap tap in taps )
			{
				if ( tap == lastTap )
				{
					continue;
				}

				if ( tap.frappe == FrappeType.LEFT )
				{
					leftTap = true;
				}
				if ( tap.frappe == FrappeType.RIGHT )
				{
					rightTap = true;
				}
			}

			if ( ( left && rightTap ) || !left && leftTap )
			{
				Tap ( 2 );
			}
			// ignore left tap if right mouse
			else if ( left && !Input.GetMouseButton ( 1 ) )
			{
				Tap ( 0 );
			}
			else if ( !left )
			{
				Tap ( 1 );
			}
		}


		/// <summary>
		/// Ends a long note charge: it restores the punching ball animator, plays the right punch,
		/// and scores the front long note through verifiedNote. Callers check first that the front
		/// note is a long note on the released side.
		/// </summary>
		private void removingLongTap ()
		{
			float noteFlyPositionBottom = notesList[0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y;
			float noteFlyPositionTop = notesList[0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[0].GetComponent<RectTransform> ().rect.height;

			float eventZonePosBottom = boxeUI.eventZone.GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y;
			float eventZonePosTop = boxeUI.eventZone.GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + boxeUI.eventZone.GetComponent<RectTransform> ().rect.height;

			catAnimator.enabled = true;
			((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().enabled = false;

			catAnimator.SetTrigger ( "right" );

			// Only the bottom edge is tested, with no tolerance, so a note whose bottom has
			// already gone below the zone still scores.
			if ( notesList[0].name.Contains ( "long" ) && noteFlyPositionBottom <= eventZonePosTop )
			{
				verifiedNote ();
			}
		}

		/// <summary>
		/// Turns a tap type into a hit: 0 is left, 1 is right, 2 is both. Note edges are widened by
		/// boxeLD.tolerance on each side, so with a tolerance of 10, a note whose top is 10 under
		/// the zone bottom still hits. With no live note, it returns without penalty.
		/// </summary>
		void Tap ( int tapType )
		{
			if ( notesList == null || notesList.Count == 0 )
			{
				return;
			}

			Debug.Log ( tapType );

			float noteFlyPositionBottom = notesList[ 0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y - boxeLD.tolerance;
			float noteFlyPositionTop = notesList[ 0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ 0].GetComponent<RectTransform> ().rect.height + boxeLD.tolerance;

			float noteFlyPositionBottom2 = 0;
			float noteFlyPositionTop2 = 0;

			if ( notesList.Count > 1 )
			{
				noteFlyPositionBottom2 = notesList[ 1].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y - boxeLD.tolerance;
				noteFlyPositionTop2 = notesList[ 1].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ 1].GetComponent<RectTransform> ().rect.height + boxeLD.tolerance;
			}

			FrappeType frappeType = FrappeType.NONE;

			bool hasTapped = false;
			if ( notesList.Count > 0 )
			{
				// A single side tries the front note, then the second note only if the front one
				// missed. The || stops at the first hit, so one tap never scores two notes.
				if ( tapType == 0 )
				{
					hasTapped = Tap ( tapType, 0 );
					if ( notesList.Count > 1 )
					{
						hasTapped = hasTapped || Tap ( tapType, 1 );
					}
				}
				//Else if right
				else if ( tapType == 1 )
				{
					hasTapped = Tap ( tapType, 0 );
					if ( notesList.Count > 1 )
					{
						hasTapped = hasTapped || Tap ( tapType, 1 );
					}
				}
				//else if both
				else if ( tapType == 2 )
				{
					// Either kind of front note scores two increments per double hit. A double
					// note gets one from verifiedNote, which removes it; a berserk note gets one
					// in the else branch and stays in play. The second increment follows the
					// branch.
					if ( notesList[ 0 ].name.Contains ( "double" ) || notesList[ 0 ].name.Contains ( "berserk" ) )
					{
						if ( noteFlyPositionTop >= botomEventZonePos && noteFlyPositionBottom <= topEventZonePos )
						{
							Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).lowFrapFx, boxeUI.rightCursor.transform );
							Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).lowFrapFx, boxeUI.leftCursor.transform );
							hasTapped = true;
							frappeType = FrappeType.BOTH;
							catAnimator.SetTrigger ( "right" );

							if ( !notesList[0].name.Contains ( "berserk" ) )
							{
								notesList[0].GetComponent<BoxeNoteManager>().hasBeenClicked = true;
								verifiedNote ();
							}
							else 
							{
								boxeService.ManualIncrement ();
								gainsList.Add ( boxeService.manualGain * boxeLD.clickHoldTimer );
								gainsTimeList.Add ( Time.fixedTime );
								coinsGetLastSec += boxeService.manualGain * boxeLD.clickHoldTimer;
							}


							boxeService.ManualIncrement ();
							gainsList.Add ( boxeService.manualGain * boxeLD.clickHoldTimer );
							gainsTimeList.Add ( Time.fixedTime );
							coinsGetLastSec += boxeService.manualGain * boxeLD.clickHoldTimer;

						}
					}
                    //If no double
                    else if ( notesList.Count > 1 )
					{
						// Each side must hit one of the first two notes. The right side is tried
						// only if the left side hit, which may have removed one of them.
						hasTapped = ( Tap ( 0, 0 ) || Tap ( 0, 1 ) ) && ( Tap ( 1, 0 ) || notesList.Count > 1 && Tap ( 1, 1 ) );
					}
				}
			}

			// frappeType here is only NONE or BOTH. Single-side sounds are played by Tap (
			// tapType, noteIndex ).
			switch ( frappeType )
			{
				case FrappeType.NONE:
				// A hit that Tap ( tapType, noteIndex ) found has played its own sound.
				if ( hasTapped ) break;
				game.audioManager.PlaySound ( SoundName.FRAPPE_RATE );
				game.audioManager.PlaySound ( SoundName.CHAT_FRAPPE_RATE );
				break;
				case FrappeType.LEFT:
				game.audioManager.PlaySound ( SoundName.FRAPPE_1 );
				break;
				case FrappeType.RIGHT:
				game.audioManager.PlaySound ( SoundName.FRAPPE_2 );
				break;
				case FrappeType.BOTH:
				game.audioManager.PlaySound ( SoundName.FRAPPE_3 );
				break;
				case FrappeType.CHARGE:
				game.audioManager.PlaySound ( SoundName.CHAT_CHARGE );
				break;
			}

			// A miss costs one multiplier step and the combo, unless verifiedNote already scored a
			// note in this frame.
			if ( !hasTapped && lastFrameClicked != Time.frameCount)
			{
				boxeService.ActivityMultiplier--;
				MultiplierChange ( 0.8f );
				commonActivityUI.barUI.currentGameMult.text = "" + boxeService.ActivityMultiplier;
				comboEvolution = 0;
            }
		}

		/// <summary>
		/// Tests one side against the note at noteIndex, returns whether it hit, and plays that
		/// side's sound on a hit. A matching note that overlaps the widened zone either starts a
		/// charge (long), scores without being removed (mult), or is scored and removed through
		/// verifiedNote (other notes).
		/// </summary>
		private bool Tap ( int tapType, int noteIndex )
		{
			float noteFlyPositionBottom = notesList[ noteIndex].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y - boxeLD.tolerance;
			float noteFlyPositionTop = notesList[ noteIndex].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ noteIndex].GetComponent<RectTransform> ().rect.height + boxeLD.tolerance;

			// Kept before any removal. verifiedNote takes the note out of notesList, and Unity's
			// Destroy is deferred to the end of the frame, so hasBeenClicked can still be set on
			// it below.
			GameObject note = notesList[ noteIndex];
			FrappeType frappeType = FrappeType.NONE;
			bool validTap = false;
			if ( notesList.Count > 0 )
			{
				if ( tapType == 0 )
				{
					if ( notesList[noteIndex].name.Contains ( "Left" ) || notesList[noteIndex].name.Contains ( "berserk" ) )
					{
						if ( noteFlyPositionTop >= botomEventZonePos && noteFlyPositionBottom <= topEventZonePos )
						{
							if ( !notesList[noteIndex].name.Contains ( "long" ) )
							{
								Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).lowFrapFx, boxeUI.leftCursor.transform );
								frappeType = FrappeType.LEFT;

								// A mult note stays in play and scores manualGain on every hit.
								// Only its first hit adds to the combo and the gauge, since
								// hasBeenClicked is set after that.
								if ( notesList[noteIndex].name.Contains ( "mult" ) )
								{
									if ( !notesList[noteIndex].name.Contains ( "berserk" ) && !notesList[noteIndex].GetComponent<BoxeNoteManager>().hasBeenClicked )
									{
										lastNoteClicked = notesList[noteIndex];
										comboEvolution++;

										if ( comboEvolution % 5 == 0 )
										{
											boxeService.ActivityMultiplier++;
											MultiplierChange ( 1.5f );
											commonActivityUI.barUI.currentGameMult.text = "" + boxeService.ActivityMultiplier;

											// Progress of the multiplier between 1 and the cap: a
											// multiplier of 3 with a cap of 5 gives (3 - 1) / (5 -
											// 1) = 0.5.
											float percentSuccess = (float)( boxeService.ActivityMultiplier - 1 ) / (float)(boxeService.maxActivityMultiplier - 1);
											boxeUI.ShowSuccessText ( percentSuccess);
										}
										commonActivityUI.barUI.jauge.value += 1;
									}
                                   
									boxeService.ManualIncrement ();
									gainsList.Add ( boxeService.manualGain );
									gainsTimeList.Add ( Time.fixedTime );
									coinsGetLastSec += boxeService.manualGain;
								}
								else
								{
									verifiedNote ( noteIndex );
								}
							}
							else
							{
								// A long note is not scored here. The cat's Animator plays the
								// charge, and the score comes from holding in
								// checkLongNoteMaintain and from the release in removingLongTap.
								catAnimator.enabled = false;
								((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().enabled = true;
								((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().SetTrigger ( "charge" );
								frappeType = FrappeType.CHARGE;

								lastLongTap = Time.fixedTime;
							}

							validTap = true;
							note.GetComponent<BoxeNoteManager>().hasBeenClicked = true;
							catAnimator.SetTrigger ( "left" );
						}
					}
				}
				else if ( tapType == 1 )
				{
					// Mirror of the left branch for Right notes, with a null check on
					// BoxeNoteManager.
					if ( notesList[noteIndex].name.Contains ( "Right" ) || notesList[noteIndex].name.Contains ( "berserk" ) )
					{
						if ( noteFlyPositionTop >= botomEventZonePos && noteFlyPositionBottom <= topEventZonePos )
						{
							if ( !notesList[noteIndex].name.Contains ( "long" ) )
							{
								Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).lowFrapFx, boxeUI.rightCursor.transform );
								frappeType = FrappeType.RIGHT;

								if ( notesList[noteIndex].name.Contains ( "mult" ) )
								{
									if ( !notesList[noteIndex].name.Contains ( "berserk" ) && !notesList[noteIndex].GetComponent<BoxeNoteManager>().hasBeenClicked )
									{
										lastNoteClicked = notesList[noteIndex];
										comboEvolution++;

										if ( comboEvolution % 5 == 0 )
										{
											boxeService.ActivityMultiplier++;
											MultiplierChange ( 1.5f );
											commonActivityUI.barUI.currentGameMult.text = "" + boxeService.ActivityMultiplier;

											float percentSuccess = (float)( boxeService.ActivityMultiplier - 1 ) / (float)( boxeService.maxActivityMultiplier - 1);
											boxeUI.ShowSuccessText ( percentSuccess);
										}
										commonActivityUI.barUI.jauge.value += 1;
									}

									boxeService.ManualIncrement ();
									gainsList.Add ( boxeService.manualGain );
									gainsTimeList.Add ( Time.fixedTime );
									coinsGetLastSec += boxeService.manualGain;
								}
								else
								{
									verifiedNote ( noteIndex );
								}
							}
							else
							{
								catAnimator.enabled = false;
								((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().enabled = true;
								((PunchingBallObject)activityManager.activityObject).cat.GetComponent<Animator> ().SetTrigger ( "charge" );
								frappeType = FrappeType.CHARGE;

								lastLongTap = Time.fixedTime;
							}

							validTap = true;

							BoxeNoteManager script = note.GetComponent<BoxeNoteManager>();
							if ( script != null )
							{
								script.hasBeenClicked = true;
							}
							else
							{
								Debug.LogWarning ( "Couldn't find BoxeNoteManager on notesList[" + noteIndex + "]" );
							}

							catAnimator.SetTrigger ( "right" );
						}
					}
				}
			}

			// A note that this side did not hit is no miss of the tap: Tap ( tapType ) plays that.
			if ( !validTap )
			{
				return false;
			}

			switch ( frappeType )
			{
				case FrappeType.NONE:
				    game.audioManager.PlaySound ( SoundName.FRAPPE_RATE );
				    game.audioManager.PlaySound ( SoundName.CHAT_FRAPPE_RATE );
				    break;
				case FrappeType.LEFT:
				    game.audioManager.PlaySound ( SoundName.FRAPPE_1 );
				    break;
				case FrappeType.RIGHT:
				    game.audioManager.PlaySound ( SoundName.FRAPPE_2 );
				    break;
				case FrappeType.BOTH:
				    game.audioManager.PlaySound ( SoundName.FRAPPE_3 );
				    break;
				case FrappeType.CHARGE:
				    game.audioManager.PlaySound ( SoundName.CHAT_CHARGE );
				    break;
			}

			return validTap;
		}

		/// <summary>
		/// Scores and removes the note at noteIndex: one increment weighted by clickHoldTimer, then
		/// the combo and the gauge each go up by one. Recording the frame lets Tap skip the miss
		/// penalty for other taps evaluated in this frame.
		/// </summary>
		protected void verifiedNote ( int noteIndex = 0 )
        {
            game.uiManager.FlashWhite();
            
            lastFrameClicked = Time.frameCount;
			boxeService.ManualIncrement ();
			gainsList.Add ( boxeService.manualGain * boxeLD.clickHoldTimer );
			gainsTimeList.Add ( Time.fixedTime );
			coinsGetLastSec += boxeService.manualGain * boxeLD.clickHoldTimer;

			Destroy ( notesList[ noteIndex] );
			notesList.Remove ( notesList[ noteIndex] );

			comboEvolution++;

			if ( comboEvolution % 5 == 0 )
			{
				boxeService.ActivityMultiplier++;

				MultiplierChange ( 1.5f );

				commonActivityUI.barUI.currentGameMult.text = "" + boxeService.ActivityMultiplier;

				// Unlike Tap, progress here is the multiplier over maxMultiplierHard: 5 over 10
				// gives 0.5.
				float percentSuccess = (float)boxeService.ActivityMultiplier / boxeLD.maxMultiplierHard;
				boxeUI.ShowSuccessText ( percentSuccess );
			}

			commonActivityUI.barUI.jauge.value += 1;

		}


		/// <summary>
		/// Handles only gains from this activity. Positive automatic gains, online or offline, get
		/// a pooled text that follows the coin particle. The base handler runs for every gain from
		/// this activity.
		/// </summary>
		public override void OnCoinGain ( double inc, CountUpdateType type, CoinParticle particle, ActivityName sourceActivity )
		{
			Debug.Log ( "OnCoinGain " + inc + " " + sourceActivity + " " + boxeService.activityName );

			if ( sourceActivity != boxeService.activityName )
			{
				return;
			}

			if ( inc > 0 )
			{
				if ( type == CountUpdateType.AUTO_ADD || type == CountUpdateType.AUTO_ADD_OFFLINE )
				{
					if ( commonActivityUI.coinTextPool != null )
					{
						CoinTextPop coinPop = commonActivityUI.coinTextPool.PopCoin();
						coinPop.SetCoinGainText ( inc );
						coinPop.FollowCoinParticle ( particle );
					}
				}
			}

			base.OnCoinGain ( inc, type, particle, sourceActivity );
		}

        /// <summary>
        /// Feeds simulated taps into the same path as touches. Down adds a fingerless tap on the
        /// given side and evaluates it; up removes every fake tap on that side and leaves real taps
        /// for OnTouchUp.
        /// </summary>
        void FakeTap(FrappeType type, bool down = true)
        {
            if(down)
            {
                BoxeTap tap = new BoxeTap();
                tap.fakeMouseTap = true;
                tap.frappe = type;
                taps.Add(tap);
                CheckTaps(tap);
            }
            else
            {
                tapsGC.Clear();
                foreach (BoxeTap tap in taps)
                {
                    if(tap.fakeMouseTap && tap.frappe == type)
                    {
                        tapsGC.Add(tap);
                    }
                }

                foreach (BoxeTap tapGC in tapsGC)
                {
                    taps.Remove(tapGC);
                }
            }
            
        }

		/// <summary>
		/// Per-frame loop, skipped while the game is frozen. It trims the gain window, advances
		/// difficulty time, spawns and expires notes, runs the berserk timer, pays for held long
		/// notes and handles a right mouse release.
		/// </summary>
		public override void PlayUpdate ()
		{
			base.PlayUpdate ();

			if(game.freezGame)
            {
                return;
            }

            boxeUI.noteSpawnZone.GetComponent<Canvas>().sortingOrder = 1;
			// Drops entries older than one second from the front and subtracts them from
			// coinsGetLastSec. The rate text then shows the passive rate plus this sum.
			for ( int i = 0; i < gainsList.Count; i++ )
			{
				if ( gainsTimeList[0] + 1f < Time.fixedTime )
				{
					coinsGetLastSec -= gainsList[0];
					gainsList.Remove ( gainsList[0] );
					gainsTimeList.Remove ( gainsTimeList[0] );
				}
			}

			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber ( coinPerSecond + coinsGetLastSec, 2, 3 );

			// True on the first frame of each second of game time, at any frame rate. Clearing
			// hasDownTouch makes each second count once, and only if the player touched.
			if ( Mathf.Floor ( Time.time ) != Mathf.Floor ( Time.time - Time.deltaTime ) && hasDownTouch )
			{
				boxeService.onAcitivityTime++;
				// Mathf.Lerp clamps its ratio to 0..1, so the cap stops at maxMultiplierHard. A
				// ratio of 0.5 between 5 and 10 gives 7.5, stored as 7.
				boxeService.maxActivityMultiplier = ( int )Mathf.Lerp ( boxeLD.maxMultiplier, boxeLD.maxMultiplierHard, boxeService.onAcitivityTime / boxeLD.difficultyTimerMaxValue);

				hasDownTouch = false;
			}

			// Spawn rate. The inner lerps move each bound from its base value toward its max-combo
			// value by multiplier over cap. The outer lerp moves from the min bound to the max
			// bound by difficulty time.
			float notePerSec = Mathf.Lerp ( Mathf.Lerp ( boxeLD.minNotePerSec, boxeLD.minNotePerSecMaxCombo, (float)( boxeService.ActivityMultiplier / boxeService.maxActivityMultiplier ) ), Mathf.Lerp ( boxeLD.maxNotePerSec, boxeLD.maxNotePerSecMaxCombo, (float)( boxeService.ActivityMultiplier / boxeService.maxActivityMultiplier ) ), boxeService.onAcitivityTime / boxeLD.difficultyTimerMaxValue );
			float noteHeight = 0;
			if ( notesList.Count != 0 )
			{
				noteHeight = notesList[ notesList.Count - 1].transform.localPosition.y * 2 - notesList[ notesList.Count - 1].transform.parent.rectTransform ().rect.height;
			}

			// An empty list spawns a note at once. Otherwise a note spawns after 1 / notePerSec
			// seconds: 0.5 s at two notes per second.
			if ( notesList.Count == 0 || Time.time - noteInitTime >= 1 / notePerSec )
			{
				noteInitTime = Time.time;
				createNote ();
			}
			else if(Time.time - noteInitTime >= 1/ notePerSec)
            {
				noteInitTime = Time.time;
			}

			// Expiry checks only the front note at each step. A note whose top plus tolerance is
			// below the event zone bottom has passed: it is reset by setUnclicked and leaves
			// notesList, and this loop applies no miss penalty.
			for ( int i = 0; i < notesList.Count; i++ )
			{
				if ( notesList[ 0].name.Contains ( "long" ) )
				{
					if ( notesList[ 0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ 0].GetComponent<RectTransform> ().rect.height + boxeLD.tolerance < boxeUI.eventZone.GetComponent<RectTransform> ().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y )
					{
						Debug.Log ( "Ici" );
						notesList[ 0].GetComponent<BoxeNoteManager>().setUnclicked();
						noteListToDestroy.Add ( notesList[ 0] );
						notesList.Remove ( notesList[ 0] );
					}
				}
				else if ( notesList[ 0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ 0].GetComponent<RectTransform> ().rect.height + boxeLD.tolerance < boxeUI.eventZone.GetComponent<RectTransform> ().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y )
				{
                    if (!notesList[0].name.Contains("berserk"))
                    {
                        notesList[0].GetComponent<BoxeNoteManager>().setUnclicked();
                        // A mult note that was hit is destroyed at once. Other passed notes keep
                        // falling in noteListToDestroy.
                        if (notesList[0].name.Contains("mult") && notesList[0].GetComponent<BoxeNoteManager>().hasBeenClicked)
                        {
                            Destroy(notesList[0]);
						}
                        else
                        {
                            noteListToDestroy.Add(notesList[0]);
                        }
                    }
					else
					{
						noteListToDestroy.Add(notesList[0]);
					}
                    notesList.Remove ( notesList[ 0] );
				}
			}

			for ( int i = 0; i < noteListToDestroy.Count; i++ )
			{
				// A retired note is destroyed once its top falls below bottomZone.
				if ( noteListToDestroy[ 0].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + noteListToDestroy[ 0].GetComponent<RectTransform> ().rect.height < boxeUI.bottomZone.GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y )
				{
					Destroy ( noteListToDestroy[ 0] );
					noteListToDestroy.Remove ( noteListToDestroy[ 0] );
				}
			}

			// The berserk timer runs only after a berserk note spawns. When it reaches 0, berserk
			// ends and the gauge empties, so the gauge must refill before the next berserk note.
			if ( commonActivityUI.barUI.gameTimer.value > 0 )
			{
				commonActivityUI.barUI.gameTimer.value -= Time.deltaTime;
				if ( commonActivityUI.barUI.gameTimer.value <= 0 )
				{
					berserkMod = false;
					commonActivityUI.barUI.jauge.value = 0;
				}
			}

			// A full gauge arms berserk mode, and createNote then spawns the berserk note.
			if ( commonActivityUI.barUI.jauge.value >= commonActivityUI.barUI.jauge.maxValue && berserkMod == false )
			{
				berserkMod = true;
			}

			// Both front notes are checked, so a long note that is second in line can also be
			// held.
			checkLongNoteMaintain ( 0 );
			checkLongNoteMaintain ( 1 );

			// A right mouse release ends a right long note here, as a touch release does in
			// OnTouchUp.
			if ( Input.GetMouseButtonUp ( 1 ) && notesList[ 0].name.Contains ( "long" ) && notesList[ 0].name.Contains ( "Right" ) )
			{
				Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).chargedFrapFx, boxeUI.rightCursor.transform );
				removingLongTap ();
			}
		}

		/// <summary>
		/// Pays for holding a long note, at most once per clickHoldTimer. The matching mouse
		/// button, or the first touch on the note's half, must be down, and the note must overlap
		/// the event zone without tolerance. Each tick adds clickHoldMultiplier to the gauge and
		/// manualGain times clickHoldTimer to coins. With clickHoldTimer 0.25 that is up to four
		/// ticks a second, about manualGain per second held.
		/// </summary>
		protected void checkLongNoteMaintain ( int index )
		{
			// An index past the list, or a negative one, does nothing.
			if ( index > notesList.Count - 1 || index < 0 )
			{
				return;
			}
			if ( notesList[ index].name.Contains ( "long" ) && (Time.fixedTime - lastTapTime) > boxeLD.clickHoldTimer )
			{
				float noteFlyPositionTop = notesList[ index].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y + notesList[ index].GetComponent<RectTransform> ().rect.height;
				if ( ( Input.GetMouseButton ( 0 ) || ( Input.touchCount > 0 && Input.GetTouch ( 0 ).position.x < Screen.width / 2 ) ) && notesList[ index].name.Contains ( "Left" ) ||
					( Input.GetMouseButton ( 1 ) || ( Input.touchCount > 0 && Input.GetTouch ( 0 ).position.x >= Screen.width / 2 ) ) && notesList[ index].name.Contains ( "Right" ) )
				{
					if ( notesList[ index].GetComponent<RectTransform>().GetPosition ( CoordinateSystem.IgnoreAnchorsAndPivot ).y <= topEventZonePos && noteFlyPositionTop >= botomEventZonePos)
                    {
						lastTapTime = Time.fixedTime;
						commonActivityUI.barUI.jauge.value += boxeLD.clickHoldMultiplier;
						boxeService.ManualIncrement ( boxeService.manualGain * boxeLD.clickHoldTimer );
						gainsList.Add ( boxeService.manualGain * boxeLD.clickHoldTimer );
						gainsTimeList.Add ( Time.fixedTime );
						coinsGetLastSec += boxeService.manualGain * boxeLD.clickHoldTimer;
					}
				}
			}
		}

		/// <summary>
		/// Spawns one note, chosen by a roll of 0..99 against the probaS, probaD, probaL and probaM
		/// shares, and avoids any lane a recent note still blocks. A pending berserk note takes
		/// precedence. If no lane is free for the rolled kind, nothing is added.
		/// </summary>
		void createNote ()
		{
			bool leftLaneFree = true;
			bool rightLaneFree = true;
			bool bothLanesFree = true;

			if ( notesList.Count != 0 )
			{
				// Doubled y of the newest note minus the spawn zone height. The value falls as the
				// note moves down.
				float noteHeight = notesList[ notesList.Count - 1].transform.localPosition.y * 2 - notesList[ notesList.Count - 1].transform.parent.rectTransform ().rect.height;
				float noteHeight2 = -1 - ( ( PunchingBallObject )activityManager.activityObject ).notes[ 0].transform.rectTransform().rect.height;
				if ( notesList.Count > 1 )
				{
					noteHeight2 = notesList[ notesList.Count - 2].transform.localPosition.y * 2 - notesList[ notesList.Count - 2].transform.parent.rectTransform ().rect.height;
				}

				// A lane is free when the newest note has moved more than one notes[1] height away
				// or does not use that lane (Left, double or berserk). The same must hold for the
				// note before it, measured against the notes[0] height.
				leftLaneFree = ( noteHeight <= -( ( PunchingBallObject )activityManager.activityObject ).notes[ 1].transform.rectTransform().rect.height ||
				( !notesList[ notesList.Count - 1].name.Contains ( "Left" ) && !notesList[ notesList.Count - 1].name.Contains ( "double" ) && !notesList[ notesList.Count - 1].name.Contains ( "berserk" ) ) ) &&
				( notesList.Count <= 1 || !( notesList[ notesList.Count - 2].name.Contains ( "Left" ) || notesList[ notesList.Count - 2].name.Contains ( "double" ) || notesList[ notesList.Count - 2].name.Contains ( "berserk" ) ) || noteHeight2 <= -( ( PunchingBallObject )activityManager.activityObject ).notes[ 0].transform.rectTransform().rect.height );

				// Same test for the right lane. Both results must hold for bothLanesFree, which
				// gates double and berserk notes.
				rightLaneFree = ( noteHeight <= -( ( PunchingBallObject )activityManager.activityObject ).notes[ 1].transform.rectTransform().rect.height ||
				( !notesList[ notesList.Count - 1].name.Contains ( "Right" ) && !notesList[ notesList.Count - 1].name.Contains ( "double" ) && !notesList[ notesList.Count - 1].name.Contains ( "berserk" ) ) ) &&
				( notesList.Count <= 1 || !( notesList[ notesList.Count - 2].name.Contains ( "Right" ) || notesList[ notesList.Count - 2].name.Contains ( "double" ) || notesList[ notesList.Count - 2].name.Contains ( "berserk" ) ) || noteHeight2 <= -( ( PunchingBallObject )activityManager.activityObject ).notes[ 0].transform.rectTransform().rect.height );

				bothLanesFree = leftLaneFree && rightLaneFree;
			}
			int proba = UnityEngine.Random.Range ( 0, 100 );

			GameObject produceObjet = null;

			// When a lane is blocked, no double can spawn, and its share goes a third each to
			// singles, long notes and mult notes. With S 40, D 15, L 30 and M 15, both lanes free
			// gives single 0-39, double 40-54, long 55-84, mult 85-99; one lane blocked gives
			// single 0-44, long 45-79, mult 80-99.
			int probaS = boxeLD.probaS + ( !bothLanesFree ? boxeLD.probaD / 3 : 0 );
			int probaL = boxeLD.probaS + boxeLD.probaL + ( !bothLanesFree ? boxeLD.probaD * 2 / 3 : boxeLD.probaD );
			int probaM = boxeLD.probaS + boxeLD.probaL + boxeLD.probaM + ( !bothLanesFree ? boxeLD.probaD : 0 );

			// A berserk note spawns only when berserk is armed, the timer is idle, the front note
			// is not already berserk and both lanes are free. It fills the timer, which blocks
			// further berserk spawns until the timer runs out.
			if ( berserkMod && ( notesList.Count == 0 || !notesList[ 0].name.Contains ( "berserk" ) ) && commonActivityUI.barUI.gameTimer.value == 0 && ( bothLanesFree || notesList.Count == 0 ) )
			{
				produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 8], boxeUI.noteSpawnZone.transform );
				produceObjet.GetComponent<BoxeBerserkManager>().Berserktime = boxeLD.berserkTimer;
				produceObjet.GetComponent<BoxeBerserkManager>().speed = boxeLD.notesSpeed;
				commonActivityUI.barUI.gameTimer.value = commonActivityUI.barUI.gameTimer.maxValue;
				notesList.Add ( produceObjet );
				return;
			}

			if ( proba < probaS )
			{
				// With both lanes free, the lower half of the single range picks left. Otherwise
				// the free lane is taken, left first.
				if ( ( bothLanesFree && proba < probaS / 2 ) || ( !bothLanesFree && leftLaneFree ) )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 0], boxeUI.noteSpawnZone.transform );
				}
				else if ( rightLaneFree )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 1], boxeUI.noteSpawnZone.transform );
				}
			}
			else if ( bothLanesFree && proba < boxeLD.probaS + boxeLD.probaD )
			{
				produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 2], boxeUI.noteSpawnZone.transform );
			}
			else if ( proba < probaL )
			{
				if ( ( bothLanesFree && proba - boxeLD.probaS - boxeLD.probaD < boxeLD.probaL / 2 ) || ( !bothLanesFree && leftLaneFree ) )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 3], boxeUI.noteSpawnZone.transform );
				}
				else if ( rightLaneFree )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 4], boxeUI.noteSpawnZone.transform );
				}
				float longNoteHeight = UnityEngine.Random.Range ( boxeLD.minNoteHeight, boxeLD.maxNoteHeight );
				// Snaps the height to 394 plus whole steps of 170.6, rounding down. A roll of 800
				// gives (800 - 394) / 170.6 = 2.38, so 394 + 2 * 170.6 = 735.2. A further step is
				// added only when that ratio reaches 85.3.
				longNoteHeight = (int)( ( longNoteHeight - 394 ) / 170.6f ) * 170.6f + 394 + ( ( ( longNoteHeight - 394 ) / 170.6f < 85.3 ) ? 0 : 170.6f );
                
				// produceObjet is null when no lane was free, and SetRectTransformHeight then only
				// logs a warning.
				SetRectTransformHeight(produceObjet, longNoteHeight);
			}
			else
			{
				if ( ( bothLanesFree && proba - boxeLD.probaS - boxeLD.probaD - boxeLD.probaL < boxeLD.probaM / 2 ) || ( !bothLanesFree && leftLaneFree ) )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 6], boxeUI.noteSpawnZone.transform );
				}
				else if ( rightLaneFree )
				{
					produceObjet = Instantiate ( ( ( PunchingBallObject )activityManager.activityObject ).notes[ 7], boxeUI.noteSpawnZone.transform );
				}

				// Mult notes take a snapped random height in the same way.
				float longNoteHeight = UnityEngine.Random.Range ( boxeLD.minNoteHeight, boxeLD.maxNoteHeight );
				longNoteHeight = (int)( ( longNoteHeight - 394 ) / 170.6f ) * 170.6f + 394 + ( ( ( longNoteHeight - 394 ) / 170.6f < 85.3 ) ? 0 : 170.6f );

				SetRectTransformHeight(produceObjet, longNoteHeight);

			}

            if(produceObjet != null)
            {
			    produceObjet.GetComponent<BoxeNoteManager>().speed = boxeLD.notesSpeed;
            }

			if ( produceObjet != null )
			{
				notesList.Add ( produceObjet );
			}
		}

        /// <summary>
        /// Sets the height ignoring anchors and pivot. It logs a warning instead of throwing when
        /// the object or its RectTransform is missing.
        /// </summary>
        void SetRectTransformHeight(GameObject go, float h)
        {
            if(go == null)
            {
                Debug.LogWarning("SetRectTransformHeight GameObject is null ");
                return;
            }

            RectTransform rectTransform = go.GetComponent<RectTransform>();
            if(rectTransform != null)
            {
                rectTransform.SetHeight(h, CoordinateSystem.IgnoreAnchorsAndPivot);
            }
            else
            {
                Debug.LogWarning("Couldn't find RectTransform on " + go.name);
            }
        }

        public override void OnDestroy ()
		{
			// Resets the service multiplier before the base teardown runs.
			boxeService.ResetActivityMultiplier ();
			base.OnDestroy ();
		}
	}
}
