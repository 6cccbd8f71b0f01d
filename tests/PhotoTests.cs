/*
 * Checks the photo flow driven by UI commands: the tap, the camera click, capturing a screenshot
 * file into the data folder, showing it on the screenshot plane, saving a copy into a Gallery
 * folder, and closing. Each test begins with marker 1 tracked and the start button pressed. The
 * lines printed by each step are compared, along with the state of the plane, the camera and the
 * files.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhotoTests : SceneTest
    {
        public PhotoTests()
        {
            Run("marker 1 TRACKED", "ui GetStartedButtonClicked");
        }

        [Fact]
        public void APhotoIsCapturedThenShownOnThePlaneWithTrackingSoundsMuted()
        {
            // The tap sound comes at once and the camera click within the next 0.05 seconds, each
            // in its own Run so the two can be told apart.
            string[] tapped = Run("ui PhotoButtonClicked");
            string[] clicked = Run("wait 0.05");
            string[] captured = Run("ui ReadyForPhotoCapture", "wait 0.1");
            string[] shown = Run("ui ReadyForPhotoDisplay", "wait 0.1");
            MeshRenderer plane = Scene.ScreenshotController.ScreenshotPlane;
            Camera screenshotCamera = Scene.ScreenshotController.ScreenshotCamera.camera;

            Assert.Equal(new[] { "[audio] Tap" }, tapped);
            Assert.Equal(new[] { "[audio] CameraClick" }, clicked);
            // The progress dialog is the first line that the capture prints.
            Assert.Equal("[etcetera] progress dialog \"Preparing Photo\": This will only take a second.", captured[0]);
            // The filename pattern allows one or two digits in its last field.
            Assert.Matches(new Regex(@"^DorroTor_P1_\d\d-\d\d-\d\d_\d\d\.\d\d\.\d\d?\.png$"), ScreenshotController.ScreenshotFilename);
            Assert.True(File.Exists(PhotoPath));
            Assert.Contains("[scaleform] root.didCapturePhotoFromUnity()", captured);
            Assert.Contains("[etcetera] progress dialog hidden", shown);
            Assert.True(plane.gameObject.activeInHierarchy && screenshotCamera.gameObject.activeInHierarchy);
            // The orthographic size of 360 is half the 720-pixel screen height from Application,
            // and the plane's texture matches the 1280 x 720 screen.
            Assert.Equal(360, screenshotCamera.orthographicSize);
            Assert.Equal(new Vector3(0, 36, 0), plane.transform.localPosition);
            Assert.Equal(new Vector3(944, 0, 531), plane.transform.localScale);
            Assert.Equal(1280, plane.material.mainTexture.width);
            Assert.Equal(720, plane.material.mainTexture.height);
            // While the photo is shown, losing marker 1 prints only the locate-target call and no
            // Pop sound, unlike after closing.
            Assert.Equal(new[] { "[scaleform] root.showLocateTargetViewFromUnity()" }, Run("marker 1 NOT_FOUND"));
        }

        [Fact]
        public void ACaptureWaitsForItsFileAndEndsWhenTheFileNeverComes()
        {
            // With no frame-rate cap, the written-screenshot line must still come strictly before
            // didCapturePhotoFromUnity in the printed lines.
            Application.targetFrameRate = -1;
            string[] unlimited = Run("ui ReadyForPhotoCapture", "wait 0.1");
            // The file at PhotoPath is deleted before any wait, and the capture still reports
            // didCapturePhotoFromUnity within 4.1 seconds, after which display still works.
            Run("ui ReadyForPhotoCapture");
            File.Delete(PhotoPath);
            string[] waited = Run("wait 4.1");

            int captured = Array.IndexOf(unlimited, "[scaleform] root.didCapturePhotoFromUnity()");
            Assert.InRange(Array.FindIndex(unlimited, line => line.StartsWith("[screen] screenshot written")), 0, captured - 1);
            Assert.Contains("[scaleform] root.didCapturePhotoFromUnity()", waited);
            Assert.Contains("[etcetera] progress dialog hidden", Run("ui ReadyForPhotoDisplay", "wait 0.1"));
        }

        [Fact]
        public void SavingCopiesThePhotoIntoTheGalleryUnderTheAppTitle()
        {
            // Saving before any capture prints the problem toast.
            string[] withoutPhoto = Run("ui PhotoSaveButtonClicked", "wait 0.1");
            Run("ui ReadyForPhotoCapture", "wait 0.1");
            string[] tapped = Run("ui PhotoSaveButtonClicked");
            string[] saved = Run("wait 0.1");
            string[] gallery = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery"));

            Assert.Contains("[etcetera] toast: There was a problem with saving your photo. Please try again later.", withoutPhoto);
            Assert.Equal(new[] { "[audio] Tap" }, tapped);
            Assert.Contains("[etcetera] toast: The photo was successfully saved to your gallery.", saved);
            // The single gallery file is named with a four-digit year and spaces, unlike the
            // captured file's pattern, and its bytes equal the captured photo's.
            Assert.Matches(new Regex(@"/DorroTor P1 \d{4}-\d\d-\d\d \d\d\.\d\d\.\d\d\.png$"), Assert.Single(gallery));
            Assert.Equal(File.ReadAllBytes(PhotoPath), File.ReadAllBytes(gallery[0]));
        }

        [Fact]
        public void ClosingHidesThePhotoAfterADelayAndUnmutesTrackingSounds()
        {
            // The photo is captured and displayed first, so the plane holds a texture to release.
            Run("ui ReadyForPhotoCapture", "wait 0.1", "ui ReadyForPhotoDisplay", "wait 0.1");
            MeshRenderer plane = Scene.ScreenshotController.ScreenshotPlane;
            Texture photo = plane.material.mainTexture;

            // Closing answers with just the tap sound, and the plane stays active until some time
            // within the next 0.3 seconds.
            Assert.Equal(new[] { "[audio] Tap" }, Run("ui PhotoCloseButtonClicked"));
            Assert.True(plane.gameObject.activeInHierarchy);
            Run("wait 0.3");
            Assert.False(plane.gameObject.activeInHierarchy);
            Assert.False(Scene.ScreenshotController.ScreenshotCamera.activeInHierarchy);
            Assert.Null(plane.material.mainTexture);
            // This relies on the texture's conversion to bool, which UnityEngine makes false once
            // an object is destroyed.
            Assert.False(photo);
            // After closing, losing the marker plays the Pop sound again.
            Assert.Contains("[audio] Pop", Run("marker 1 NOT_FOUND"));
        }
    }
}
