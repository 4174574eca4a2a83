/*
 * Converts between grid cell indices and local positions on the level board, and holds the layer
 * depths and spacing used to place board pieces. Columns run along +x and rows along -y in steps
 * of the cell size. Each layer value is negated into z, so a higher layer gets a more negative
 * local z. The counter, frame and group-progress helpers place items to the left of a row or above
 * a column.
 */
using Utils;
using UnityEngine;

namespace GameLogic
{
    public static class GridHelper
    {
        public const float SwitchColorSpeed = 2.0f;

        public const float GroupStepX = 0.55f;
        public const float GroupStepY = 0.48f;

        public const float CellSizeX = 0.76f;
        public const float CellSizeY = 0.73f;

        /// <summary>
        /// Layer values are depths passed as z to the position helpers. Several share a value, such
        /// as LayerLine and LayerCellEmpty at 0, and LayerCellColor and LayerGroupProgress at 1.
        /// </summary>
        public const float LayerLine = 0.0f;
        public const float LayerCellEmpty = 0.0f;
        public const float LayerCross = 0.1f;
        public const float LayerLineSpecular = 0.2f;
        public const float LayerCellDot = 0.5f;
        public const float LayerCellMistake = 0.6f;
        public const float LayerLight = 0.7f;
        public const float LayerFon = 0.8f;
        public const float LayerCellColor = 1.0f;

        public const float LayerCellUnknown = 1.1f;
        public const float LayerCellTarget = 1.2f;

        public const float LayerGroupProgress = 1.0f;
        public const float LayerCellCounter = 2.0f;
        public const float LayerBorderArrow = 4.0f;
        public const float LayerBorder = 4.1f;
        public const float LayerExplosion = 4.2f;
        public const float LayerBonus = 4.3f;
        public const float LayerFigureFx = 4.4f;
        public const float LayerLineCounter = 5.0f;

        public const float GridZ = -5.0f;

        public static Vector3 ToVector3Local(this Index2<LevelGrid> cellCoord, float z)
        {
            return ToVector3Local(cellCoord.Row, cellCoord.Column, z);
        }

        public static Vector3 ToVector3Local(float row, float column, float z)
        {
            // Example: row 2, column 3, layer 0.5 gives (3×0.76, -2×0.73, -0.5) = (2.28, -1.46,
            // -0.5).
            return new Vector3(column*CellSizeX, -row*CellSizeY, -z);
        }

        public static Vector3 ToVector3Local(this IndexDelta2<LevelGrid> cellCoord)
        {
            return ToVector3Local(cellCoord.Row, cellCoord.Column, 0);
        }

        public static Index2<LevelGrid> ToCoord(this Vector3 position)
        {
            // Half a cell is added before Helper.Div, so the range mapped to one index is centred
            // on the cell centre that ToVector3Local produces. y is negated back into a row.
            var column = Helper.Div(position.x + CellSizeX/2, CellSizeX);
            var row = Helper.Div(-position.y + CellSizeY/2, CellSizeY);

            return new Index2<LevelGrid>(row, column);
        }

        public static Vector3 CellCoordShiftToVector3Local(this Vector2 shift)
        {
            // The shift's x is passed as the row and its y as the column, so the result is
            // (shift.y×0.76, -shift.x×0.73, 0).
            return ToVector3Local(shift.x, shift.y, 0);
        }

        public static Vector3 AbsVector3(this Vector3 vector)
        {
            return new Vector3(Mathf.Abs(vector.x), Mathf.Abs(vector.y), Mathf.Abs(vector.z));
        }

        public static Vector3 GetGroupCounterPosition(LineType lineType, int index, float z)
        {
            switch (lineType)
            {
                case LineType.Row:
                    {
                        // Row counters sit one cell to the left of column 0; column counters sit
                        // one cell above row 0.
                        return new Vector3(-CellSizeX, -index*CellSizeY, -z);
                    }
                case LineType.Column:
                    {
                        return new Vector3(index*CellSizeX, CellSizeY, -z);
                    }
                default:
                    throw new ImpossibleCaseException();
            }
        }

        public static Vector3 GetLineFramePosition(LineType lineType, int index, float z)
        {
            switch (lineType)
            {
                case LineType.Row:
                    {
                        return new Vector3(-CellSizeX/2, -index*CellSizeY, -z);
                    }
                case LineType.Column:
                    {
                        return new Vector3(index*CellSizeX, CellSizeY/2, -z);
                    }
                default:
                    throw new ImpossibleCaseException();
            }
        }

        public static Vector3 GetGroupProgressShowPosition(GroupProgress groupProgress, float z)
        {
            // The show offset counts the groups remaining from this index. With GroupCount 3 and
            // GroupIndex 0 the offset is 3, so a row item goes to x = -0.55×3 - 0.456 = -2.106.
            // The hide position uses offset 1, giving x = -1.006.
            var offset = groupProgress.GroupCount - groupProgress.GroupIndex;
            return GetGroupProgressPosition(groupProgress, offset, z);
        }

        public static Vector3 GetGroupProgressHidePosition(GroupProgress groupProgress, float z)
        {
            return GetGroupProgressPosition(groupProgress, 1, z);
        }

        private static Vector3 GetGroupProgressPosition(GroupProgress groupProgress, float offset, float z)
        {
            switch (groupProgress.LineType)
            {
                case LineType.Row:
                    {
                        return new Vector3(-GroupStepX*offset - CellSizeX*0.6f, -groupProgress.LineIndex*CellSizeY, -z);
                    }
                case LineType.Column:
                    {
                        return new Vector3(groupProgress.LineIndex*CellSizeX, GroupStepY*offset + CellSizeY/2, -z);
                    }
                default:
                    throw new ImpossibleCaseException();
            }
        }
    }
}
