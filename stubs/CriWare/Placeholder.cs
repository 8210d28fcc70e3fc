// Stand-in for CriWare: placeholder until the stand-in is written.
namespace StubPlaceholder_CriWare { }
