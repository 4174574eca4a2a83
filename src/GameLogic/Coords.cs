/*
 * Defines two separate two-dimensional index spaces, RealCoord and RightCoord, each split into its
 * own row and column types. Because Index2<RealCoord> and Index2<RightCoord> are different generic
 * types, a coordinate from one space can't be passed where the other is expected. Each 2D set
 * builds a row projector and a column projector from the same counts and start indices it passes
 * to its base. GetIndex rebuilds a 2D index from one row and one column.
 */
using Utils;

namespace GameLogic
{
    public class RealCoord : SetInfo2<RealCoord>, IProjectorSetInfo2<RealCoord, RealRow, RealColumn>
    {
        /// <summary>
        /// count1 and startIndex1 go to the row set, while count2 and startIndex2 go to the column
        /// set.
        /// </summary>
        public RealCoord(int count1, int count2, int startIndex1 = 0, int startIndex2 = 0) : base(count1, count2, startIndex1, startIndex2)
        {
            Projector1 = new Projector1<RealCoord, RealRow>(new RealRow(count1, startIndex1));
            Projector2 = new Projector2<RealCoord, RealColumn>(new RealColumn(count2, startIndex2));
        }

        public Projector1<RealCoord, RealRow> Projector1 { get; set; }

        public Projector2<RealCoord, RealColumn> Projector2 { get; set; }

        public Index2<RealCoord> GetIndex(Index1<RealRow> row, Index1<RealColumn> column)
        {
            return new Index2<RealCoord>(row.Value, column.Value);
        }

        /// <summary>
        /// Splits the index into its row and column, reduces each through that axis's own Mod, then
        /// recombines them with GetIndex; RightCoord has no such method.
        /// </summary>
        public Index2<RealCoord> Mod(Index2<RealCoord> index)
        {
            Index1<RealRow> row = Projector1.SetInfo.Mod(Projector1.GetProj(index));
            Index1<RealColumn> column = Projector2.SetInfo.Mod(Projector2.GetProj(index));
            return GetIndex(row, column);
        }
    }
    

    public class RealRow : SetInfo1<RealRow>
    {
        public RealRow(int count, int startIndex = 0) : base(count, startIndex)
        {
        }
    }


    public class RealColumn : SetInfo1<RealColumn>
    {
        public RealColumn(int count, int startIndex = 0) : base(count, startIndex)
        {
        }
    }


    public class RightCoord : SetInfo2<RightCoord>, IProjectorSetInfo2<RightCoord, RightRow, RightColumn>
    {
        public RightCoord(int count1, int count2, int startIndex1 = 0, int startIndex2 = 0) : base(count1, count2, startIndex1, startIndex2)
        {
            Projector1 = new Projector1<RightCoord, RightRow>(new RightRow(count1, startIndex1));
            Projector2 = new Projector2<RightCoord, RightColumn>(new RightColumn(count2, startIndex2));
        }

        public Projector1<RightCoord, RightRow> Projector1 { get; set; }

        public Projector2<RightCoord, RightColumn> Projector2 { get; set; }

        public Index2<RightCoord> GetIndex(Index1<RightRow> row, Index1<RightColumn> column)
        {
            return new Index2<RightCoord>(row.Value, column.Value);
        }
    }


    public class RightColumn : SetInfo1<RightColumn>
    {
        public RightColumn(int count, int startIndex = 0) : base(count, startIndex)
        {
        }
    }


    public class RightRow : SetInfo1<RightRow>
    {
        public RightRow(int count, int startIndex = 0) : base(count, startIndex)
        {
        }
    }

}
