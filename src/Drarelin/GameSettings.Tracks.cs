using UnityEngine;

using Hedgehog.Core;
using Hedgehog.Localisation;
using Hedgehog;

namespace Drarelin {
	public partial class GameSettings  {

		/// <summary>
		/// Gets the name of the current track.
		/// </summary>
		/// <returns>The current track name.</returns>
		public SoundName GetCurrentTrackName() {
			double t = Hedgehog.Utilities.UT.localTimeOfDay;
			// Reads the first five thresholds. The first one at or above the current time picks a
			// track from the consecutive enum values starting at MORNING_TRACK_A. Later times fall
			// back to track A.
			for(int i = 0; i < 5; i ++) {
				if(t <= morningTrackMaxDayPercent[i]) return (SoundName)((int)SoundName.MORNING_TRACK_A + i);
			}
			return SoundName.MORNING_TRACK_A;
		}

		/// <summary>
		/// Returns the sound name correspondant to a specific hour
		/// </summary>
		public static SoundName getTrackForHour(int hour) {
			int x = GameSettings.morningTrackRelatedToHour.FindIndex(i => i == hour);
			// An hour missing from the list logs a warning and falls back to track A.
			if(x == -1) {
				var helper = new ManagedLog("sound tracks", "Le son n'a pas été trouvé.", "hour : " + hour);
				helper.Log(LogState.WARNING);
				return SoundName.MORNING_TRACK_A;
			}

		    return (SoundName)((int)SoundName.MORNING_TRACK_A + x);
		}

		/// <summary>
		/// Gets the next course sound time. Used during mini games to trigger the next sound cue. returns null if there is nothing to trigger.
		/// </summary>
		/// <returns>The next course sound time.</returns>
		public CourseSoundTime GetNextCourseSoundTime() {
			CourseSoundTime last = null;
			CourseSoundTime next = null;


			double ctime = Hedgehog.Utilities.UT.localTimeOfDay;
			for(int i = 0; i < courseSoundTimings.Length; i ++) {
				var timing = courseSoundTimings[i];

				// Returns the first entry whose bound is above the current time, but never the
				// first entry. Times before the first bound or after the last one give null.
				if(ctime < timing.maxDayPercent) {
					if(last != null) {
						next = timing;
					}
					break;
				}

				last = timing;
			}
			
			return next;
		}

        /// <summary>
        /// Every morning, the game restarts music, this function allows the setup to carry out whatever needs to take place for the morning tracks
        /// </summary>
        public void SetupCoursesForNewDay()
        {
            int len = courseSoundTimings.Length;
            // Clears the played-today flag on every timing.
            for (int i = 0; i < len; i++)
            {
                courseSoundTimings[i].playedBeforeInTheDay = false;
            }
        }
	}
}
