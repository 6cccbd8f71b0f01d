/*
 * Checks sharing the photo to Twitter and Facebook. Each share button raises a Confirm alert, the
 * alert command answers it, and the tweet or post reports the captured photo's size in bytes. The
 * constructor tracks marker 1, presses start and captures a photo, so PhotoPath exists. The
 * network state, an empty photo file and direct calls on SocialController cover the refusals and
 * the sign-in answers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests : SceneTest
    {
        /// <summary>
        /// Both texts are matched in full inside the printed lines, so any change to either one
        /// breaks the tests that use it.
        /// </summary>
        private const string TweetMessage = "Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app #DorroTorP1";
        private const string PostMessage = "Explore the world's ultimate aero car on your smartphone or tablet with the DorroTor P1 app for iOS and Android.";

        public SocialTests()
        {
            Run("marker 1 TRACKED", "ui GetStartedButtonClicked", "ui ReadyForPhotoCapture", "wait 0.1");
        }

        [Fact]
        public void SharingOnTwitterAsksThenTweetsThePhoto()
        {
            // OK initialises Twitter but prints no tweet line yet; the tweet and its success
            // alert, which is the last line, come within the next half second.
            string[] asked = Run("ui PhotoTwitterButtonClicked");
            string[] answered = Run("alert OK");
            string[] tweeted = Run("wait 0.5");

            Assert.Equal(new[] { "[audio] Tap", "[etcetera] alert \"Confirm\": Do you want the DorroTor P1 app to upload the photo to Twitter? [OK] [Cancel]" }, asked);
            Assert.Contains("[twitter] initialised", answered);
            Assert.DoesNotContain(answered, line => line.StartsWith("[twitter] tweet"));
            // The byte count is read from the file when the test runs, so it follows whatever the
            // capture wrote.
            Assert.Contains("[twitter] tweet \"" + TweetMessage + "\" with an image of " + new FileInfo(PhotoPath).Length + " bytes", tweeted);
            Assert.Equal("[etcetera] alert \"Tweet Successful\": Your photo was successfully tweeted. [OK]", tweeted.Last());
        }

        [Fact]
        public void CancellingTheQuestionTweetsNothing()
        {
            Run("ui PhotoTwitterButtonClicked");

            // Cancel leaves nothing printed, even after a second of waiting.
            Assert.Empty(Run("alert Cancel", "wait 1"));

            // A question declined by Cancel or by the back key leaves nothing for a later alert's OK.
            Run("ui PhotoFacebookButtonClicked", "cancel", "net off", "ui PhotoTwitterButtonClicked");

            // With the network off, the Twitter button raises the one-button Connectivity Required
            // alert, and answering it OK must print nothing.
            Assert.Empty(Run("alert OK", "wait 1"));
        }

        [Fact]
        public void SharingOnFacebookAsksThenPostsThePhoto()
        {
            string[] asked = Run("ui PhotoFacebookButtonClicked");
            // Unlike Twitter, the Facebook post and its success alert come in the same Run as OK,
            // with no wait.
            string[] answered = Run("alert OK");

            Assert.Contains("[etcetera] alert \"Confirm\": Do you want the DorroTor P1 app to upload the photo to Facebook? [OK] [Cancel]", asked);
            Assert.Contains("[facebook] post \"" + PostMessage + "\" with an image of " + new FileInfo(PhotoPath).Length + " bytes", answered);
            Assert.Contains("[etcetera] alert \"Post Successful\": Your photo was successfully posted to Facebook. [OK]", answered);
        }

        [Fact]
        public void WithoutAConnectionNothingIsAskedOrPosted()
        {
            // Both buttons still play the tap sound, and each one gets the connectivity alert
            // instead of a Confirm question.
            string[] lines = Run("net off", "ui PhotoTwitterButtonClicked", "ui PhotoFacebookButtonClicked");
            string connectivityRequired = "[etcetera] alert \"Connectivity Required\": This action requires internet connectivity. Please connect to the internet and try again. [OK]";

            Assert.Equal(new[] { "[audio] Tap", connectivityRequired, "[audio] Tap", connectivityRequired }, lines);
        }

        [Fact]
        public void AFailedTweetOrPostIsAlerted()
        {
            // Overwriting the captured photo with zero bytes makes both uploads refuse, and the
            // tweet failure alert is the last line after a second.
            File.WriteAllBytes(PhotoPath, new byte[0]);

            string[] tweeted = Run("ui PhotoTwitterButtonClicked", "alert OK", "wait 1");
            string[] posted = Run("ui PhotoFacebookButtonClicked", "alert OK");

            Assert.Contains("[twitter] tweet refused: the image is empty", tweeted);
            Assert.Equal("[etcetera] alert \"Tweet Failed\": Sorry, your tweet was unsuccessful. Please try again later. [OK]", tweeted.Last());
            Assert.Contains("[facebook] post refused: the image is empty", posted);
            Assert.Contains("[etcetera] alert \"Post Failed\": Sorry, your Facebook post failed. Please try again later. [OK]", posted);
        }

        [Fact]
        public void TheSocialCallsAnswerFromTheSignIn()
        {
            // SocialController is called directly, without the UI: login and logout set the state
            // as asked, and InitTwitter leaves Twitter signed in.
            SocialController social = Scene.SocialController;

            social.LoginTwitter();
            Assert.True(social.IsLoggedInTwitter());
            social.LogoutTwitter();
            Assert.False(social.IsLoggedInTwitter());
            social.InitTwitter();
            Assert.True(social.IsLoggedInTwitter());

            social.LogoutFacebook();
            Assert.False(social.IsLoggedInFacebook());
            int start = Engine.Lines.Count;
            // Only the lines printed from here on are searched, and LoginFacebook must not print
            // any alert.
            social.LoginFacebook();
            Assert.True(social.IsLoggedInFacebook());
            Assert.DoesNotContain(Engine.Lines.Skip(start), line => line.StartsWith("[etcetera] alert"));
            social.InitFacebook();
            Assert.Contains("[facebook] initialised", Engine.Lines);
        }
    }
}
