/*
 * Thousands separator used by DataBase.GetLocalizedNumber. Comma is the default.
 */
namespace DataBaseLib
{
    public enum NumberSplitterType
    {
        Comma,
        Dot,
        Space,
    }
}
