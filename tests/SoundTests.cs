/*
 * Drives SceneSoundManager directly and through commands: sounds by name, a delayed sound, a track
 * change that fades the old music out before the new one starts, the mute and full-screen
 * commands, and playback reaching a copy of the manager. The second test checks that asking for
 * the track already playing, or for another one mid-change, leaves the current state as it is. The
 * [audio] lines in Output mark when each sound started.
 */
using System.Linq;
using Assets.Scripts.Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundTests : SceneTest
    {
        private static AudioSource Source(string name)
        {
            // First throws if no source has that name.
            return All<AudioSource>().First(s => s.name == name);
        }

        [Fact]
        public void SoundsPlayByIdMusicCrossFadesAndTheButtonsMuteAndGoFullScreen()
        {
            Run("60");
            Assert.Equal(1f, Source("Music_1").volume);
            // Forty requests in a single step; every source named PlayerShot must be playing
            // afterwards.
            for (int i = 0; i < 40; i++)
            {
                SceneSoundManager.PlaySound("PlayerShot");
            }
            Assert.All(All<AudioSource>().Where(s => s.name == "PlayerShot"), s => Assert.True(s.isPlaying));
            // With a 0.5 delay the line is absent after 29 steps and present after 31.
            SceneSoundManager.PlayWithDelay("DialogueEnd", 0.5f);
            Run("29");
            Assert.DoesNotContain("[audio] DialogueEnd", Output);
            Run("2");
            Assert.Contains("[audio] DialogueEnd", Output);

            // Ten steps in, Music_1 has faded to between 0.5 and 0.9 while Music_2 has not
            // started. After 35 steps Music_1 has stopped and Music_2 plays, reaching full volume
            // 30 steps later.
            SceneSoundManager.PlayMusic("Music_2");
            Run("10");
            Assert.InRange(Source("Music_1").volume, 0.5f, 0.9f);
            Assert.False(Source("Music_2").isPlaying);
            Run("25");
            Assert.False(Source("Music_1").isPlaying);
            Assert.True(Source("Music_2").isPlaying);
            Run("30");
            Assert.Equal(1f, Source("Music_2").volume);

            Run("sound off");
            Assert.Equal(0f, AudioListener.volume);
            Run("sound on");
            Assert.Equal(1f, AudioListener.volume);
            Run("fullscreen");
            Assert.True(Screen.fullScreen);

            // PlaySound must also start Radio in the copied manager object.
            var copy = (GameObject)Object.Instantiate(Find<SceneSoundManager>().gameObject);
            SceneSoundManager.PlaySound("Radio");
            Assert.True(copy.transform.Find("Radio").GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void MusicIgnoresTheTrackPlayingAndRequestsDuringAFade()
        {
            Run("60");
            // Asking for the track already playing must add no Music_1 start line and leave its
            // volume at 1.
            int plays = Output.Split('\n').Count(l => l == "[audio] Music_1");
            SceneSoundManager.PlayMusic("Music_1");
            Run("30");
            Assert.Equal(plays, Output.Split('\n').Count(l => l == "[audio] Music_1"));
            Assert.Equal(1f, Source("Music_1").volume);

            SceneSoundManager.PlayMusic("Music_2");
            Run("5");
            // A request five steps into the change to Music_2 is dropped: 90 steps later Music_2
            // plays and Music_1 does not.
            SceneSoundManager.PlayMusic("Music_1");
            Run("90");
            Assert.True(Source("Music_2").isPlaying);
            Assert.False(Source("Music_1").isPlaying);
        }
    }
}
