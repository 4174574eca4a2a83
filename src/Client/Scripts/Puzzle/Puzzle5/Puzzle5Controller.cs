/*
 * Handles input for Puzzle5, where dragging a tile shifts its whole row or column. When no drag is
 * active, the tile under the cursor is highlighted and a mouse press starts a drag. During a drag,
 * the axis is chosen once the pointer has moved far enough; after that, the dragged tile, the rest
 * of its line and one extra tile are positioned every frame. Releasing the button commits the
 * shift through Progress.Move and plays the returned effects. The drag fields are shared between
 * these steps and are reset when the drag stops.
 */
using System;
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle5Controller : PuzzleController<Puzzle5StartSettings, Puzzle5Progress, Puzzle5GridManager, Puzzle5FxController>
    {
        Puzzle5Progress.DragDirectionType DragDirection;
        bool Drag;
        Puzzle5TileRender DragedTile;
        readonly List<Puzzle5TileRender> DragedTileList = new List<Puzzle5TileRender>();
        /// <summary>
        /// Offset from the mouse to the tile at press time, so the tile keeps its grip point
        /// instead of jumping to the cursor.
        /// </summary>
        Vector3 TileDelta;
        Vector3 TileStart;
        /// <summary>
        /// Sub-cell offset of the line from the centre of its cell, kept along the drag axis only.
        /// </summary>
        Vector3 PositionDelta;
        /// <summary>
        /// Whole-cell displacement of the target cell from DragedTile.RealCoord.
        /// </summary>
        IndexDelta2<RealCoord> Shift;
        /// <summary>
        /// Last whole-cell shift along the drag axis; each change plays the shift sound.
        /// </summary>
        VersionValue<int> ShiftVersion = new VersionValue<int>(0);

        public Puzzle5Controller(LevelNumber levelNumber, Puzzle5StartSettings puzzle5StartSettings, PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui, PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, puzzle5StartSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        override protected Puzzle5Progress ConstructPuzzleProgress(System.Random random, Puzzle5StartSettings startSettings)
        {
            return new Puzzle5Progress(random, startSettings);
        }

        override protected Puzzle5GridManager ConstructGridManager(Puzzle5Progress progress)
        {
            return new Puzzle5GridManager(progress, StateMachineData.AssetBundleManager);
        }

        override protected Puzzle5FxController ConstructPuzzleFxController(Puzzle5GridManager gridManager)
        {
            return new Puzzle5FxController(gridManager);
        }

        private void DragUpdate()
        {
            Vector3 mousePosition = GridManager.GetMousePosition(Camera, 0.5f);
            Vector3 newTilePosition = mousePosition + TileDelta;
            Vector3 delta = TileStart - newTilePosition;
            switch (DragDirection)
            {
                case Puzzle5Progress.DragDirectionType.None:
                    {
                        delta.z = 0;
                        // No axis is picked until the pointer has moved more than 0.15 in the
                        // board plane; then the larger of the x and y components decides. For
                        // example, a move of (0.2, 0.05) has length about 0.21 and picks
                        // horizontal.
                        if (delta.magnitude > 0.15f)
                        {
                            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                            {
                                SelectDirection(Puzzle5Progress.DragDirectionType.Horisontal);
                            }
                            else
                            {
                                SelectDirection(Puzzle5Progress.DragDirectionType.Vertical);
                            }
                        }
                        break;
                    }
                case Puzzle5Progress.DragDirectionType.Horisontal:
                    {
                        RealCoord setInfo = Progress.SetInfoReal;
                        bool isMin;
                        bool isMax;
                        // Column is the free axis and the row is held at the dragged tile's row.
                        // The target cell is clamped to the board, with flags for whether it is
                        // the first or last column.
                        Index2<RealCoord> realCoord = DragUpdateDirection(newTilePosition, setInfo.Projector2, setInfo.Projector1, out isMin, out isMax);
                        Vector3 center = PuzzleHelper.GetPositionLocal(realCoord, 0.5f);
                        PositionDelta = newTilePosition - center;
                        PositionDelta.y = 0;
                        // At the first or last column the offset may not point further out, so the
                        // line cannot slide past the board edge.
                        if (isMin && PositionDelta.x < 0)
                        {
                            PositionDelta.x = 0;
                        }
                        if (isMax && PositionDelta.x > 0)
                        {
                            PositionDelta.x = 0;
                        }
                        Shift = realCoord.Minus(DragedTile.RealCoord);
                        DragedTile.SetPosition(realCoord, PositionDelta);
                        SetDragShift(PositionDelta);
                        Index2<RightCoord> rightCoordAdditional;
                        Index2<RealCoord> realCoordAdditional;
                        // Progress picks one extra tile from the drag state, and the grid manager
                        // places it with the same sub-cell offset.
                        Progress.GetAdditionalPuzzleTile(DragedTile.RealCoord, DragDirection, PositionDelta, Shift, out rightCoordAdditional, out realCoordAdditional);
                        GridManager.AdditionalPuzzleSetPosition(PositionDelta, realCoordAdditional, rightCoordAdditional);
                        ShiftVersion.Set(Shift.Column);
                        if (ShiftVersion.Changed)
                        {
                            SoundManager.Instance.Play(SoundType.Puzzle5Shift);
                        }
                        break;
                    }
                case Puzzle5Progress.DragDirectionType.Vertical:
                    {
                        RealCoord setInfo = Progress.SetInfoReal;
                        bool isMin;
                        bool isMax;
                        // Same steps with row as the free axis. The y sign tests are the reverse
                        // of the x tests above: a positive y offset is dropped at the first row
                        // and a negative one at the last row.
                        Index2<RealCoord> realCoord = DragUpdateDirection(newTilePosition, setInfo.Projector1, setInfo.Projector2, out isMin, out isMax);
                        Vector3 center = PuzzleHelper.GetPositionLocal(realCoord, 0.5f);
                        PositionDelta = newTilePosition - center;
                        PositionDelta.x = 0;
                        if (isMin && PositionDelta.y > 0)
                        {
                            PositionDelta.y = 0;
                        }
                        if (isMax && PositionDelta.y < 0)
                        {
                            PositionDelta.y = 0;
                        }

                        Shift = realCoord.Minus(DragedTile.RealCoord);
                        DragedTile.SetPosition(realCoord, PositionDelta);
                        SetDragShift(PositionDelta);
                        Index2<RightCoord> rightCoordAdditional;
                        Index2<RealCoord> realCoordAdditional;
                        Progress.GetAdditionalPuzzleTile(DragedTile.RealCoord, DragDirection, PositionDelta, Shift, out rightCoordAdditional, out realCoordAdditional);
                        GridManager.AdditionalPuzzleSetPosition(PositionDelta, realCoordAdditional, rightCoordAdditional);
                        ShiftVersion.Set(Shift.Row);
                        if (ShiftVersion.Changed)
                        {
                            SoundManager.Instance.Play(SoundType.Puzzle5Shift);
                        }
                        break;
                    }
            }
            // Checked after positioning, so the shift and offset from this last frame are the ones
            // committed.
            if (!Input.GetMouseButton(0))
            {
                StopDrag();
            }
        }

        private void StopDrag()
        {
            // A press released before an axis was chosen commits nothing; the drag state is
            // cleared either way.
            if (DragDirection != Puzzle5Progress.DragDirectionType.None)
            {
                MoveResult result = Progress.Move(DragedTile.RealCoord, DragDirection, Shift, PositionDelta);
                FxController.Execute(result);
            }
            DragedTileList.Clear();
            Drag = false;
            DragedTile = null;
        }

        /// <summary>
        /// Moves every other tile in the line by the current whole-cell shift, brings the result
        /// back into the board with SetInfoReal.Mod, and applies the same sub-cell offset.
        /// </summary>
        private void SetDragShift(Vector3 positionDelta)
        {
            foreach (var i in DragedTileList)
            {
                Index2<RealCoord> realCoord = i.RealCoord.Plus(Shift);
                realCoord = Progress.SetInfoReal.Mod(realCoord);
                i.SetPosition(realCoord, positionDelta);
            }
        }

        private void SelectDirection(Puzzle5Progress.DragDirectionType directionType)
        {
            DragDirection = directionType;
            // Gathers the other tiles in the dragged tile's row or column, skipping the dragged
            // tile itself. This runs once per drag, because the direction is only chosen while it
            // is still None.
            foreach (Index2<RightCoord> rightCoord in Progress.GetList(DragedTile.RealCoord, directionType))
            {
                if (DragedTile.RightCoord != rightCoord)
                {
                    DragedTileList.Add(GridManager.GetPuzzleTile(rightCoord));
                }
            }
        }

        /// <summary>
        /// Converts a position to a cell and clamps the free-axis index between its min and max. It
        /// then copies the fixed-axis index from the dragged tile and reports whether the free
        /// index landed on either bound. T1 is the free axis and T2 is the fixed axis.
        /// </summary>
        private Index2<RealCoord> DragUpdateDirection<T1, T2>(Vector3 tilePosition, IProjector<RealCoord, T1> projectorVar, IProjector<RealCoord, T2> projectorConst, out bool isMin, out bool isMax)
            where T1 : SetInfo1<T1>
            where T2 : SetInfo1<T2>
        {
            Index2<RealCoord> newPosition = PuzzleHelper.GetCoord<RealCoord>(tilePosition);
            Index1<T1> source = projectorVar.GetProj(newPosition);
            Index1<T1> min = projectorVar.SetInfo.MinIndex;
            Index1<T1> max = projectorVar.SetInfo.MaxIndex;
            if (min.Compare(source) == CompareResult.GreedThan)
            {
                projectorVar.SetProj(ref newPosition, min);
            }
            if (source.Compare(max) == CompareResult.GreedThan)
            {
                projectorVar.SetProj(ref newPosition, max);
            }
            projectorConst.CopyProj(ref newPosition, DragedTile.RealCoord);
            isMin = projectorVar.GetProj(newPosition) == min;
            isMax = projectorVar.GetProj(newPosition) == max;
            return newPosition;
        }

        private void NoDragUpdate()
        {
            Puzzle5TileRender puzzleTileRender = GridManager.GetSelectedPuzzleTile(Camera);
            if (puzzleTileRender != null)
            {
                // Only a tile whose current cell is a value in Progress.Array can be highlighted
                // or dragged.
                if (Progress.Array.FindIndex(i => puzzleTileRender.RealCoord == i).IsJust)
                {
                    GridManager.ShowSelection(puzzleTileRender, 1);
                    // A press records the dragged tile, its start position and the mouse-to-tile
                    // offset; the axis stays None until DragUpdate picks it.
                    if (Input.GetMouseButtonDown(0) && !Drag)
                    {
                        DragDirection = Puzzle5Progress.DragDirectionType.None;
                        Drag = true;
                        DragedTile = puzzleTileRender;
                        TileStart = puzzleTileRender.CurrentPosition;
                        Vector3 mousePosition = GridManager.GetMousePosition(Camera, 0.5f);
                        Vector3 tilePosition = puzzleTileRender.CurrentPosition;
                        TileDelta = tilePosition - mousePosition;
                    }
                }
            }
            else
            {
                GridManager.HideSelection();
            }
        }

        override protected void OnWin()
        {
            GridManager.HideSelection();
        }

        override protected string GetPuzzleDesription()
        {
            return StateMachineData.GetLocalizedText(LocalizedTextType.PuzzleDescription5);
        }

        override public void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            // The base update runs even while input is disabled; only the drag handling is
            // skipped.
            if (!Enable)
            {
                return;
            }

            if (Drag)
            {
                DragUpdate();
            }
            else
            {
                NoDragUpdate();
            }
        }
    }
}
