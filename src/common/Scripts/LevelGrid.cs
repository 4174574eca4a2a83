/*
 * Two-dimensional index set for a level's cells, sized by row and column counts. It carries
 * projectors onto separate row and column index sets built from the same counts. GetIndex combines
 * a row index and a column index into a cell index, with the row value first.
 */
namespace GameLogic
{
    public class LevelGrid : SetInfo2<LevelGrid>, IProjectorSetInfo2<LevelGrid, LevelRow, LevelColumn>
    {
        public LevelGrid(int row, int column) : base(row, column, 0, 0)
        {
            this.Projector1 = new Projector1<LevelGrid, LevelRow>(new LevelRow(row));
            this.Projector2 = new Projector2<LevelGrid, LevelColumn>(new LevelColumn(column));
       }
        
        /// <summary>
        /// The setters are public, so replacing a projector also changes what LevelRow and
        /// LevelColumn return.
        /// </summary>
        public Projector1<LevelGrid, LevelRow> Projector1 { get; set; }
        public Projector2<LevelGrid, LevelColumn> Projector2 { get; set; }

        public LevelRow LevelRow
        {
            get { return Projector1.SetInfo; }
        }
        
        public LevelColumn LevelColumn
        {
            get { return Projector2.SetInfo; }
        }

        public Index2<LevelGrid> GetIndex(Index1<LevelRow> row, Index1<LevelColumn> column)
        {
            return new Index2<LevelGrid>(row.Value, column.Value);
        }
    }
    
    public class LevelRow : SetInfo1<LevelRow>
    {
        public LevelRow(int row) : base(row, 0)
        {}
    }
    
    public class LevelColumn : SetInfo1<LevelColumn>
    {
        public LevelColumn(int column) : base(column, 0)
        {}
    }
}
