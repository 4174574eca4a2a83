/*
 * Projects a grid Index2, or a delta, onto its Row as a one-dimensional index of the SetInfo set.
 * SetProj and CopyProj write only the row, through ref, so the caller's own index changes.
 */
namespace GameLogic
{
    public class Projector1<T1, T2> : IProjector<T1, T2> where T2 : SetInfo1<T2>
    {
        public Projector1(T2 setInfo)
        {
            SetInfo = setInfo;
        }

        public T2 SetInfo { get; }

        public Index1<T2> GetProj(Index2<T1> index)
        {
            return new Index1<T2>(index.Value1);
        }

        public IndexDelta1<T2> GetProj(IndexDelta2<T1> index)
        {
            return new IndexDelta1<T2>(index.Value1);
        }

        public void SetProj(ref Index2<T1> index, Index1<T2> proj1)
        {
            index.Row = proj1.Value;
        }

        public void CopyProj(ref Index2<T1> index1, Index2<T1> index2)
        {
            index1.Row = index2.Row;
        }
    }
}
