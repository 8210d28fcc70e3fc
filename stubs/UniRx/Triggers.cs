// Stand-in for UniRx.Triggers: components that turn a GameObject's Update and OnDestroy into notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        private Subject<Unit> update;

        private void Update()
        {
            if (update != null) update.OnNext(Unit.Default);
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return update ?? (update = new Subject<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            if (update != null) update.OnCompleted();
        }
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private bool isDestroyed;

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (isDestroyed) disposable.Dispose();
            else disposables.Add(disposable);
        }

        private void OnDestroy()
        {
            isDestroyed = true;
            foreach (IDisposable d in disposables) d.Dispose();
            disposables.Clear();
        }
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>
        /// A null component throws here; UniRx gives an empty sequence instead.
        /// </summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            ObservableUpdateTrigger trigger = component.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null) trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
