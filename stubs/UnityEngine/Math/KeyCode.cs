// Stand-in for Unity's UnityEngine.KeyCode (the keys the game reads, with Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        A = 97,
        B = 98,
        C = 99,
        E = 101,
        H = 104,
        P = 112,
        T = 116,
        F1 = 282,
        F3 = 284,
        F5 = 286
    }
}
