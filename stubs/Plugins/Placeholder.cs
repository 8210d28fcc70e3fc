// Stand-in for Plugins: placeholder until the stand-in is written.
namespace StubPlaceholder_Plugins { }
