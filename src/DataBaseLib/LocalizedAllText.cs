namespace DataBaseLib
{
    // imported statically by the game, which uses none of its members
    public static class LocalizedAllText
    {
    }
}
