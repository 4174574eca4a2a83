namespace DataBaseLib
{
    // holder for shared localized text constants; the game imports it statically but uses none yet
    public static class LocalizedAllText
    {
    }
}
