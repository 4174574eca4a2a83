/*
 * Declares the effect messages for puzzle animations, each an FxProcess in the PuzzleSimple group
 * that only carries the coordinates or values its effect needs. Tile-move messages carry
 * Index2<RightCoord> values, often paired with Index2<RealCoord> values. Select carries one
 * coordinate, while deselect and the hole messages carry none. The classes hold no logic, and
 * every field is readonly and set once in the constructor.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class SelectPuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> TileCoord;

        public SelectPuzzleFxProcess(Index2<RightCoord> tileCoord) : base(GroupType.PuzzleSimple)
        {
            TileCoord = tileCoord;
        }
    }
    
    
    public class DeselectPuzzleFxProcess : FxProcess
    {
        public DeselectPuzzleFxProcess() : base(GroupType.PuzzleSimple)
        {
        }
    }
    
    
    public class SwapPuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> RightTileCoord1;
        public readonly Index2<RightCoord> RightTileCoord2;
        public readonly Index2<RealCoord> RealTileCoord1;
        public readonly Index2<RealCoord> RealTileCoord2;

        public SwapPuzzleFxProcess(Index2<RightCoord> rightTileCoord1, Index2<RightCoord> rightTileCoord2, Index2<RealCoord> realTileCoord1, Index2<RealCoord> realTileCoord2) : base(GroupType.PuzzleSimple)
        {
            RightTileCoord1 = rightTileCoord1;
            RightTileCoord2 = rightTileCoord2;
            RealTileCoord1 = realTileCoord1;
            RealTileCoord2 = realTileCoord2;
        }
    }


    public class RotatePuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> TileCoord;
        /// <summary>
        /// DirectionChange is stored as given, with no range check, so any sign or size reaches the
        /// handler.
        /// </summary>
        public readonly int DirectionChange;

        public RotatePuzzleFxProcess(Index2<RightCoord> tileCoord, int directionChange) : base(GroupType.PuzzleSimple)
        {
            TileCoord = tileCoord;
            DirectionChange = directionChange;
        }
    }


    public class FifteenMovePuzzleFxProcess : FxProcess
    {
        /// <summary>
        /// Holds one index in each coordinate space for a single move.
        /// </summary>
        public readonly Index2<RightCoord> TileRightPosition;
        public readonly Index2<RealCoord> TileRealPosition;

        public FifteenMovePuzzleFxProcess(Index2<RightCoord> tileRightPosition, Index2<RealCoord> tileRealPosition) : base(GroupType.PuzzleSimple)
        {
            TileRightPosition = tileRightPosition;
            TileRealPosition = tileRealPosition;
        }
    }


    public class FifteenShowHoleFxProcess : FxProcess
    {
        public FifteenShowHoleFxProcess() : base(GroupType.PuzzleSimple)
        {
        }
    }


    public class OpenPuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> TilePosition;

        public OpenPuzzleFxProcess(Index2<RightCoord> tilePosition) : base(GroupType.PuzzleSimple)
        {
            TilePosition = tilePosition;
        }
    }


    public class HidePuzzleFxProcess : FxProcess
    {
        public readonly List<Index2<RightCoord>> TilePositionList;

        /// <summary>
        /// The list is kept by reference, not copied, so changes the caller makes to it afterwards
        /// are seen by whoever reads TilePositionList.
        /// </summary>
        public HidePuzzleFxProcess(List<Index2<RightCoord>> tilePositionList) : base(GroupType.PuzzleSimple)
        {
            TilePositionList = tilePositionList;
        }
    }


    public class ClosePuzzleFxProcess : FxProcess
    {
        public readonly List<Index2<RightCoord>> TilePositionList;

        /// <summary>
        /// As in HidePuzzleFxProcess, the caller's list object itself is stored.
        /// </summary>
        public ClosePuzzleFxProcess(List<Index2<RightCoord>> tilePositionList) : base(GroupType.PuzzleSimple)
        {
            TilePositionList = tilePositionList;
        }
    }


    public class ShiftFxProcess : FxProcess
    {
        /// <summary>
        /// Maps each RightCoord index taking part in the shift to a RealCoord index. Because it is
        /// a dictionary, a given right coordinate can appear only once.
        /// </summary>
        public readonly Dictionary<Index2<RightCoord>, Index2<RealCoord>> Dictionary;
        public readonly Vector3 PositionDelta;
        /// <summary>
        /// One extra right/real pair travels outside the dictionary.
        /// </summary>
        public readonly Index2<RightCoord> AdditionalRightCoord;
        public readonly Index2<RealCoord> AdditionalRealCoord;

        /// <summary>
        /// The dictionary is stored by reference, like the list in HidePuzzleFxProcess.
        /// </summary>
        public ShiftFxProcess(Dictionary<Index2<RightCoord>, Index2<RealCoord>> dictionary, Vector3 positionDelta, Index2<RightCoord> additionalRightCoord, Index2<RealCoord> additionalRealCoord) : base(GroupType.PuzzleSimple)
        {
            Dictionary = dictionary;
            PositionDelta = positionDelta;
            AdditionalRealCoord = additionalRealCoord;
            AdditionalRightCoord = additionalRightCoord;
        }
    }


    public class Puzzle6MoveColumnFxProcess : FxProcess
    {
        /// <summary>
        /// Despite the name List, this is a dictionary from right columns to real columns.
        /// </summary>
        public readonly Dictionary<Index1<RightColumn>, Index1<RealColumn>> List;

        public Puzzle6MoveColumnFxProcess(Dictionary<Index1<RightColumn>, Index1<RealColumn>> list) : base(GroupType.PuzzleSimple)
        {
            List = list;
        }

        /// <summary>
        /// Static factory with the same signature as the constructor, so it can be passed as a
        /// method group where a delegate returning the process is needed. Puzzle6MoveRowFxProcess
        /// has the matching factory for rows.
        /// </summary>
        public static Puzzle6MoveColumnFxProcess Constructor(Dictionary<Index1<RightColumn>, Index1<RealColumn>> list)
        {
            return new Puzzle6MoveColumnFxProcess(list);
        }
    }


    public class Puzzle6MoveRowFxProcess : FxProcess
    {
        public readonly Dictionary<Index1<RightRow>, Index1<RealRow>> List;

        public Puzzle6MoveRowFxProcess(Dictionary<Index1<RightRow>, Index1<RealRow>> list) : base(GroupType.PuzzleSimple)
        {
            List = list;
        }

        public static Puzzle6MoveRowFxProcess Constructor(Dictionary<Index1<RightRow>, Index1<RealRow>> list)
        {
            return new Puzzle6MoveRowFxProcess(list);
        }
    }

    public class MirrorMovePuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> TileRightCoord1;
        public readonly Index2<RightCoord> TileRightCoord2;

        public MirrorMovePuzzleFxProcess(Index2<RightCoord> tileRightCoord1, Index2<RightCoord> tileRightCoord2) : base(GroupType.PuzzleSimple)
        {
            TileRightCoord1 = tileRightCoord1;
            TileRightCoord2 = tileRightCoord2;
        }
    }


    /// <summary>
    /// The Puzzle10 move and drop messages have identical fields, so only the class type tells a
    /// handler which effect to run.
    /// </summary>
    public class Puzzle10MovePuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> RightCoord;
        public readonly Index2<RealCoord> RealCoord;

        public Puzzle10MovePuzzleFxProcess(Index2<RightCoord> rightCoord, Index2<RealCoord> realCoord) : base(GroupType.PuzzleSimple)
        {
            RightCoord = rightCoord;
            RealCoord = realCoord;
        }
    }


    public class Puzzle10DropPuzzleFxProcess : FxProcess
    {
        public readonly Index2<RightCoord> RightCoord;
        public readonly Index2<RealCoord> RealCoord;

        public Puzzle10DropPuzzleFxProcess(Index2<RightCoord> rightCoord, Index2<RealCoord> realCoord) : base(GroupType.PuzzleSimple)
        {
            RightCoord = rightCoord;
            RealCoord = realCoord;
        }
    }


    /// <summary>
    /// Like FifteenShowHoleFxProcess, it carries no data; its type alone is the message.
    /// </summary>
    public class Puzzle10ShowHoleFxProcess : FxProcess
    {
        public Puzzle10ShowHoleFxProcess() : base(GroupType.PuzzleSimple)
        {
        }
    }
}
