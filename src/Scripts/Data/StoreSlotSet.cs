/*
 * Declares StoreSlotSet as a SetInfo1 of itself, constructed with 5 and 1.
 */
namespace GameLogic
{
    public class StoreSlotSet : SetInfo1<StoreSlotSet>
    {
        public StoreSlotSet() : base(5, 1)
        {
        }
    }
}
