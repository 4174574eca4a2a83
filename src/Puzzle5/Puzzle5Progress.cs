/*
 * Holds the state of a Puzzle5 board, where a whole row or column can be shifted. Array maps each
 * right coordinate, a tile's home, to the real cell it occupies now. The constructor starts from
 * the identity mapping, and Generate scrambles it with random row and column shifts. Move asks
 * GetMoveDictionary for the new cells of the tiles on the dragged real line, found through
 * GetList, and writes them into Array. It then checks completion and returns a shift process
 * followed by a half-second timeout. GetAdditionalPuzzleTile picks the tile drawn outside the grid
 * edge during a drag, with the coordinates to draw it at.
 */
namespace GameLogic {
    using Utils;
    using System.Linq;
    using System;
    using System.Collections.Generic;

    using SYTATIA.CSharp;

    public class Puzzle5Progress : PuzzleProgress<Puzzle5StartSettings> {
        public RightCoord SetInfoRight;

        public RealCoord SetInfoReal;
        /// <summary>
        /// Key is the right coordinate, value is the real cell. The board counts as solved when
        /// every value converts back to its own key; see IsComplete.
        /// </summary>
        public Array2<RightCoord, Index2<RealCoord>> Array;

        public enum DragDirectionType {
            None,
            Horisontal,
            Vertical
        }

        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle5Progress(Random random, Puzzle5StartSettings startSettings) : base(startSettings) {
            SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfoRight);
            SelectedTileCoord.SetToNull();
            Generate(random);
        }

