// Stand-in for UniRx: Unit, the value of a notification that carries nothing.
namespace UniRx
{
    public struct Unit : System.IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }

    public struct CancellationToken
    {
        private readonly System.Func<bool> isCancelled;
        public CancellationToken(System.Func<bool> isCancelled) { this.isCancelled = isCancelled; }
        public bool IsCancellationRequested { get { return isCancelled != null && isCancelled(); } }
    }
}
