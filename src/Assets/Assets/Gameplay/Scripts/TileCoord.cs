/*
 * Models a rectangular grid of tiles, coordinates within it, and a tile-to-tile mapping stored as
 * a Row by Column array. The morphism starts with each tile mapped to a new coordinate with the
 * same row and column in the target category. Swap exchanges the targets of two tiles through
 * PuzzleHelper, and MapFront reads the array at the source tile's row and column.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class TileCategoryMorphism<TCategoryObject1, TCategoryObject2> : ICategoryMorph<TCategoryObject1, TCategoryObject2, TileCoord<TCategoryObject1>, TileCoord<TCategoryObject2>>
    {
        public TileCategoryObject<TCategoryObject1> TileCategoryObject;
        public TileCoord<TCategoryObject2>[,] TileCoord;

        public TileCategoryMorphism(TileCategoryObject<TCategoryObject1> tileCategoryObject)
        {
            TileCategoryObject = tileCategoryObject;
            // Dimensions are [Row, Column], matching the TileCoord[obj.Row, obj.Column] lookup in
            // MapFront.
            TileCoord = new TileCoord<TCategoryObject2>[tileCategoryObject.Row, tileCategoryObject.Column];
            foreach (var tileCoord in TileCategoryObject.Traverse())
            {
                PuzzleHelper.Set(TileCoord, tileCoord, new TileCoord<TCategoryObject2>(tileCoord.Row, tileCoord.Column));
            }
        }

        /// <summary>
        /// Both targets are read before either is written, so neither value is lost; swapping a
        /// tile with itself changes nothing.
        /// </summary>
        public void Swap(TileCoord<TCategoryObject1> tileCoord1, TileCoord<TCategoryObject1> tileCoord2)
        {
            var valueTile1 = PuzzleHelper.Get(TileCoord, tileCoord1);
            var valueTile2 = PuzzleHelper.Get(TileCoord, tileCoord2);
            PuzzleHelper.Set(TileCoord, tileCoord1, valueTile2);
            PuzzleHelper.Set(TileCoord, tileCoord2, valueTile1);
        }

        /// <summary>
        /// Returns the stored coordinate object itself. TileCoord is a class, so changing its Row
        /// or Column also changes the mapping.
        /// </summary>
        public TileCoord<TCategoryObject2> MapFront(TileCoord<TCategoryObject1> obj)
        {
            return TileCoord[obj.Row, obj.Column];
        }
    }

    public class TileCategoryObject<TCategoryObject> : ITraversableCategoryObject<TCategoryObject, TileCoord<TCategoryObject>>
    {
        public int Row;
        public int Column;

        public TileCategoryObject(int row, int column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Row-major order: for 2 rows and 2 columns it yields (0,0), (0,1), (1,0), (1,1).
        /// </summary>
        public IEnumerable<TileCoord<TCategoryObject>> Traverse()
        {
            foreach (int r in Utils.Helper.Traverse(Row))
            {
                foreach (int c in Utils.Helper.Traverse(Column))
                {
                    yield return new TileCoord<TCategoryObject>(r, c);
                }
            }
        }

        public TileCoord<TCategoryObject> GetRandom(System.Random random)
        {
            // Row and column are drawn independently with Random.Next(n), each in the range 0 to
            // n-1.
            var tile = new TileCoord<TCategoryObject>(random.Next(Row), random.Next(Column));
            return tile;
        }
    }

    public class TileCoord<TCategoryObject> : Utils.ICompare<TileCoord<TCategoryObject>>, ICategorySubobject<TCategoryObject>
    {
        public int Row;
        public int Column;

        public TileCoord(int row, int column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Only equality is detected. Any two different coordinates give NotComparable, so
        /// coordinates have no ordering.
        /// </summary>
        public Utils.CompareResult Compare(TileCoord<TCategoryObject> other)
        {
            if (Row == other.Row && Column == other.Column)
            {
                return Utils.CompareResult.Equal;
            }

            return Utils.CompareResult.NotComparable;
        }
    }
}
