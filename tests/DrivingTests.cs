/*
 * Checks how the driving mode and airflow stage UI commands move the P1's spoiler and switch its
 * Gear segments. It compares the lines each Run prints with the segments that VisibleSegments
 * reports. The constructor tracks marker 1 and presses the start button, so each test begins in
 * mode 0 at stage 0 with the spoiler parked. The timing tests step simulated time with wait
 * commands, so they can see the two legs of a parked-to-race move happen in order.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DrivingTests : SceneTest
    {
        public DrivingTests()
        {
            // Every test in the class starts after these two commands, and later Run calls return
            // only the lines printed from then on.
            Run("marker 1 TRACKED", "ui GetStartedButtonClicked");
        }

        /// <summary>
        /// Reads the _FadeTex scale of a segment's material. In the first test, the segment that
        /// played Fade Out Anim has y 0.1 and the one that played Fade In Anim has y -0.1.
        /// </summary>
        private Vector2 FadeScale(string segment)
        {
            return Find(segment).renderer.material.GetTextureScale("_FadeTex");
        }

        [Fact]
        public void AnAirflowStageShowsItsSegmentsAndMovesTheSpoilerInRoadMode()
        {
            // Raising the stage to 2 in mode 0 from a parked spoiler prints one tap sound, then
            // the spoiler crossfade to road, then two segment fades.
            string[] raised = Run("ui AirflowSliderValueChanged 2");
            string[] segments = VisibleSegments();
            string[] parked = Run("ui AirflowSliderValueChanged 0");

            // Assert.Equal on arrays compares element by element, so the order of the sound, the
            // crossfade and the fades is part of what is checked.
            Assert.Equal(new[] { "[audio] Tap", "[animation] P1Body crossfade parkedToRoad", "[animation] Gear2Road play Fade Out Anim", "[animation] Gear3Road play Fade In Anim" }, raised);
            Assert.Equal(new[] { "Gear2Road", "Gear3Road" }, segments);
            Assert.Equal(new Vector2(1, 0.1F), FadeScale("Gear2Road"));
            Assert.Equal(new Vector2(1, -0.1F), FadeScale("Gear3Road"));
            // Returning to stage 0 parks the spoiler and prints no segment animation, yet
            // VisibleSegments is empty afterwards.
            Assert.Equal(new[] { "[audio] Tap", "[animation] P1Body crossfade roadToParked" }, parked);
            Assert.Empty(VisibleSegments());
        }

        [Fact]
        public void ADrivingModeMovesTheSpoilerAndShowsThatModesSegments()
        {
            // Stage 1 is set first so the spoiler is already at road, and switching to mode 1 then
            // needs only the single roadToRace leg plus the race segment for that stage.
            Run("ui AirflowSliderValueChanged 1");
            string[] race = Run("ui DrivingModeChanged 1");
            string[] raceSegments = VisibleSegments();
            string[] road = Run("ui DrivingModeChanged 0");

            Assert.Equal(new[] { "[audio] Tap", "[animation] P1Body crossfade roadToRace", "[animation] Gear2Race play Fade In Anim" }, race);
            Assert.Equal(new[] { "Gear2Race" }, raceSegments);
            Assert.Equal(new[] { "[audio] Tap", "[animation] P1Body crossfade raceToRoad", "[animation] Gear2Road play Fade In Anim" }, road);
            Assert.Equal(new[] { "Gear2Road" }, VisibleSegments());
        }

        [Fact]
        public void ParkedToRaceGoesThroughRoadAndRaceToParkedBackThroughRoad()
        {
            // From stage 0 in mode 0, switching to mode 1 prints parkedToRoad at once and
            // roadToRace after more than 1.7 and at most 1.8 seconds, so the first wait stops just
            // short of the second leg.
            string[] toRoad = Run("ui DrivingModeChanged 1", "wait 1.7");
            string[] toRace = Run("wait 0.1");
            Run("wait 1");
            // The way back mirrors this: raceToRoad comes at once and roadToParked after more than
            // 1.6 and at most 1.7 seconds.
            string[] backToRoad = Run("ui DrivingModeChanged 0", "wait 1.6");
            string[] toParked = Run("wait 0.1");

            Assert.Contains("[animation] P1Body crossfade parkedToRoad", toRoad);
            Assert.DoesNotContain("[animation] P1Body crossfade roadToRace", toRoad);
            Assert.Equal(new[] { "[animation] P1Body crossfade roadToRace" }, toRace);
            Assert.Contains("[animation] P1Body crossfade raceToRoad", backToRoad);
            Assert.DoesNotContain("[animation] P1Body crossfade roadToParked", backToRoad);
            Assert.Equal(new[] { "[animation] P1Body crossfade roadToParked" }, toParked);
        }

        [Fact]
        public void TheSecondLegIsDroppedWhenTheModeChangesMeanwhile()
        {
            // Switching back to mode 0 one second in, before the roadToRace leg is due, leaves no
            // race leg at all, even with three more seconds run.
            string[] lines = Run("ui DrivingModeChanged 1", "wait 1", "ui DrivingModeChanged 0", "wait 3");

            Assert.DoesNotContain("[animation] P1Body crossfade roadToRace", lines);
            // Counting makes a repeated roadToParked fail the test, which Contains would accept.
            Assert.Equal(1, lines.Count(line => line == "[animation] P1Body crossfade roadToParked"));
        }

        [Fact]
        public void TheAltSegmentsShowAtStagesThreeAndFourInBothModes()
        {
            // At stage 4 in mode 0 both the Road and Alt segments of gears 4 and 5 are lit, and
            // Gear4Alt's fade scale has y 0.1.
            Run("ui AirflowSliderValueChanged 4");
            string[] roadStageFour = VisibleSegments();
            Vector2 stageFourAltScale = FadeScale("Gear4Alt");
            // The three-second wait lets both legs of the mode change finish, so the stage change
            // that follows prints no P1Body crossfade.
            Run("ui DrivingModeChanged 1", "wait 3");
            string[] raceStageThree = Run("ui AirflowSliderValueChanged 3");

            Assert.Equal(new[] { "Gear4Road", "Gear4Alt", "Gear5Road", "Gear5Alt" }, roadStageFour);
            Assert.Equal(new Vector2(1, 0.1F), stageFourAltScale);
            Assert.Equal(new[] { "Gear3Race", "Gear4Race", "Gear4Alt" }, VisibleSegments());
            Assert.Equal(new Vector2(1, -0.1F), FadeScale("Gear4Alt"));
            Assert.DoesNotContain(raceStageThree, line => line.Contains("P1Body"));
        }

        [Fact]
        public void StagesNeverMoveTheSpoilerInRaceMode()
        {
            // Once in mode 1, stage changes never touch the spoiler, and returning to stage 0
            // leaves no segment lit.
            Run("ui DrivingModeChanged 1", "wait 3");

            Assert.DoesNotContain(Run("ui AirflowSliderValueChanged 2", "ui AirflowSliderValueChanged 0", "wait 3"), line => line.Contains("P1Body"));
            Assert.Empty(VisibleSegments());
        }

        [Fact]
        public void RepeatingTheCurrentModeOrStageChangesNothing()
        {
            // Stage 2 is set here, and mode 0 is the mode the constructor leaves, so both repeats
            // below only play the tap sound.
            Run("ui AirflowSliderValueChanged 2");

            Assert.Equal(new[] { "[audio] Tap" }, Run("ui AirflowSliderValueChanged 2"));
            Assert.Equal(new[] { "[audio] Tap" }, Run("ui DrivingModeChanged 0"));
        }
    }
}
