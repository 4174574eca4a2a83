/*
 * Projects a grid Index2, or a delta, onto its Column as a one-dimensional index of the SetInfo
 * set. SetProj and CopyProj write only the column, through ref, so the caller's own index changes.
 */
namespace GameLogic
{
    public class Projector2<T1, T2> : IProjector<T1, T2> where T2 : SetInfo1<T2>
    {
        public Projector2(T2 setInfo)
        {
            SetInfo = setInfo;
        }

        public T2 SetInfo { get; }

        public Index1<T2> GetProj(Index2<T1> index)
        {
            return new Index1<T2>(index.Value2);
        }

        public IndexDelta1<T2> GetProj(IndexDelta2<T1> index)
        {
            return new IndexDelta1<T2>(index.Value2);
        }

        public void SetProj(ref Index2<T1> index, Index1<T2> proj1)
        {
            index.Column = proj1.Value;
        }

        public void CopyProj(ref Index2<T1> index1, Index2<T1> index2)
        {
            index1.Column = index2.Column;
        }
    }
}
