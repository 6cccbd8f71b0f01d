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

        protected static GameObject Find(string name)
        {
            return Engine.SceneObjects().First(obj => obj.name == name);
        }
    }
}
