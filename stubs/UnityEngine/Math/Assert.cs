// Stand-in for Unity's UnityEngine.Assertions.Assert (the game only names it in using aliases).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
