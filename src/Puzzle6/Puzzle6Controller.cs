/*
 * Runs a Puzzle6 level: it constructs the progress, grid manager and fx controller for the base
 * controller, and turns mouse input into row and column shifts. While enabled, OnUpdate either
 * highlights the hovered tile and starts a drag on press, or follows the drag in progress. A drag
 * waits until the pointer moves more than 0.15 from the tile's cell, then fixes a horizontal or
 * vertical direction. SelectDirection then collects the lines that Progress groups with the
 * grabbed tile, and all their tiles. Those tiles follow the pointer along that axis, and going
 * past 0.6 asks Progress to shift the lines one step. Releasing the button ends the drag in
 * StopDrag.
 */
namespace GameLogic {
    using DataBaseLib;
    using System;
    using UnityEngine;
    using Utils;
    using System.Collections.Generic;
    using SYTATIA.CSharp;
    
    public class Puzzle6Controller : PuzzleController<Puzzle6StartSettings, Puzzle6Progress, Puzzle6GridManager, Puzzle6FxController>{
        public Puzzle6Controller(LevelNumber levelNumber, Puzzle6StartSettings puzzle6StartSettings, 
                                 PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui, 
		                         PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, PuzzleCompletedPanelGui puzzleCompletedPanelGui, 
		                         PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui, 
		                         StateMachineData stateMachineData, IStateMachine stateMachine) : 
                base(levelNumber, puzzle6StartSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, 
                     puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine) {
        }

        
        #region PuzzleController implementation

        protected override Puzzle6Progress ConstructPuzzleProgress(System.Random random, Puzzle6StartSettings startSettings) {
            return new Puzzle6Progress(random, startSettings);
        }

