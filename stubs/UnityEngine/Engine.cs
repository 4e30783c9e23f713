// Stand-in for the Unity engine: the frame loop, game time and coroutines. Each frame runs Start
// for new behaviours, then Update, then resumes the coroutines whose wait is over. Time advances
// by a fixed step a frame, so every run is repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public double until;
            public bool stopped;
        }

        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static List<Routine> routines = new List<Routine>();

        public static void Reset()
        {
            behaviours.Clear();
            routines.Clear();
            Time.frameCount = 0;
        }

        public static void Log(string text)
        {
            Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviour.started = false;
            behaviours.Add(behaviour);
            // Awake runs at once, even on an inactive object; Unity delays Awake until the object
            // is active.
            behaviour.SendMessage("Awake");
        }

        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.SendMessage("Start");
                }
            }
            // Update, like Start above, reaches every registered behaviour whether or not its
            // object is active, while Unity skips behaviours on inactive objects.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                behaviour.SendMessage("Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.stopped && IsWaitOver(routine))
                {
                    Resume(routine);
                }
            }
        }

        // Runs the coroutine at once up to its first yield, as Unity does.
        internal static void StartCoroutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, name = name, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Routine routine in routines)
            {
                if (routine.owner == owner && routine.name == name)
                {
                    routine.stopped = true;
                }
            }
            routines.RemoveAll(routine => routine.stopped);
        }

        private static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext() || routine.stopped)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = Time.frameCount;
            if (routine.body.Current is WaitForSeconds wait)
            {
                routine.until = Time.now + wait.seconds;
            }
        }

        private static bool IsWaitOver(Routine routine)
        {
            if (routine.frame == Time.frameCount)
            {
                return false;
            }
            if (routine.body.Current is WaitForSeconds)
            {
                return Time.now >= routine.until - 0.0001;
            }
            if (routine.body.Current is WaitUntil until)
            {
                return until.predicate();
            }
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is a writable field here; Unity's deltaTime is read-only and measured each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        internal static int frameCount;

        internal static double now
        {
            get { return frameCount * (double)deltaTime; }
        }

        public static float time
        {
            get { return (float)now; }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
