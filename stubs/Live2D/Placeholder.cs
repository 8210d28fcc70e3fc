// Stand-in for Live2D: placeholder until the stand-in is written.
namespace StubPlaceholder_Live2D { }
