/*
 * Checks the FpsIndicator text and its colour against the rate set by the fps command. It also
 * checks that a tap near the top right corner hides and shows the text, while a tap at the top
 * centre does not.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FpsTests : SceneTest
    {
        private GUIText Text
        {
            get { return Find("FpsIndicator").GetComponent<GUIText>(); }
        }

        [Fact]
        public void TheFrameRateShowsInItsColourAndATapOnTheCornerTogglesIt()
        {
            // At the default 60 frames a second the text reads 60.00 FPS in cyan, and each later
            // rate is held for a second before it is read.
            Run("wait 1");
            Assert.Equal("60.00 FPS", Text.text);
            Assert.Equal(Color.cyan, Text.material.color);
            Run("fps 20", "wait 1");
            Assert.Equal("20.00 FPS", Text.text);
            Assert.Equal(Color.yellow, Text.material.color);
            Run("fps 5", "wait 1");
            Assert.Equal(Color.red, Text.material.color);
            Run("fps 40", "wait 1");
            Assert.Equal(Color.green, Text.material.color);

            // A tap at (1200, 10) turns the text off and a second one brings it back, while a tap
            // at (640, 10) in between leaves it empty.
            Run("tap 1200 10", "wait 0.5");
            Assert.Equal(string.Empty, Text.text);
            Run("tap 640 10", "wait 0.5");
            Assert.Equal(string.Empty, Text.text);
            Run("tap 1200 10", "wait 0.5");
            Assert.Equal("40.00 FPS", Text.text);
        }

        [Fact]
        public void EachColourStartsAQuarterBelowItsRate()
        {
            // The colour bands start 0.25 below 60, 30 and 10: 59.8 stays cyan and 59.7 turns
            // green, 29.7 turns yellow, and 9.7 turns red.
            Color ColourAt(string rate)
            {
                Run("fps " + rate, "wait 2");
                return Text.material.color;
            }

            Assert.Equal(Color.cyan, ColourAt("59.8"));
            Assert.Equal(Color.green, ColourAt("59.7"));
            Assert.Equal(Color.green, ColourAt("29.8"));
            Assert.Equal(Color.yellow, ColourAt("29.7"));
            Assert.Equal(Color.yellow, ColourAt("9.8"));
            Assert.Equal(Color.red, ColourAt("9.7"));
        }
    }
}
