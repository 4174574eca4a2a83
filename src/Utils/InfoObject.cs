/*
 * Abstract base with no members, from which SetInfo1 and SetInfo2 derive.
 */
namespace Utils
{
    public abstract class InfoObject
    {
    }
}
