// Stand-in for NGUI: placeholder until the stand-in is written.
namespace StubPlaceholder_NGUI { }