        private void Generate(Random random) {
            foreach (var c in Array.TraverseIndex()) {
                // Each tile starts at the real cell equal to its own coordinate, which is the
                // solved state.
                Array.Set(c, c.ToOtherIndex<RealCoord>());
            }

            {
                // All real cells; one is picked at random each iteration as the line to shift.
                var list = SetInfoReal.ToList();
                // Each iteration shifts the column of one random cell, then its row. Each shift is
                // between 0 and count-1 because random.Next(n) returns 0..n-1, and a shift of 0
                // leaves the line as it was.
                foreach (var i in Helper.Traverse(StartSettings.Iteration)) {
                    var selectedPosition = Helper.GetRandom(list, random);
                    {
                        var shift = new IndexDelta2<RealCoord>(random.Next(SetInfoReal.RowCount), 0);
                        // The vertical shift is written into Array before the horizontal
                        // dictionary is built, so the row pass sees the tiles the column pass
                        // moved into that row.
                        var dictionary = GetMoveDictionary(selectedPosition, DragDirectionType.Vertical, shift);
                        foreach (var pair in dictionary) {
                            Array[pair.Key] = pair.Value;
                        }        
                    }
                    {
                        var shift = new IndexDelta2<RealCoord>(0, random.Next(SetInfoReal.ColumnCount));
                        var dictionary = GetMoveDictionary(selectedPosition, DragDirectionType.Horisontal, shift);
                        foreach (var pair in dictionary) {
                            Array[pair.Key] = pair.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes new cells without changing Array. Each tile on the selected line gets its
        /// current real cell plus shift, passed through SetInfoReal.Mod. For example, a shift of
        /// (0,2) moves each tile in the row two columns before Mod is applied.
        /// </summary>
        public Dictionary<Index2<RightCoord>, Index2<RealCoord>> GetMoveDictionary(Index2<RealCoord> realPosition, 
                                                                                   DragDirectionType direction, 
                                                                                   IndexDelta2<RealCoord> shift) {
            var dictionary = new Dictionary<Index2<RightCoord>, Index2<RealCoord>>();
            // GetList is lazy and reads Array. That is safe here because nothing writes Array
            // until the whole dictionary is built, so every lookup sees the state before the move.
            foreach (var rightCoord in GetList(realPosition, direction)) {
                var realCoord = Array[rightCoord];
                realCoord = realCoord.Plus(shift);
                realCoord = SetInfoReal.Mod(realCoord);
                dictionary.Add(rightCoord, realCoord);
            }
            return dictionary;
        }

        public MoveResult Move(Index2<RealCoord> realPosition, DragDirectionType direction, IndexDelta2<RealCoord> shift, UnityEngine.Vector3 positionDelta) { 
            Index2<RightCoord> additionalRightCoord;
            Index2<RealCoord> additionalRealCoord;
            // This must run before Array is updated: it searches the positions from before the
            // move and applies shift itself.
            GetAdditionalPuzzleTile(realPosition, direction, positionDelta, shift, out additionalRightCoord, out additionalRealCoord);
            
            var dictionary = GetMoveDictionary(realPosition, direction, shift);
            foreach (var pair in dictionary) {
                Array[pair.Key] = pair.Value;
            }

            // Runs only after every entry of the move is written, so the completion check sees the
            // finished state.
            CheckComplete();
            {
                var moveResult = new MoveResult();
                var c = moveResult.Add(new ShiftFxProcess(dictionary, positionDelta, additionalRightCoord, additionalRealCoord));
                {
                    var t = moveResult.Add(new TimeoutFxProcess(0.5f, FxProcess.GroupType.PuzzleSimple));
                    // The 0.5 s timeout starts only when the shift process ends.
                    t.StartAfter(c);
                    return moveResult;
                }
            }
        }

        /// <summary>
        /// For each cell of the selected real row or column, yields the right coordinate of the
        /// tile sitting there, using a linear search of Array per cell. The Value access relies on
        /// every real cell being held by exactly one tile. A direction of None throws.
        /// </summary>
        public IEnumerable<Index2<RightCoord>> GetList(Index2<RealCoord> realCoord, DragDirectionType direction) {
            if (direction == DragDirectionType.Horisontal) {
                var row = SetInfoReal.Projector1.GetProj(realCoord);
                foreach (var column in SetInfoReal.Projector2.SetInfo) {
                    var index = SetInfoReal.GetIndex(row, column);
                    yield return ArrayHelper.FindIndex(Array, r => r == index).Value;
                }
            } else if (direction == DragDirectionType.Vertical) {
                var column = SetInfoReal.Projector2.GetProj(realCoord);
                foreach (var row in SetInfoReal.Projector1.SetInfo) {
                    var index = SetInfoReal.GetIndex(row, column);
                    yield return ArrayHelper.FindIndex(Array, r => r == index).Value;
                }
            } else {
                throw new Exception();
            }
        }

        public void GetAdditionalPuzzleTile(Index2<RealCoord> selectedRealCoord, DragDirectionType direction, UnityEngine.Vector3 positionDelta, IndexDelta2<RealCoord> shift, out Index2<RightCoord> rightCoord, out Index2<RealCoord> realCoord) {
            // Positive x and negative y both select MaxIndex with the inverted period. The other
            // sign of each axis selects MinIndex with the plain period.
            if (direction == DragDirectionType.Horisontal) {
                var projector1 = SetInfoReal.Projector1;
                var projector2 = SetInfoReal.Projector2;
                var projConst = projector1.GetProj(selectedRealCoord);
                if (positionDelta.x > 0) {
                    GetAdditionalPuzzleTile(projector1, projector2, projConst, projector2.SetInfo.MaxIndex, shift, projector2.SetInfo.GetPeriod().Invert(), out rightCoord, out realCoord);
                } else {
                    GetAdditionalPuzzleTile(projector1, projector2, projConst, projector2.SetInfo.MinIndex, shift, projector2.SetInfo.GetPeriod(), out rightCoord, out realCoord);
                }
            } else if (direction == DragDirectionType.Vertical) {
                var projector2 = SetInfoReal.Projector2;
                var projector1 = SetInfoReal.Projector1;
                var projConst = projector2.GetProj(selectedRealCoord);
                if (positionDelta.y < 0) {
                    GetAdditionalPuzzleTile(projector2, projector1, projConst, projector1.SetInfo.MaxIndex, shift, projector1.SetInfo.GetPeriod().Invert(), out rightCoord, out realCoord);
                } else {
                    GetAdditionalPuzzleTile(projector2, projector1, projConst, projector1.SetInfo.MinIndex, shift, projector1.SetInfo.GetPeriod(), out rightCoord, out realCoord);
                }
            } else {
                throw new Exception();
            }
        }

        private void GetAdditionalPuzzleTile<TConst, TVar>(IProjector<RealCoord, TConst> projectorConst,
                                              IProjector<RealCoord, TVar> projectorVar,
                                              Index1<TConst> projConst,
                                              Index1<TVar> mostIndex, IndexDelta2<RealCoord> shift,
                                              IndexDelta1<TVar> period,
                                              out Index2<RightCoord> rightCoord,
                                              out Index2<RealCoord> realCoord) where TConst : SetInfo1<TConst> where TVar : SetInfo1<TVar> {
            // Finds the tile on the fixed line whose shifted position, after Mod, falls on
            // mostIndex. First throws if there is none.
            var pair = Array.TraverseWithIndex().First(p => projectorConst.GetProj(p.Object) == projConst && projectorVar.GetProj(SetInfoReal.Mod(p.Object.Plus(shift))) == mostIndex);
            rightCoord = pair.Index;
            {
                var r = pair.Object;
                realCoord = r.Plus(shift);
                realCoord = SetInfoReal.Mod(realCoord);
                // The coordinate is moved along the moving axis by period. The caller pairs
                // MaxIndex with the inverted period and MinIndex with the plain one.
                projectorVar.SetProj(ref realCoord, projectorVar.GetProj(realCoord).Plus(period));
            }
        }

        #region IPuzzleProgress implementation

        public override bool IsComplete() {
            // Solved only when every tile's real cell, converted to a right coordinate, equals the
            // tile's own key.
            return Array.TraverseWithIndex().All(pair => pair.Object.ToOtherIndex<RightCoord>() == pair.Index);
        }

        #endregion

        
    }
}
