/*
 * Drives the scene with text commands passed to Run, which returns the log lines the scene wrote,
 * and asserts on audio cues, scaleform view calls, marker renderer state and camera container
 * position. Tracking changes made before the get-started click log no audio or view line, so most
 * tests click it first. Marker numbers in commands count from 1, while Scene.ImageTargets counts
 * from 0.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TrackingTests : SceneTest
    {
        /// <summary>
        /// Whole log lines written when the scene asks the scaleform UI to switch views; tests
        /// compare complete lines against these.
        /// </summary>
        private const string ShowCarView = "[scaleform] root.showCarViewFromUnity()";
        private const string ShowLocateTargetView = "[scaleform] root.showLocateTargetViewFromUnity()";

        [Fact]
        public void GetStartedShowsTheLocateTargetViewUntilAMarkerIsTracked()
        {
            // With no marker tracked, get-started leads to the locate-target view; once marker 1
            // is tracked, the same click leads to the car view instead.
            string[] lost = Run("ui GetStartedButtonClicked");
            Run("marker 1 TRACKED");
            string[] tracked = Run("ui GetStartedButtonClicked");

            Assert.Contains("[audio] Tap", lost);
            Assert.Contains(ShowLocateTargetView, lost);
            Assert.Contains("[audio] Tap", tracked);
            Assert.Contains(ShowCarView, tracked);
            Assert.DoesNotContain(ShowLocateTargetView, tracked);
        }

        [Fact]
        public void MarkerChangesBuildTheCarOnceAndSwitchTheViewOnlyAfterGetStarted()
        {
            // Both events come before get-started, so neither may log audio or a view call; the P1
            // controller captured here must later be the same instance, which shows the car was
            // built once.
            string[] beforeGetStarted = Run("marker 1 TRACKED", "marker 1 NOT_FOUND");
            P1Controller p1 = Scene.CarController.P1Controller;
            Run("ui GetStartedButtonClicked");
            string[] gained = Run("marker 1 TRACKED");
            bool isMarkerShown = Scene.ImageTargets[0].renderer.enabled;
            Vector3 trackedPosition = Scene.ArCameraContainer.transform.localPosition;
            string[] lost = Run("marker 1 NOT_FOUND");

            Assert.Same(Scene.CarController.transform, p1.transform.parent);
            Assert.Same(p1, Scene.CarController.P1Controller);
            Assert.DoesNotContain(beforeGetStarted, line => line.StartsWith("[audio]") || line.Contains("View"));
            Assert.Equal(new[] { "[audio] Swoosh", ShowCarView }, gained);
            Assert.True(isMarkerShown);
            // Gaining tracking moves the camera container to the origin, and losing it parks the
            // container at (1000, 1000, 1000).
            Assert.Equal(Vector3.zero, trackedPosition);
            Assert.Equal(new[] { "[audio] Pop", ShowLocateTargetView }, lost);
            Assert.False(Scene.ImageTargets[0].renderer.enabled);
            Assert.Equal(new Vector3(1000, 1000, 1000), Scene.ArCameraContainer.transform.localPosition);
        }

        [Fact]
        public void ADetectedMarkerCountsAsTrackedAndAHiddenMarkerImageStaysOff()
        {
            Run("ui GetStartedButtonClicked");

            // DETECTED is handled like TRACKED and plays the gain sound and sets HasTracking, yet
            // this marker's renderer stays disabled.
            Assert.Contains("[audio] Swoosh", Run("marker 2 DETECTED"));
            Assert.True(Scene.ImageTargets[1].HasTracking);
            Assert.False(Scene.ImageTargets[1].renderer.enabled);
            Assert.Equal(Vector3.zero, Scene.ArCameraContainer.transform.localPosition);
        }

        [Fact]
        public void EscapeTogglesTheTrackingOfEachImageTarget()
        {
            Run("ui GetStartedButtonClicked");

            // The first press logs the gain sound and car view twice, and the second press logs
            // the loss sound and locate-target view twice.
            Assert.Equal(new[] { "[audio] Swoosh", ShowCarView, "[audio] Swoosh", ShowCarView }, Run("key Escape"));
            Assert.All(Scene.ImageTargets, target => Assert.True(target.HasTracking));
            Assert.Equal(new[] { "[audio] Pop", ShowLocateTargetView, "[audio] Pop", ShowLocateTargetView }, Run("key Escape"));
            Assert.Equal(new Vector3(1000, 1000, 1000), Scene.ArCameraContainer.transform.localPosition);
        }

        [Fact]
        public void AnImageTargetWithoutACameraContainerStillGainsAndLosesTracking()
        {
            // With the container reference cleared, the sound, view switch and HasTracking changes
            // must still happen.
            Scene.ImageTargets[0].ArCameraContainer = null;
            Run("ui GetStartedButtonClicked");

            Assert.Equal(new[] { "[audio] Swoosh", ShowCarView }, Run("marker 1 TRACKED"));
            Assert.True(Scene.ImageTargets[0].HasTracking);
            Assert.Equal(new[] { "[audio] Pop", ShowLocateTargetView }, Run("marker 1 NOT_FOUND"));
            Assert.False(Scene.ImageTargets[0].HasTracking);
        }

        [Fact]
        public void GetMarkerOpensTheMailComposer()
        {
            string[] lines = Run("ui GetMarkerButtonClicked");

            Assert.Contains("[audio] Tap", lines);
            // Only the start and end of the mail line are matched, so the body text between them
            // can change without failing the test.
            Assert.Contains(lines, line => line.StartsWith("[etcetera] mail composer to \"\", subject \"Get DorroTor P1 Marker\": - Send this email")
                                           && line.EndsWith("\\n\\nhttp://marker.example/p1-marker"));
        }
    }
}
