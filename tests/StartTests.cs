/*
 * Checks the state after the scene loads and a second passes. The UI is created and configured in
 * order, the screen never sleeps, the frame rate is 60, the AR camera container sits at 1000 on
 * each axis and the image target renderers are off. An unknown command is answered with a
 * cannot-do line.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void StartsWithTheUiConfiguredAndBothMarkersLost()
        {
            string[] lines = Run("wait 1", "show", "foo");

            Assert.Contains("[scaleform] Main.swf created", Engine.Lines);
            // These checks search all of Engine.Lines, not only this Run's, because the scene load
            // may print the creation and setup lines.
            Assert.True(Engine.Lines.IndexOf("[scaleform] Main.swf registered") < Engine.Lines.IndexOf("[scaleform] root.configFromUnity()"));
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(new Vector3(1000, 1000, 1000), Scene.ArCameraContainer.transform.localPosition);
            Assert.All(Scene.ImageTargets, target => Assert.False(target.renderer.enabled));
            Assert.Contains("[show] camera ARCamera at (1000.0, 1000.0, 1000.0)", lines);
            Assert.Contains("[show] FpsIndicator text \"60.00 FPS\" in RGBA(0.000, 1.000, 1.000, 1.000)", lines);
            // The unknown command foo is answered last.
            Assert.Equal("[player] cannot do: foo", lines[lines.Length - 1]);
        }
    }
}
