/*
 * Index set for items; its first argument, 24, equals GameplayHelper.ItemCount.
 */
namespace GameLogic
{
    public class ItemSet : SetInfo1<ItemSet>
    {
        public ItemSet() : base(24, 0)
        {}
    }
}
