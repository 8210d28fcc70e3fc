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
    }
}
