// Stand-in for the vector-UI middleware (namespace Scaleform) and the player of Main.swf: movies
// are created and draw nothing; a call into a movie is printed, and the movie's own calls
// (registering itself, its buttons) come by name, from the manager and from the host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scaleform.GFx;
using UnityEngine;

namespace Scaleform
{
    public class SFMovieCreationParams
    {
        public readonly string MovieName;

        public SFMovieCreationParams(string movieName)
        {
            MovieName = movieName;
        }
    }

    public class SFManager
    {
        private readonly List<Movie> newMovies = new List<Movie>();

        internal Movie FocusedMovie;

        internal void Add(Movie movie)
        {
            newMovies.Add(movie);
        }

        /// <summary>
        /// A movie created since the last advance runs its first frame: its script hands the root
        /// to RegisterMovieRefFromScaleform.
        /// </summary>
        public void Advance(float deltaTime)
        {
            foreach (Movie movie in newMovies.ToList())
            {
                newMovies.Remove(movie);
                Engine.Print("scaleform", movie.Name + " registered");
                CallMovieMethod(movie, "RegisterMovieRefFromScaleform", new Value("root", movie.MovieID));
            }
        }

        /// <summary>
        /// For the host: what a button of the focused movie calls, NAMEFromScaleform(int). False when
        /// no movie has such a method.
        /// </summary>
        public bool CallFromScaleform(string name, int value)
        {
            return FocusedMovie != null && CallMovieMethod(FocusedMovie, name + "FromScaleform", value);
        }

        private static bool CallMovieMethod(Movie movie, string methodName, object argument)
        {
            MethodInfo method = movie.GetType().GetMethod(methodName, new[] { argument.GetType() });

            if (method == null)
            {
                return false;
            }

            Engine.Guard(() => method.Invoke(movie, new[] { argument }));
            return true;
        }
    }

    /// <summary>
    /// The UI camera: makes the manager in Start and advances it in Update.
    /// </summary>
    public class SFCamera : MonoBehaviour
    {
        protected SFManager SFMgr;

        public void Start()
        {
            SFMgr = new SFManager();
        }

        public void Update()
        {
            SFMgr.Advance(Time.deltaTime);
        }

        public SFMovieCreationParams CreateMovieCreationParams(string swfName)
        {
            return new SFMovieCreationParams(swfName);
        }

        /// <summary>
        /// The native renderer draws the movies at the end of each frame; there is none here.
        /// </summary>
        private IEnumerator CallPluginAtEndOfFrames()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}

namespace Scaleform.GFx
{
    public class Value
    {
        private readonly object value;

        public Value(object value, long movieId)
        {
            this.value = value;
            MovieID = movieId;
        }

        public long MovieID { get; private set; }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public class Movie
    {
        private static long lastMovieId;
        private readonly SFManager manager;

        public Movie(SFManager manager, SFMovieCreationParams creationParams)
        {
            this.manager = manager;
            Name = creationParams.MovieName;
            MovieID = ++lastMovieId;
            manager.Add(this);
            Engine.Print("scaleform", Name + " created");
        }

        public string Name { get; private set; }
        public long MovieID { get; private set; }

        public void SetFocus(bool focus)
        {
            manager.FocusedMovie = focus ? this : null;
        }

        /// <summary>
        /// Calls a function of the movie's script, printed as the call.
        /// </summary>
        public void Invoke(string methodName, Value[] arguments, int count)
        {
            string values = arguments == null ? string.Empty : string.Join(", ", arguments.Take(count));
            Engine.Print("scaleform", methodName + "(" + values + ")");
        }
    }
}
