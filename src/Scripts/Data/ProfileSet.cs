/*
 * Declares ProfileSet as a SetInfo1 of itself, constructed with 5 and 0.
 */
namespace GameLogic
{
    public class ProfileSet : SetInfo1<ProfileSet>
    {
        public ProfileSet() : base(5, 0)
        {
        }
    }
}
