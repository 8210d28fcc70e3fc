// Stand-in for UniRx: SerialDisposable, which disposes the subscription it held when it is given another; System.Reactive's does the work.
namespace UniRx
{
    public sealed class SerialDisposable
    {
        private readonly System.Reactive.Disposables.SerialDisposable inner = new System.Reactive.Disposables.SerialDisposable();

        public System.IDisposable Disposable { set { inner.Disposable = value; } }
    }
}
