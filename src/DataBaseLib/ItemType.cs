/*
 * Item kinds, parsed by name from the Type attribute of item rows.
 */
namespace DataBaseLib
{
    public enum ItemType
    {
        FindHiddenCount,
        MaxLifeCount,
        StartAreaBonus,
        StartBlastBonus,
    }
}
