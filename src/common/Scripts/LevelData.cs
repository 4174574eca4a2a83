/*
 * Holds an editable level as a row-by-column grid in which each cell stores a color slot, with -1
 * for empty. It also keeps a table mapping each of the six color slots to a palette slot, plus a
 * per-color count of painted cells. Set, Resize, SwapColor and SortColor each change the grid or
 * mapping, set ExistChanges and then rebuild the counts with RecalculateColorUsage. GetColorCount
 * and ColorUsedCount therefore follow those edits. Copy duplicates every field, including the
 * cached counts.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace GameLogic
{
    public class LevelData
    {
        public string Caption;
        public LevelGrid LevelGrid;
        public Array2<LevelGrid, Index1<LevelColorSlot>> CellColor;
        public Array1<LevelColorSlot, Index1<PaletteSlot>> ColorCrystalArray;
        /// <summary>
        /// Number of distinct non-empty colors in the grid, kept up to date by
        /// RecalculateColorUsage.
        /// </summary>
        public int ColorUsedCount;
        public bool ExistChanges;
        
        /// <summary>
        /// Cache of painted cells per color slot. Empty cells are never counted, and a slot with no
        /// cells has no entry.
        /// </summary>
        private readonly Dictionary<Index1<LevelColorSlot>, int> ColorIndexUsed = new Dictionary<Index1<LevelColorSlot>, int>();

        public LevelData(int rowCount, int columnCount)
        {
            this.Caption = ".";
            this.LevelGrid = new LevelGrid(rowCount, columnCount);
            this.CellColor = new Array2<LevelGrid, Index1<LevelColorSlot>>(this.LevelGrid);
            this.ColorCrystalArray = new Array1<LevelColorSlot, Index1<PaletteSlot>>(SetInfoHelper.LevelColorSlot);
            // Default palette for a new level: slots 0 to 5 map to palette slots 1, 3, 6, 9, 12
            // and 15.
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(0), new Index1<PaletteSlot>(1));
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(1), new Index1<PaletteSlot>(3));
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(2), new Index1<PaletteSlot>(6));
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(3), new Index1<PaletteSlot>(9));
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(4), new Index1<PaletteSlot>(12));
            ColorCrystalArray.Set(new Index1<LevelColorSlot>(5), new Index1<PaletteSlot>(15));
            // Every cell starts empty, so the empty usage cache and a zero ColorUsedCount already
            // match without a recalculation.
            foreach (var index in this.CellColor.TraverseIndex())
            {
                this.CellColor.Set(index, LevelColorSlot.EmptyColor());
            }
        }

        public void Resize(int rowCount, int columnCount)
        {
            var oldRowCount = LevelGrid.RowCount;
            var oldColumnCount = LevelGrid.ColumnCount;
            LevelGrid = new LevelGrid(rowCount, columnCount);
            var oldCellColor = CellColor;
            CellColor = new Array2<LevelGrid, Index1<LevelColorSlot>>(LevelGrid);
            // Keeps the top-left overlap of the old and new grids. For example, resizing 15×20 to
            // 10×25 keeps the colors in rows 0–9, columns 0–19, and leaves columns 20–24 empty.
            // The color mapping is untouched.
            foreach (var coord in LevelGrid)
            {
                if (coord.Row < oldRowCount && coord.Column < oldColumnCount)
                {
                    CellColor.Set(coord, oldCellColor.Get(coord));
                }
                else
                {
                    CellColor.Set(coord, LevelColorSlot.EmptyColor());
                }
            }
            ExistChanges = true;
            RecalculateColorUsage();
        }
        
        public bool InRange(Index2<LevelGrid> cellCoord)
        {
            return LevelGrid.InRange(cellCoord);
        }
        
        public void Set(Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> colorIndex)
        {
            CellColor.Set(cellCoord, colorIndex);
            ExistChanges = true;
            RecalculateColorUsage();
        }

        /// <summary>
        /// Swaps both the palette entries and the cell values, so every cell still shows the same
        /// palette color and only the slot numbers change. When color1 equals color2 nothing
        /// changes.
        /// </summary>
        public void SwapColor(Index1<LevelColorSlot> color1, Index1<LevelColorSlot> color2)
        {
            var crystal1 = ColorCrystalArray[color1];
            var crystal2 = ColorCrystalArray[color2];
            ColorCrystalArray[color1] = crystal2;
            ColorCrystalArray[color2] = crystal1;
            foreach (var cellCoord in LevelGrid)
            {
                if (CellColor[cellCoord] == color1)
                {
                    CellColor[cellCoord] = color2;
                }
                else if (CellColor[cellCoord] == color2)
                {
                    CellColor[cellCoord] = color1;
                }
            }
            ExistChanges = true;
            this.RecalculateColorUsage();
        }

        public void SortColor()
        {
            var dict = new Dictionary<Index1<LevelColorSlot>, int>();
            
            // Counts every cell, empty ones included; the -1 key is never read because the
            // bijection covers only LevelColorSlot slots.
            foreach (var colorIndex in CellColor)
            {
                dict.IncrementValue(colorIndex, 1);
            }
            
            var bijection = new Bijection1<LevelColorSlot, LevelColorSlot>(SetInfoHelper.LevelColorSlot, SetInfoHelper.LevelColorSlot);
            // The sort key is the negated count, so a more-used slot gets a smaller key; slots
            // with no cells get key 0.
            bijection.Sort(index => -dict.GetValue(index, 0));
            
            // The same bijection is applied to the mapping and to the cell values, keeping the two
            // consistent with each other.
            bijection.Apply1(ColorCrystalArray);
            bijection.Apply1(CellColor);
            ExistChanges = true;
            RecalculateColorUsage();
        }
        
        public int GetColorCount(Index1<LevelColorSlot> colorIndex)
        {
            return ColorIndexUsed.GetValue(colorIndex, 0);
        }

        public void RecalculateColorUsage()
        {
            ColorIndexUsed.Clear();
            foreach (var colorIndex in CellColor)
            {
                if (colorIndex.NotEmptyColor())
                {
                    ColorIndexUsed.IncrementValue(colorIndex, 1);
                }
            }
            // Every stored value is at least 1, so this equals the number of keys. For example,
            // cells {0, 0, 2, -1} give {0: 2, 2: 1} and a ColorUsedCount of 2.
            ColorUsedCount = ColorIndexUsed.Values.Count(v => v > 0);
        }

        public LevelData Copy()
        {
            // The constructor fills in the default palette and empty cells; both are overwritten
            // below.
            var levelData = new LevelData(this.LevelGrid.RowCount, this.LevelGrid.ColumnCount);
            levelData.Caption = this.Caption;
            foreach (var coord in CellColor.TraverseIndex())
            {
                levelData.CellColor[coord] = this.CellColor[coord];
            }
            foreach (var colorSlot in ColorCrystalArray.TraverseIndex())
            {
                levelData.ColorCrystalArray[colorSlot] = this.ColorCrystalArray[colorSlot];
            }
            levelData.ColorUsedCount = this.ColorUsedCount;
            levelData.ExistChanges = this.ExistChanges;
            
            // The cache is copied as-is, not recomputed, and Clear keeps Add from hitting a key
            // that already exists.
            levelData.ColorIndexUsed.Clear();
            foreach (var item in ColorIndexUsed)
            {
                levelData.ColorIndexUsed.Add(item.Key, item.Value);
            }
            return levelData;
        }

        /// <summary>
        /// Every painted cell takes the lowest color slot and empty cells stay empty. Unlike the
        /// other editing methods, this changes neither ExistChanges nor the usage cache.
        /// </summary>
        public void MonochromeColor()
        {
            foreach (var cellCoord in CellColor.TraverseIndex())
            {
                if (!CellColor[cellCoord].IsEmptyColor())
                {
                    CellColor[cellCoord] = SetInfoHelper.LevelColorSlot.MinIndex;
                }    
            }
        }
    }
}
