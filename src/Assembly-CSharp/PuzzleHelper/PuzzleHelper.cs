/*
 * Shared puzzle helpers: depth constants for tile layers, conversions between grid coordinates and
 * local positions, 2D-array access by tile coordinate, and the factory that builds start settings
 * from a level's puzzle table. Each cell is one unit. The column becomes x, the row becomes
 * negative y, and a layer value becomes negative z.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public static class PuzzleHelper
    {
        /// <summary>
        /// Layer values are negated into z by GetPositionLocal. For example, LayerTileMirror gives
        /// z -3.
        /// </summary>
        public const float LayerTileCollider = 0.0f;
        public const float LayerTile = 0.5f;
        public const float LayerTileSelection = 1f;
        public const float LayerTileMove1 = 2f;
        public const float LayerTileMove2 = 2.2f;
        public const float LayerTileMirror = 3.0f;

        public static Vector3 GetPositionLocal<T>(this Index2<T> coord, float z) where T : SetInfo2<T>
        {
            // For example, row 2, column 1 at layer 0.5 gives (1, -2, -0.5).
            return new Vector3(GetXLocal(coord.Value2), GetYLocal(coord.Value1), -z);
        }

        public static float GetYLocal(float row)
        {
            return -row;
        }


        public static float GetXLocal(float column)
        {
            return column;
        }

        public static Index2<T> GetCoord<T>(this Vector3 position) where T : SetInfo2<T>
        {
            // Inverts GetPositionLocal. y is negated back into a row, and 0.5 is added on both
            // axes before SmartFloor.
            var row = Helper.SmartFloor(0.5f - position.y);
            var column = Helper.SmartFloor(0.5f + position.x);
            return new Index2<T>(row, column);
        }

        public static Vector3 GetCenterBackgrounPositionLocal<T>(this SetInfo2<T> setInfo, float z)
            where T : SetInfo2<T>
        {
            // Centre of the grid, with z 0. For example, 4 columns and 3 rows give (1.5, -1, 0).
            return new Vector3(
                GetXLocal((setInfo.ColumnCount - 1)/2f),
                GetYLocal((setInfo.RowCount - 1)/2f));
        }

        public static Vector3 GetCenterBackgroundScaleLocal<T>(this SetInfo2<T> setInfo)
            where T : SetInfo2<T>
        {
            return new Vector3(
                GetXLocal(setInfo.ColumnCount),
                Mathf.Abs(GetYLocal(setInfo.RowCount)),
                1);
        }

        public static TValue Get<TCategoryObject, TValue>(this TValue[,] array, TileCoord<TCategoryObject> cellCoord)
        {
            // Indexes the array as [Row, Column].
            return array[cellCoord.Row, cellCoord.Column];
        }

        public static void Set<TCategoryObject, TValue>(this TValue[,] array, TileCoord<TCategoryObject> cellCoord, TValue value)
        {
            array[cellCoord.Row, cellCoord.Column] = value;
        }

        public static StartSettings GetPuzzleStartSetting(this DataBase dataBase, Index1<LevelSet> levelIndex)
        {
            return GetPuzzleStartSetting(dataBase.GetLevel(levelIndex).GetPuzzleTable(), levelIndex);
        }

        public static StartSettings GetPuzzleStartSetting(PuzzleTable puzzleTable, Index1<LevelSet> levelIndex)
        {
            // The constant arguments are fixed in code rather than read from the table. For
            // ImageSwapper, 100 is the number of scramble swaps.
            switch (puzzleTable.PuzzleType)
            {
                case PuzzleType.Puzzle_Assemble:
                    return new Puzzle1StartSettings(
                        100,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.Puzzle_VisualMemory:
                    return new Puzzle2StartSettings(
                        puzzleTable.Puzzle2ImageCount,
                        puzzleTable.Puzzle2MatchCount,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.Puzzle_SubRefraction:
                    return new Puzzle3StartSettings(
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.LightProjection:
                    return new Puzzle4StartSettings(
                        puzzleTable.Puzzle4HoleCount,
                        100,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.WireConnection:
                    return new Puzzle5StartSettings(
                        5,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.ColorMatching:
                    return new Puzzle6StartSettings(
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.Sorting:
                    return new Puzzle7StartSettings(
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.Puzzle_Push:
                    return new Puzzle8StartSettings(
                        100,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.ImageSwapper:
                    return new Puzzle9StartSettings(
                        100,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                case PuzzleType.JigsawPuzzle:
                    return new Puzzle10StartSettings(
                        100,
                        puzzleTable.Row,
                        puzzleTable.Column,
                        levelIndex);
                default:
                    // Puzzle types not listed above throw.
                    throw new ImpossibleCaseException();
            }
        }

        public static string GetPuzzleBackgroundTextureName(Index1<LevelSet> levelIndex)
        {
            // The texture name embeds the level index as formatted by Helper.Digit2.
            return string.Format("puzzle_{0}_orig", Helper.Digit2(levelIndex.Value));
        }
    }
}
