// Stand-in for the Unity engine: the one math helper the plug-in calls.
namespace UnityEngine
{
    public static class Mathf
    {
        public static int Max(int a, int b) => a > b ? a : b;
    }
}
