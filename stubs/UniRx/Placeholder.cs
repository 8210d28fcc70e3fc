// Stand-in for UniRx: placeholder until the stand-in is written.
namespace StubPlaceholder_UniRx { }
