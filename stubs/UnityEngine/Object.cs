// Stand-in for the Unity engine (UnityEngine.Object): placeholder until the engine stand-in is written.
namespace UnityEngine
{
    public class Object { }
}
