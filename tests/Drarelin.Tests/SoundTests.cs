/*
 * Checks the game's sound through AudioManager: which named sounds are playing and what the
 * mixer's exposed parameters hold. Three tests play the game by clicks, from the title to the
 * island, a mini-game, a log-out and the settings, and one of them restarts. The others call
 * AudioManager directly in a fresh Game, for the play types that replace, silence or run in
 * parallel, for pausing, and for the low-pass and environment mute. The Mixer and Playing helpers
 * read the same AudioManager.Instance that the game drives.
 */
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class SoundTests
    {
        /// <summary>
        /// Reads an exposed mixer parameter's current value; for the volumes below it is in
        /// decibels, where -80 is the mixer's floor and 0 is full level.
        /// </summary>
        static float Mixer(string parameter)
        {
            AudioManager.Instance.mainMixer.GetFloat(parameter, out float value);
            return value;
        }

        static bool Playing(SoundName name)
        {
            // There is no instance while the named sound isn't playing, so null counts as not
            // playing.
            SoundInstance sound = AudioManager.Instance.GetSoundInstance(name);
            return sound != null && sound.source.isPlaying;
        }

        [Fact]
        public void TheTitlePlaysTheMenuThemeTheIslandItsMusicAndAMiniGameItsSounds()
        {
            using (var game = Player.OnTitle())
            {
                Assert.True(game.RunUntil(() => Playing(SoundName.MENU_THEME), 1f));
                Program.Click("btn_play");
                // game.Screen is the failure message, so a timeout shows what was on screen.
                Assert.True(game.RunUntil(() => Playing(SoundName.MUSIQUE_PRINCIPALE), 30f), game.Screen);
                Assert.False(Playing(SoundName.MENU_THEME));

                Assert.True(game.RunUntil(() => Program.Click("btn1"), 5f));
                Program.Run("tap Course");
                Assert.True(game.RunUntil(() => Program.Click("btn_play"), 5f));
                // the game's tutorial shows the first time, and any popup of the day goes before it
                Assert.True(game.RunUntil(() => (GameController.instance.uiManager.popupManager.hasActivePopup && Program.Click("btn1") && false) || Playing(SoundName.MUSIQUE_ACTIVITE_1), 5f), game.Screen);
                // The tap is repeated at 500 500 until a tap makes the mini-game play
                // FARMING_PIECE.
                Assert.True(game.RunUntil(() => Program.Run("tap 500 500") && Playing(SoundName.FARMING_PIECE), 5f), game.Screen);
            }
        }

        [Fact]
        public void AfterALogOutTheTitleHasItsMusicAndSettingsMuteIt()
        {
            using (var game = Player.OnIsland())
            {
                // The username is kept so the log-in screen can be filled in again after the
                // disconnect.
                string username = GameController.instance.playerProfileService.profileData.username;
                GameController.instance.Disconnect();
                Player.Until(game, () => GameController.instance.uiManager.getCurrentUIHandler() is UILogin, "the log-in screen");
                Player.Set(game, "username", username);
                Player.Set(game, "password", Player.Password);
                Player.Click(game, "btn_connect");
                Player.Until(game, () => GameController.instance.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
                // The menu theme must already be playing when the title screen is reached after
                // logging in again.
                Assert.True(Playing(SoundName.MENU_THEME));
                Program.Click("btn_play");
                Assert.True(game.RunUntil(() => Playing(SoundName.MUSIQUE_PRINCIPALE), 30f));
                Program.Click("btn_settings");
                Assert.True(Program.Set("music", "off"));
                Assert.Equal(-80f, Mixer("BGM.volume"));
            }
        }

        [Fact]
        public void MutedMusicStaysMutedAfterARestart()
        {
            using (var game = Player.OnIsland())
            {
                Program.Click("btn_settings");
                Assert.True(Program.Set("music", "off"));
                Assert.Equal(-80f, Mixer("BGM.volume"));
                game.Restart();
                Assert.True(AudioManager.Instance.isBGMmuted());
                Assert.Equal(-80f, Mixer("BGM.volume"));
                // Only the music is muted; the sound effects stay at 0 dB after the restart.
                Assert.Equal(0f, Mixer("SFX.volume"));
            }
        }

        [Fact]
        public void ActivityUIPlaysTheBonusTextSoundOnceItHasPoppedIn()
        {
            using (var game = new Game())
            {
                var ui = Object.Instantiate(Resources.Load<GameObject>("ui/activity/BalloonUI")).GetComponent<ActivityUI>();
                // Index 4 is the fifth bonus text; its sound is set so that the sound to wait for
                // is known.
                GameController.instance.bonusTexts[4].soundName = SFXSoundName.CHAT_PALLIER5;
                ui.ShowSuccessText(1f);
                // The sound doesn't start with the call but once the text has popped in, which the
                // next line waits for.
                Assert.False(AudioManager.Instance.isPlaying(SoundName.CHAT_PALLIER5));
                Assert.True(game.RunUntil(() => AudioManager.Instance.isPlaying(SoundName.CHAT_PALLIER5), 1f));
            }
        }

        [Fact]
        public void PlayTypesReplaceTheMusicSilenceUntilStoppedAndEndSounds()
        {
            using (var game = new Game())
            {
                AudioManager audio = AudioManager.Instance;
                SoundInstance menu = audio.PlaySound(SoundName.MENU_THEME);
                SoundInstance island = audio.PlaySound(SoundName.MUSIQUE_PRINCIPALE);
                // One step is enough for the new music to replace the old: the menu instance is
                // done and removed from soundInstances.
                Engine.Step();
                Assert.True(menu.done);
                Assert.DoesNotContain(menu, audio.soundInstances);
                Assert.True(island.source.isPlaying && island.source.loop);
                Assert.Equal("BGM", island.source.outputAudioMixerGroup.name);

                // 10 * 44100 samples at 44100 Hz on one channel make a 10 s clip, so the bass
                // outlasts the hit and is still running when it ends.
                SoundInstance bass = audio.PlaySound(AudioClip.Create("bass", 10 * 44100, 1, 44100, false), SoundName.BASS, SoundType.SFX, SoundPlayType.PARALLEL);
                SoundInstance hit = audio.PlaySound(SoundName.FRAPPE_1, SoundPlayType.OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED);
                int ended = 0;
                hit.OnDone = () => ended++;
                Engine.Step();
                // The overriding hit silences the bass but leaves the music at full volume.
                Assert.Equal(0f, bass.source.volume);
                Assert.Equal(1f, island.source.volume);
                Assert.Equal("SFX", hit.source.outputAudioMixerGroup.name);
                Assert.True(game.RunUntil(() => ended == 1, 3f));
                // When the hit ends the silenced bass gets its volume back, the hit's source goes
                // back to the pool with its mixer group cleared, and the bass is still running.
                Assert.Equal(1f, bass.source.volume);
                Assert.Contains(hit.source, audio.sourcePool);
                Assert.Null(hit.source.outputAudioMixerGroup);
                Assert.False(bass.done);
                // a caller that kept the instance stops it late: it was already over and its source pooled
                audio.StopSound(hit);
                // OnDone isn't called a second time, and the source is in the pool only once.
                Assert.Equal(1, ended);
                Assert.Single(audio.sourcePool, s => s == hit.source);
            }
        }

        [Fact]
        public void NoJitterStartsAtOnceAndPausedSoundsOutliveTheirClip()
        {
            using (var game = new Game())
            {
                AudioManager audio = AudioManager.Instance;
                AudioClip clip = Resources.Load<AudioClip>("sounds/note");
                SoundInstance note = audio.PlaySound(clip, SoundName.NOTE, SoundType.SFX, SoundPlayType.NO_JITTER);
                SoundInstance later = audio.PlaySound(clip, SoundName.NOTE, SoundType.SFX, SoundPlayType.PARALLEL);
                // NO_JITTER starts playing in the same call, while the PARALLEL sound isn't
                // playing yet.
                Assert.True(note.source.isPlaying);
                Assert.False(later.source.isPlaying);
                audio.PauseSounds(true);
                Engine.Run(3f);
                Assert.False(note.done);
                // While paused for 3 s the note doesn't advance or end, so a paused sound isn't
                // timed out by its clip length.
                Assert.Equal(0f, note.source.time);
                audio.PauseSounds(false);
                Engine.Run(1.5f);
                Assert.True(note.source.isPlaying);
                Assert.True(game.RunUntil(() => note.done, 1f));
            }
        }

        [Fact]
        public void TheMixerLowPassesAndMutesTheEnvironment()
        {
            using (var game = new Game())
            {
                AudioManager audio = AudioManager.Instance;
                audio.Lowpass(1f);
                // Lowpass(1f) drives the Cutoff parameter to LOWPASS_MIN, and ResetLowpass
                // restores LOWPASS_MAX.
                Assert.Equal(AudioManager.LOWPASS_MIN, Mixer("Cutoff"));
                audio.ResetLowpass();
                Assert.Equal(AudioManager.LOWPASS_MAX, Mixer("Cutoff"));
                audio.SetEnvMute(true);
                // The environment group is muted and restored through its own volume parameter,
                // between -80 and 0 dB.
                Assert.Equal(-80f, Mixer("ENV.volume"));
                audio.SetEnvMute(false);
                Assert.Equal(0f, Mixer("ENV.volume"));
            }
        }
    }
}
