/*
 * Checks the tech view that replaces the P1: its opening and hotspot animations, the return to the
 * P1 with mode and stage kept, hotspot taps that pick features, and the underside sequence. The
 * constructor tracks marker 1, starts, sets mode 1 and stage 3, and waits three seconds so both
 * spoiler legs finish first. Taps are screen coordinates on the 1280 x 720 screen, and the chosen
 * feature is read from the printed featureSelectedFromUnity line.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TechViewTests : SceneTest
    {
        public TechViewTests()
        {
            Run("marker 1 TRACKED", "ui GetStartedButtonClicked", "ui DrivingModeChanged 1", "ui AirflowSliderValueChanged 3", "wait 3");
        }

        [Fact]
        public void TechViewReplacesTheP1WithTheTechViewAndItsHotspots()
        {
            // The controller is held before opening, so its bool conversion can show that it is
            // gone afterwards.
            P1Controller p1 = Scene.CarController.P1Controller;
            string[] opened = Run("ui TechViewButtonClicked");
            string[] flashing = Run("wait 1");

            Assert.Contains("[audio] Tap", opened);
            Assert.False(p1);
            // Both new controllers are parented under the car, checked by reference.
            Assert.Same(Scene.CarController.transform, Scene.CarController.TechViewController.transform.parent);
            Assert.Same(Scene.CarController.transform, Scene.CarController.HotspotsController.transform.parent);
            Assert.Contains("[animation] BrakesHotspot play Hotspot Fade In", opened);
            // The hotspot's flash follows its fade-in within a second.
            Assert.Contains("[animation] BrakesHotspot play Hotspot Flash", flashing);
        }

        [Fact]
        public void BackToP1BringsTheP1BackWithTheSavedModeAndStage()
        {
            // The P1 is fetched after the Run because it is a new controller, while the held
            // techView shows that the old view has gone.
            Run("ui TechViewButtonClicked", "wait 1");
            TechViewController techView = Scene.CarController.TechViewController;
            string[] lines = Run("ui BackToP1ButtonClicked", "wait 2");
            P1Controller p1 = Scene.CarController.P1Controller;

            Assert.Contains("[audio] Tap", lines);
            Assert.False(techView);
            Assert.Equal(P1Controller.DrivingModes.Race, p1.DrivingMode);
            Assert.Equal(P1Controller.AirflowStages.Stage3, p1.AirflowStage);
            Assert.Contains("[animation] P1Body crossfade roadToRace", lines);
            // These are the same stage 3 race segments that the driving tests expect.
            Assert.Equal(new[] { "Gear3Race", "Gear4Race", "Gear4Alt" }, VisibleSegments());
        }

        [Fact]
        public void AHotspotTapSelectsItsFeatureUntilTheFeatureViewsDismiss()
        {
            Run("ui TechViewButtonClicked", "wait 1");

            // The screen centre hits no hotspot and (496, 324) selects feature 0. While that
            // feature is open, (784, 468) selects nothing until FeatureViewsDidDismiss, after
            // which it selects feature 5.
            Assert.DoesNotContain(Run("tap 640 360"), line => line.Contains("featureSelected"));
            Assert.Contains("[scaleform] root.featureSelectedFromUnity(0)", Run("tap 496 324"));
            Assert.DoesNotContain(Run("tap 784 468"), line => line.Contains("featureSelected"));
            Run("ui FeatureViewsDidDismiss");
            Assert.Contains("[scaleform] root.featureSelectedFromUnity(5)", Run("tap 784 468"));
        }

        [Fact]
        public void HotspotsShownAgainWhileTheyFadeOutStayShown()
        {
            Run("ui TechViewButtonClicked", "wait 1");
            HotspotsController hotspots = Scene.CarController.HotspotsController;

            // Hotspots are hidden and shown again 0.2 seconds later, and a second on the brakes
            // hotspot is still active, so the earlier hide does not finish behind the later show.
            hotspots.ShowOrHideHotspots(false);
            Run("wait 0.2");
            hotspots.ShowOrHideHotspots(true);
            Run("wait 1");

            Assert.True(hotspots.BrakesHotspot.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheUndersideHotspotRunsTheUndersideSequenceInsteadOfAFeature()
        {
            Run("ui TechViewButtonClicked", "wait 1");
            HotspotsController hotspots = Scene.CarController.HotspotsController;
            GameObject airflow = Scene.CarController.TechViewController.Airflow;
            Animation techView = Scene.CarController.TechViewController.TechView.animation;
            AnimationState lid = techView["Take 001"];

            // The tap at (640, 252) fades the airflow in and selects no feature. By 0.6 seconds
            // the hotspots are hidden, and by 1.1 the lid clip Take 001 plays with Shadow Out.
            // Nothing plays on TechView over the next 10.8 seconds, then Take 001 plays again with
            // Shadow In.
            string[] tapped = Run("tap 640 252");
            Run("wait 0.6");
            bool wereHotspotsHidden = !hotspots.BrakesHotspot.gameObject.activeInHierarchy;
            bool wasAirflowShown = airflow.activeInHierarchy && airflow.renderer.enabled;
            string[] raised = Run("wait 0.5");
            string[] up = Run("wait 10.8");
            string[] lowered = Run("wait 0.2");
            // This is read 0.2 seconds after the second Take 001 starts, and it must lie within
            // 0.2 of the clip's length.
            float loweredFrom = lid.time;
            string[] done = Run("wait 4");

            Assert.DoesNotContain(tapped, line => line.Contains("featureSelected"));
            Assert.Contains("[animation] Airflow play Fade In Anim", tapped);
            Assert.True(wereHotspotsHidden);
            Assert.True(wasAirflowShown);
            Assert.Equal(new[] { "[animation] TechView play Take 001", "[animation] TechView play Shadow Out" }, raised);
            Assert.DoesNotContain(up, line => line.Contains("TechView"));
            Assert.Equal(new[] { "[animation] TechView play Take 001", "[animation] TechView play Shadow In" }, lowered);
            Assert.InRange(loweredFrom, lid.length - 0.2F, lid.length);
            Assert.False(techView.IsPlaying("Take 001"));
            // Four seconds later the lid clip has stopped, the airflow has faded out and been
            // deactivated, the hotspots are back, and (640, 432) selects feature 2.
            Assert.Contains("[animation] Airflow play Fade Out Anim", done);
            Assert.False(airflow.activeInHierarchy);
            Assert.True(hotspots.BrakesHotspot.gameObject.activeInHierarchy);
            Assert.Contains("[scaleform] root.featureSelectedFromUnity(2)", Run("tap 640 432"));
        }
    }
}
