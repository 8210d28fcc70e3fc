// Stand-in for UniRx: the dispatcher that runs UniRx's frame and time based work on the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;
        private readonly System.Reactive.Subjects.Subject<long> everyUpdate = new System.Reactive.Subjects.Subject<long>();
        private readonly List<KeyValuePair<int, Action>> byFrame = new List<KeyValuePair<int, Action>>();
        private readonly List<KeyValuePair<float, Action>> byTime = new List<KeyValuePair<float, Action>>();
        private long updateCount;

        public static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        internal static System.IObservable<long> EveryUpdate { get { return Instance.everyUpdate; } }

        // Runs the action on the first update of a frame at least <paramref name="frames"/> frames after this one.
        internal static IDisposable AfterFrames(int frames, Action action)
        {
            var entry = new KeyValuePair<int, Action>(Time.frameCount + Math.Max(frames, 0), action);
            var self = Instance;
            self.byFrame.Add(entry);
            return System.Reactive.Disposables.Disposable.Create(() => self.byFrame.Remove(entry));
        }

        // Runs the action on the first update once the engine's Time has moved on by <paramref name="seconds"/>.
        internal static IDisposable AfterSeconds(double seconds, Action action)
        {
            var entry = new KeyValuePair<float, Action>(Time.time + (float)seconds, action);
            var self = Instance;
            self.byTime.Add(entry);
            return System.Reactive.Disposables.Disposable.Create(() => self.byTime.Remove(entry));
        }

        internal static IDisposable RunCoroutine(IEnumerator routine)
        {
            var self = Instance;
            Coroutine c = self.StartCoroutine(routine);
            return System.Reactive.Disposables.Disposable.Create(() => { if (self != null && c != null) self.StopCoroutine(c); });
        }

        private void Update()
        {
            int frame = Time.frameCount;
            float now = Time.time;
            var due = new List<Action>();
            byFrame.RemoveAll(e => { if (e.Key > frame) return false; due.Add(e.Value); return true; });
            byTime.RemoveAll(e => { if (e.Key > now) return false; due.Add(e.Value); return true; });
            foreach (Action a in due) a();
            everyUpdate.OnNext(updateCount++);
        }

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }
}
