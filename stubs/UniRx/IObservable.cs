// Stand-in for UniRx: its IObservable<T>, declared in the global namespace so that files with and without `using System;` name the same type.
public interface IObservable<out T> : System.IObservable<T> { }
