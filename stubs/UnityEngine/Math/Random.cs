// Stand-in for Unity's UnityEngine.Random (the game only names it in a using alias).
namespace UnityEngine
{
    public static class Random
    {
    }
}
