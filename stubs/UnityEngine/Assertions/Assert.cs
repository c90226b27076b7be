// Stand-in for Unity's UnityEngine.Assertions namespace (imported by the game, nothing in it is called).
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}
