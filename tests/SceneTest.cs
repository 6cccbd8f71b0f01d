using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test loads the player's scene with a new data folder and gives it the player's commands.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly Scene Scene;

        protected SceneTest()
        {
            Engine.Reset();
            Scene = Scene.Load(Directory.CreateTempSubdirectory("p1-test-").FullName);
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }

        /// <summary>
        /// The photo last taken.
        /// </summary>
        protected static string PhotoPath
        {
            get { return Path.Combine(Application.persistentDataPath, ScreenshotController.ScreenshotFilename); }
        }

        /// <summary>
        /// Runs the commands and returns what they printed.
        /// </summary>
        protected string[] Run(params string[] commands)
        {
            int start = Engine.Lines.Count;

            foreach (string command in commands)
            {
                Program.Run(Scene, command);
            }

            return Engine.Lines.Skip(start).ToArray();
        }

        /// <summary>
        /// The P1's airflow segments with their renderers on.
        /// </summary>
        protected string[] VisibleSegments()
        {
            return Scene.CarController.P1Controller.gameObject.Hierarchy()
                .Where(obj => obj.name.StartsWith("Gear") && obj.renderer.enabled)
                .Select(obj => obj.name)
                .ToArray();
        }

        protected static GameObject Find(string name)
        {
            return Engine.SceneObjects().First(obj => obj.name == name);
        }
    }
}
