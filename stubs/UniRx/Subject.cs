// Stand-in for UniRx: Subject and ReactiveProperty over System.Reactive's subjects.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { inner.Dispose(); }
    }

    // A value that tells its subscribers its current value at once and every later change.
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> changes = new System.Reactive.Subjects.Subject<T>();
        private T value;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changes.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        public void Dispose() { changes.OnCompleted(); changes.Dispose(); }
        public override string ToString() { return value == null ? "(null)" : value.ToString(); }
    }
}
