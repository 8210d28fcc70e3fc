// Stand-in for UniRx: Observable's factories and operators; System.Reactive does the operator work, frames and coroutines run on MainThreadDispatcher.
using System;
using System.Collections;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    internal sealed class Wrapped<T> : IObservable<T>
    {
        private readonly System.IObservable<T> source;
        public Wrapped(System.IObservable<T> source) { this.source = source; }
        public IDisposable Subscribe(IObserver<T> observer) { return source.Subscribe(observer); }
    }

    public static partial class Observable
    {
        internal static IObservable<T> Wrap<T>(System.IObservable<T> source)
        {
            return source as IObservable<T> ?? new Wrapped<T>(source);
        }

        public static IObservable<T> Return<T>(T value) { return Wrap(RxObservable.Return(value)); }

        /// <summary>
        /// The count is shared and keeps rising across subscribers; in UniRx each subscription
        /// counts from 0 on its own.
        /// </summary>
        public static IObservable<long> EveryUpdate() { return Wrap(MainThreadDispatcher.EveryUpdate); }

        public static IObservable<Unit> NextFrame() { return TimerFrame(1).Select(_ => Unit.Default); }

        public static IObservable<long> TimerFrame(int dueTimeFrameCount)
        {
            return Wrap(RxObservable.Create<long>(o => MainThreadDispatcher.AfterFrames(dueTimeFrameCount, () => { o.OnNext(0); o.OnCompleted(); })));
        }

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromCoroutine(_ => coroutine());
        }

        public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine)
        {
            return Wrap(RxObservable.Create<Unit>(o =>
            {
                bool cancelled = false;
                // The token never reports cancellation in this stub; in UniRx it is cancelled when
                // the subscription is disposed.
                IDisposable run = MainThreadDispatcher.RunCoroutine(Run(coroutine(new CancellationToken()), o, () => cancelled));
                return () => { cancelled = true; run.Dispose(); };
            }));
        }

        public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine) { return FromCoroutine(coroutine); }

        public static IObservable<Unit> FromMicroCoroutine(Func<CancellationToken, IEnumerator> coroutine) { return FromCoroutine(coroutine); }

        private static IEnumerator Run(IEnumerator routine, IObserver<Unit> observer, Func<bool> cancelled)
        {
            while (!cancelled() && routine.MoveNext()) yield return routine.Current;
            if (cancelled()) yield break;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Wrap(RxObservable.Where(source, predicate)); }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Wrap(RxObservable.Select(source, selector)); }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Wrap(RxObservable.SelectMany(source, x => (System.IObservable<TR>)selector(x)));
        }

        // Runs the coroutine after each value of the source and tells when it has ended.
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, IEnumerator coroutine)
        {
            return source.SelectMany(_ => FromCoroutine(() => coroutine));
        }

        // Passes a value on, then drops the values of the next <paramref name="frameCount"/> frames.
        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Wrap(RxObservable.Create<T>(o =>
            {
                int openFrom = int.MinValue;
                return source.Subscribe(x =>
                {
                    if (UnityEngine.Time.frameCount < openFrom) return;
                    openFrom = UnityEngine.Time.frameCount + frameCount;
                    o.OnNext(x);
                }, o.OnError, o.OnCompleted);
            }));
        }

        public static IObservable<T> First<T>(this IObservable<T> source) { return Wrap(RxObservable.FirstAsync(source)); }

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) { return Wrap(RxObservable.FirstOrDefaultAsync(source)); }

        // Moves every notification later by the given time of the engine's clock.
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Wrap(RxObservable.Create<T>(o =>
            {
                var pending = new System.Reactive.Disposables.CompositeDisposable();
                Action<Action> later = a => pending.Add(MainThreadDispatcher.AfterSeconds(dueTime.TotalSeconds, a));
                pending.Add(source.Subscribe(x => later(() => o.OnNext(x)), e => later(() => o.OnError(e)), () => later(o.OnCompleted)));
                return pending;
            }));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(System.Reactive.Observer.Create<T>(_ => { }));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(System.Reactive.Observer.Create(onNext));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(System.Reactive.Observer.Create(onNext, onError, onCompleted));
        }

        public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext)
        {
            return source.Subscribe(x => onNext(x, state));
        }
    }
}