        protected override Puzzle6GridManager ConstructGridManager(Puzzle6Progress progress) {
            return new Puzzle6GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle6FxController ConstructPuzzleFxController(Puzzle6GridManager gridManager) {
            return new Puzzle6FxController(gridManager);
        }	

        /// <summary>
        /// Stays None from the press until the pointer leaves the 0.15 dead zone.
        /// </summary>
        private Puzzle6Progress.DragDirectionType DragDirection;

        /// <summary>
        /// Every render that is offset with the pointer; rebuilt by SelectDirection.
        /// </summary>
        private readonly List<Puzzle6TileRender> DragedTileList = new List<Puzzle6TileRender>();
		        
        private bool Drag = false;
        private Puzzle6TileRender DragedTile;

        /// <summary>
        /// The right columns or rows being dragged, as returned by Progress. These lists are only
        /// cleared by SelectDirection, not by StopDrag.
        /// </summary>
        private readonly List<Index1<RightColumn>> DraggedRightColumnList = new List<Index1<RightColumn>>();
        private readonly List<Index1<RightRow>> DraggedRightRowList = new List<Index1<RightRow>>();

        private void DragUpdate() {
            var sceneMousePosition = GridManager.GetMousePosition(Camera, 0.5f);
            // Adding the grab offset from the press keeps the tile under the same point of the
            // pointer instead of snapping its centre to it.
            var selectedTilePosition = sceneMousePosition + TileDelta;

            // Measured from the rest position of the grabbed tile's real cell, not from where the
            // press happened.
            var delta = selectedTilePosition - PuzzleHelper.GetPositionLocal(DragedTile.RealCoord, 0.5f);
            switch (DragDirection) {
                case Puzzle6Progress.DragDirectionType.None:
                    delta.z = 0;
                    if (delta.magnitude > 0.15f) {
                        // Example: a delta of (0.2, -0.1) has length about 0.22, past 0.15, and
                        // |x| > |y|, so the drag becomes horizontal. A tie goes vertical.
                        var direction = Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? Puzzle6Progress.DragDirectionType.Horisontal : Puzzle6Progress.DragDirectionType.Vertical;
                        SelectDirection(direction);
                    }
                    break;
                case Puzzle6Progress.DragDirectionType.Horisontal:
                    delta.y = 0;
                    delta.z = -1;
                    foreach (var tile in DragedTileList) {
                        tile.SetPosition(tile.RealCoord, delta);
                    }
                    // Past 0.6 cells the shift is attempted. If CanShiftColunm refuses, the tiles
                    // keep following the pointer and no shift happens.
                    if (delta.x < -0.6f || delta.x > 0.6f) {
                        var direction = delta.x > 0 ? 1 : -1;
                        if (Progress.CanShiftColunm(DraggedRightColumnList, direction)) {
                            var moveResult = Progress.ShiftColumn(DraggedRightColumnList, direction);
                            FxController.Execute(moveResult);
                        }
                    }
                    break;
                case Puzzle6Progress.DragDirectionType.Vertical:
                    delta.x = 0;
                    delta.z = -1;
                    foreach (var tile in DragedTileList) {
                        tile.SetPosition(tile.RealCoord, delta);
                    }
                    if (delta.y < -0.6f || delta.y > 0.6f) {
                        // Unlike the horizontal case, a negative (downward) y gives +1.
                        var direction = delta.y < 0 ? 1 : -1;
                        if (Progress.CanShiftRow(DraggedRightRowList, direction)) {
                            var moveResult = Progress.ShiftRow(DraggedRightRowList, direction);
                            FxController.Execute(moveResult); 
                        }
                    }
                    break;
            }

            // The button is checked after this frame's movement is handled, so the last offset or
            // shift still applies before the drag ends.
            if (!Input.GetMouseButton(0)) {
                StopDrag();        
            }
        }

        private void StopDrag() {
            // Only a chosen direction asks Progress to detach lines. A release while still None
            // just clears the drag state.
            switch (DragDirection) {
                case Puzzle6Progress.DragDirectionType.Horisontal:
                    var moveResult = Progress.DetachColumn(DraggedRightColumnList);
                    FxController.Execute(moveResult);
                    break;
                case Puzzle6Progress.DragDirectionType.Vertical:
                    var moveResult2 = Progress.DetachRow(DraggedRightRowList);
                    FxController.Execute(moveResult2);
                    break;
            }

            DragedTileList.Clear();
            Drag = false;
            DragedTile = null;
        }

        private void SelectDirection(Puzzle6Progress.DragDirectionType directionType) {
            DragedTileList.Clear();
            DraggedRightColumnList.Clear();
            DraggedRightRowList.Clear();
            DragDirection = directionType;
            if (directionType == Puzzle6Progress.DragDirectionType.Horisontal) {
                // Progress decides which right columns travel with the grabbed tile. Every tile in
                // those columns is gathered by right coordinate.
                DraggedRightColumnList.AddRange(Progress.GetColumnList(DragedTile.RightCoord));
                foreach (var column in DraggedRightColumnList) {
                    foreach (var row in Progress.SetInfoRight.Projector1.SetInfo) {
                        var index = Progress.SetInfoRight.GetIndex(row, column);
                        DragedTileList.Add(GridManager.GetPuzzleTile(index));
                    }                
                }
            } else {
                // Same as the horizontal case, with rows: every tile in the rows Progress returns
                // is gathered.
                DraggedRightRowList.AddRange(Progress.GetRowList(DragedTile.RightCoord));
                foreach (var row in DraggedRightRowList) {
                    foreach (var column in Progress.SetInfoRight.Projector2.SetInfo) {
                        var index = Progress.SetInfoRight.GetIndex(row, column);
                        DragedTileList.Add(GridManager.GetPuzzleTile(index));
                    }                
                }
            }
        }

        private Vector3 TileDelta;
        private Vector3 TileStart;

        private Vector3 PositionDelta;
        private IndexDelta2<RealCoord> Shift;
        Utils.VersionValue<int> ShiftVersion = new Utils.VersionValue<int>(0);
        private void NoDragUpdate() {
            // While not dragging, each frame highlights the tile under the pointer, or hides the
            // highlight when there is none.
            var pickable = GridManager.GetSelectedPuzzleTile(Camera);
            if (pickable != null) {
                GridManager.ShowSelection(pickable, 1);
                // A drag can only begin with a press over a tile. The Drag check keeps a second
                // press from restarting one.
                if (Input.GetMouseButtonDown(0) && !Drag) {
                    DragDirection = Puzzle6Progress.DragDirectionType.None;
                    Drag = true;
                    DragedTile = pickable;

                    TileStart = pickable.CurrentPosition;
                    var sceneMousePosition = GridManager.GetMousePosition(Camera, 0.5f);
                    var tilePosition = pickable.CurrentPosition;
                    // The offset from pointer to tile centre at the moment of the press, reused by
                    // DragUpdate.
                    TileDelta = tilePosition - sceneMousePosition;


                }
            } else {
                GridManager.HideSelection();
            }

        }

        protected override void OnWin() {
            GridManager.HideSelection();
        }

        protected override string GetPuzzleDesription() {
            return StateMachineData.GetLocalizedText(LocalizedTextType.Puzzle6Description);
        }

        #endregion
        
        #region IUpdatable implementation
        
        public override void OnUpdate(float elapse) {
            base.OnUpdate(elapse);
            // The base update runs every frame, but input is handled only while Enable is true.
            if (!Enable) return;
            
            if (Drag) {
                DragUpdate();
            } else {
                NoDragUpdate();
            }                
        }
        
        #endregion
    }
}
