/*
 * Drives the loaded scene from standard input as a scripted user. Main makes a fresh temporary
 * folder for the app's data, loads the scene into it, then passes each input line to Run until
 * input ends. Run splits the line into words, and Command dispatches on the first word to the UI
 * manager, a marker, the engine's key, touch and frame calls, the network flag or the alert
 * plug-in. Run advances one frame only when the command was both read and accepted. Show prints
 * the visible state of the active objects so the host can check it from outside.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: loads the scene, then reads one command a line and turns it into what the user
    /// does. Every command is followed by one frame.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Each run gets a new directory with a random name under the system temp folder, so
            // files saved by an earlier run, such as gallery images, are not seen.
            string dataFolder = Directory.CreateTempSubdirectory("p1-").FullName;
            // Printed so that the host can find the files the app writes there.
            Engine.Print("player", "data folder " + dataFolder);
            Scene scene = Scene.Load(dataFolder);
            string line;

            // ReadLine gives null only at the end of input, which ends the program; an empty line
            // is not null and still goes to Run.
            while ((line = Console.ReadLine()) != null)
            {
                Run(scene, line);
            }
        }

        public static void Run(Scene scene, string line)
        {
            // Dropping empty entries lets words be separated by any run of spaces; a tab is not a
            // separator, so "key\tA" stays one word.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            if (words.Length == 0)
            {
                return;
            }

            try
            {
                // An unknown command word, or a command whose target refuses it, prints "cannot
                // do" and returns before the frame, so a rejected command does not advance time.
                if (!Command(scene, words))
                {
                    Engine.Print("player", "cannot do: " + line);
                    return;
                }
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
            {
                // Bad numbers and unknown enum names (ArgumentException) land here, as do missing
                // words or a marker number other than 1 or 2 (IndexOutOfRangeException); like a
                // rejected command, they get no frame.
                Engine.Print("player", "cannot read: " + line);
                return;
            }

            Engine.Frame();
        }

        private static bool Command(Scene scene, string[] words)
        {
            switch (words[0])
            {
                case "ui":
                    // "ui NAME [n]" passes n, or 0 when it is absent, so "ui Close" calls
                    // CallFromScaleform("Close", 0); a null Manager or a false result from the
                    // call shows as "cannot do".
                    return scene.GuiController.Manager != null && scene.GuiController.Manager.CallFromScaleform(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                case "marker":
                    // Marker numbers are 1-based: "marker 2 Tracked" changes ImageTargets[1]. The
                    // status must name a TrackableBehaviour.Status member exactly, because this
                    // Enum.Parse overload is case-sensitive; a number is also accepted as the
                    // member's value.
                    scene.ImageTargets[int.Parse(words[1]) - 1].GetComponent<TrackableBehaviour>().ChangeStatus(Enum.Parse<TrackableBehaviour.Status>(words[2]));
                    return true;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                    return true;
                case "tap":
                    // Invariant culture makes "tap 0.5 0.25" parse with a decimal point on any
                    // machine locale.
                    Engine.Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    return true;
                case "alert":
                    // The remaining words are rejoined with single spaces, so "alert Not   now"
                    // matches a button labelled "Not now"; with no words left the label is empty.
                    return EtceteraAndroidManager.ClickAlertButton(string.Join(" ", words.Skip(1)));
                case "cancel":
                    return EtceteraAndroidManager.CancelAlert();
                case "net":
                    // Any word other than "on" or "off" throws FormatException and is reported as
                    // "cannot read".
                    Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork
                                                     : words[1] == "off" ? NetworkReachability.NotReachable : throw new FormatException();
                    return true;
                case "fps":
                    float rate = float.Parse(words[1], CultureInfo.InvariantCulture);
                    // Zero, negative and NaN rates are rejected, since wait multiplies by this
                    // rate.
                    Engine.FramesPerSecond = rate > 0 ? rate : throw new FormatException();
                    return true;
                case "wait":
                    // frames = round(seconds × rate), with midpoints rounded to even. At 30 fps,
                    // "wait 0.5" gives 15: the loop runs frames 1 to 14 and Run adds the 15th.
                    // "wait 0" or a negative time still gets Run's single frame.
                    int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * Engine.FramesPerSecond);
                    for (int frame = 1; frame < frames; frame++)
                    {
                        Engine.Frame();
                    }

                    return true;
                case "show":
                    Show();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// What is on screen: cameras, objects with enabled renderers, playing clips, GUI texts.
        /// </summary>
        private static void Show()
        {
            // activeInHierarchy also skips the children of an inactive parent.
            foreach (GameObject obj in Engine.SceneObjects().Where(o => o.activeInHierarchy))
            {
                if (obj.camera != null && obj.camera.enabled)
                {
                    Engine.Print("show", "camera " + obj.name + " at " + obj.transform.position);
                }

                if (obj.renderer != null && obj.renderer.enabled)
                {
                    Material material = obj.renderer.material;
                    // The fade scale is printed only when its y is not 1, so the output flags a
                    // fade that is under way.
                    Vector2 fadeScale = material.GetTextureScale("_FadeTex");
                    Engine.Print("show", obj.name + " visible"
                                 + (material.mainTexture ? ", texture " + material.mainTexture.width + "x" + material.mainTexture.height : string.Empty)
                                 + (fadeScale.y != 1 ? ", _FadeTex scale " + fadeScale : string.Empty));
                }

                // Enumerating an Animation yields its clip states; only the states that report
                // IsPlaying are printed.
                foreach (AnimationState state in obj.animation == null ? Enumerable.Empty<AnimationState>() : obj.animation.Cast<AnimationState>().Where(s => obj.animation.IsPlaying(s.name)))
                {
                    Engine.Print("show", obj.name + " plays " + state.name);
                }

                GUIText guiText = obj.GetComponent<GUIText>();
                if (guiText != null)
                {
                    Engine.Print("show", obj.name + " text \"" + guiText.text + "\" in " + guiText.material.color);
                }
            }
        }
    }
}
