/*
 * Checks the dialogue flow: which panel and portrait each author gets, when input is held, how
 * space and timeouts end phrases, how fades settle, and that clearing a wave starts its dialogue
 * and a location switch. Tests either drive the scene's own landing dialogue through Run or hand
 * DialogueManager.Show a Dialogue built on the spot, then read the showing PhraseView's text by
 * member name.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Character;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Author = Dialogue.Phrase.AuthorEnum;

namespace Tests
{
    public class DialogueTests : SceneTest
    {
        /// <summary>
        /// The panel on show and its text, or null.
        /// </summary>
        private static PhraseView Shown(out string text)
        {
            // The first PhraseView reporting IsShowing is taken; its text comes from the member
            // named Text, and stays null when nothing shows so asserts can compare against null.
            PhraseView view = All<PhraseView>().FirstOrDefault(v => v.IsShowing());
            text = view == null ? null : Engine.Get<Text>(view, "Text").text;
            return view;
        }

        /// <summary>
        /// Builds a throwaway Dialogue on a new GameObject so a test controls the exact phrase
        /// list.
        /// </summary>
        private static Dialogue Make(params Dialogue.Phrase[] phrases)
        {
            var dialogue = new GameObject().AddComponent<Dialogue>();
            dialogue.Phrases = new List<Dialogue.Phrase>(phrases);
            return dialogue;
        }

        [Fact]
        public void LandingDialogueHoldsInputUntilSpaceAndAnInterlocutorOpensItsOwn()
        {
            string text;
            Run("40");
            Assert.Equal("RightPanel", Shown(out text).name);
            Assert.Equal("Cop: lighthouse_1, do you read me?", text);
            Assert.Equal("Cop", Shown(out text).Author.sprite.name);
            // The radio sound is not yet in the output when the cop's line first shows; it appears
            // within 30 more steps.
            Assert.DoesNotContain("[audio] Radio", Output);
            Run("30");
            Assert.Contains("[audio] Radio", Output);
            Run("160");
            Shown(out text);
            Assert.StartsWith("Anthony:", text);
            // While Anthony's phrase is up input is held: 30 steps of right leave the player at x
            // 5, and only space moves on to the hero's reply on the left panel.
            Assert.True(DialogueManager.IsBlockingInput);
            Run("30 right");
            Assert.Equal(5f, Player.transform.position.x);
            Run("space");
            Run("30");
            Assert.Equal("LeftPanel", Shown(out text).name);
            Assert.Equal("Hero: On my way.", text);
            // The DialogueEnd sound is heard only once the last phrase finishes, after which
            // ShowingDialog is false.
            Assert.DoesNotContain("[audio] DialogueEnd", Output);
            Run("80");
            Assert.Contains("[audio] DialogueEnd", Output);
            Assert.False(DialogueManager.ShowingDialog);

            // The interlocutor's question mark is read through its _qMark member; after the
            // stranger's own dialogue runs it compares equal to null, as a destroyed Unity object
            // does.
            var mark = Engine.Get<Assets.Scripts.AI.AlarmSign>(Find<Interlocutor>(), "_qMark");
            Assert.True(mark.IsEnabled);
            Run("30 right");
            Shown(out text);
            Assert.Equal("Stranger: They came from the sky.", text);
            Run("40");
            Assert.True(mark == null);
        }

        [Fact]
        public void EachAuthorHasItsPanelAndPhrasesComeInOrder()
        {
            Landed();
            Find<DialogueManager>().Show(Make(
                new Dialogue.Phrase { Author = Author.None, Text = "none", Seconds = 1 },
                new Dialogue.Phrase { Author = Author.Hero, Text = "hero", Seconds = 1 },
                new Dialogue.Phrase { Author = Author.Cop, Text = "cop", Seconds = 1 },
                new Dialogue.Phrase { Author = Author.Anthony, Text = "anthony", Seconds = 1 },
                new Dialogue.Phrase { Author = Author.Unknown, Text = "unknown", Seconds = 1 }));
            var seen = new List<string>();
            // Steps one at a time for at most 600 rounds while the dialogue runs, recording each
            // distinct text@panel/portrait entry once, with "-" when the author image is disabled,
            // so the list gives both the order of phrases and where each author is drawn.
            for (int i = 0; i < 600 && DialogueManager.ShowingDialog; i++)
            {
                Run("1");
                string text;
                PhraseView view = Shown(out text);
                string entry = view == null ? null : text + "@" + view.name + "/" + (view.Author.enabled ? view.Author.sprite.name : "-");
                if (entry != null && !seen.Contains(entry))
                {
                    seen.Add(entry);
                }
            }
            // None goes to the centre panel without a portrait, Hero to the left, and every other
            // author to the right with its own sprite.
            Assert.Equal(new[]
            {
                "none@CenterPanel/-", "hero@LeftPanel/Hero", "cop@RightPanel/Cop", "anthony@RightPanel/Anthony", "unknown@RightPanel/Unknown",
            }, seen);
        }

        [Fact]
        public void SpaceIsIgnoredUntilThePanelIsUpAndACapturedPhraseNeverTimesOut()
        {
            Landed();
            Find<DialogueManager>().Show(Make(new Dialogue.Phrase { Author = Author.Cop, Text = "held", Seconds = 1, CaptureControl = true }));
            // Space pressed before the panel is up is ignored, and the captured phrase outlives
            // its Seconds = 1 for 200 steps; only a second space closes it and frees input.
            Run("10");
            Run("space");
            Run("200");
            string text;
            Assert.Equal("held", Shown(out text) != null ? text : null);
            Run("space");
            Run("20");
            Assert.Null(Shown(out text));
            Assert.False(DialogueManager.IsBlockingInput);

            // Without CaptureControl the same one-second phrase is still up after 70 steps and
            // gone 20 steps later.
            Find<DialogueManager>().Show(Make(new Dialogue.Phrase { Author = Author.Cop, Text = "timed", Seconds = 1 }));
            Run("70");
            Assert.NotNull(Shown(out text));
            Run("20");
            Assert.Null(Shown(out text));
        }

        [Fact]
        public void FadesStopAtOpaqueAndClear()
        {
            Run("1");
            Image fade = FadeScreen.Instance.FadeImage;
            // A fade in is partly opaque after 5 steps and ends at exactly 1; a fade out cut short
            // by FadeIn climbs back to 1, and a full FadeOut ends at exactly 0.
            FadeScreen.FadeIn();
            Run("5");
            Assert.InRange(fade.color.a, 0.3f, 0.6f);
            Run("10");
            Assert.Equal(1f, fade.color.a);
            FadeScreen.FadeOut();
            Run("5");
            FadeScreen.FadeIn();
            Run("20");
            Assert.Equal(1f, fade.color.a);
            FadeScreen.FadeOut();
            Run("20");
            Assert.Equal(0f, fade.color.a);
        }

        [Fact]
        public void WaveDialogueFollowsTheLastKillAfterItsWaitAndSwitchesLocation()
        {
            Landed();
            // After the first kill and the wave's later spawns, every living enemy is killed; the
            // wave dialogue starts between 88 and 92 steps after the last kill.
            All<SimpleAIController>()[0].GetComponent<Damagable>().Hit(2, Vector3.zero);
            Run("70");
            foreach (SimpleAIController enemy in All<SimpleAIController>().Where(e => e.GetComponent<Damagable>().Alive))
            {
                enemy.GetComponent<Damagable>().Hit(2, Vector3.zero);
            }
            Run("88");
            Assert.False(DialogueManager.ShowingDialog);
            Run("4");
            Assert.True(DialogueManager.ShowingDialog);
            Run("30");
            string text;
            Shown(out text);
            Assert.Equal("The street goes quiet.", text);
            // The screen is fully faded while the line shows and clear 90 steps later; then
            // LevelAnim is in progress and lighthouse_2's Piece0 is active.
            Assert.Equal(1f, FadeScreen.Instance.FadeImage.color.a);
            Run("90");
            Assert.Equal(0f, FadeScreen.Instance.FadeImage.color.a);
            Run("80");
            Assert.True(LevelAnim.InProgress);
            Assert.True(Location("lighthouse_2").transform.Find("Piece0").gameObject.activeSelf);
        }
    }
}
