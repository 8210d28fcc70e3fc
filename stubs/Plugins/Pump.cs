// Stand-in for the device SDKs' native callbacks: the SDKs below answer on a later frame of the engine's player loop, as their native sides would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Plugins
{
    internal sealed class Pump : MonoBehaviour
    {
        private static Pump instance;
        private readonly Queue<Action> queue = new Queue<Action>();

        public static void Post(Action action)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PluginCallbacks");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Pump>();
            }
            instance.queue.Enqueue(action);
        }

        private void Update()
        {
            for (int n = queue.Count; n > 0; n--) queue.Dequeue()();
        }

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }
}
