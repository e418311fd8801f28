// Stand-in for the Unity engine: the player loop that the host (the player example, the tests)
// drives. It runs Awake, Start and Update, Invoke and coroutines, and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The length of one frame, in seconds of real time.</summary>
        public const float Frame = 0.02f;

        /// <summary>Builds the named scene's objects; called on each scene load.</summary>
        public static Action<string> sceneBuilder;

        /// <summary>Every object made since the last scene load and not destroyed then, in order.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(double due, MonoBehaviour owner, Action action)> timers = new List<(double, MonoBehaviour, Action)>();
        private static double time;
        internal static string activeScene, pendingScene;

        /// <summary>Starts the game afresh on that scene; PlayerPrefs are kept in prefsFile, or in memory when it is null.</summary>
        public static void Begin(string scene, string prefsFile)
        {
            objects.ForEach(go => go.markedDestroyed = true);
            timers.Clear();
            Time.timeScale = 1;
            PlayerPrefs.Load(prefsFile);
            Load(scene);
        }

        /// <summary>Lets that many seconds of real time pass, a frame at a time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, Math.Round(seconds / Frame)); i++)
            {
                Step();
            }
        }

        private static void Step()
        {
            Time.deltaTime = Frame * Time.timeScale;
            time += Time.deltaTime;
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Call("Update");
                }
            }
            foreach (var timer in timers.ToArray())
            {
                if (timer.due <= time + 1e-6)
                {
                    timers.Remove(timer);
                    if (!timer.owner.destroyed)
                    {
                        timer.action();
                    }
                }
            }
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        internal static void After(MonoBehaviour owner, float delay, Action action)
        {
            timers.Add((time + delay, owner, action));
        }

        /// <summary>Runs a coroutine to its next yield, and on from there when its wait is over.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                After(owner, routine.Current is WaitForSeconds wait ? wait.seconds : 0, () => Resume(owner, routine));
            }
        }

        private static void Load(string scene)
        {
            pendingScene = null;
            objects.ForEach(go => go.markedDestroyed |= !go.kept);
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
            timers.RemoveAll(timer => timer.owner.destroyed);
            activeScene = scene;
            sceneBuilder?.Invoke(scene);
        }
    }
}
