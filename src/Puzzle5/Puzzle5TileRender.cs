/*
 * Draws one Puzzle5 tile that slides between real cells and is clipped to the board. MoveTo
 * animates toward a cell, SetPosition jumps to a cell plus an offset, and SetRightCoord changes
 * which part of the texture is shown. Each frame, OnUpdate advances the motion, then crops the
 * tile's scale and position to the board edges, turning it off when almost nothing is left.
 */
namespace GameLogic {
    using UnityEngine;
    using Utils;
    using DataBaseLib;
    using SYTATIA.CSharp;
    public class Puzzle5TileRender : PuzzleTileRender {
        public RealCoord SetInfoRealCoord;
        public Index2<RealCoord> RealCoord;

        private readonly MoveableVector3 Position = new MoveableVector3();

        /// <summary>
        /// Cleared by Hide and set again by SetPosition. Even while true, OnUpdate keeps the object
        /// off if the clipped tile is too small.
        /// </summary>
        private bool Visible = true;

        private float MoveZ = 0;

        public Puzzle5TileRender(RealCoord setInfoRealCoord, Index2<RealCoord> realCoord, GameObject puzzleGameObject, 
                                 Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager) : base(puzzleGameObject, rightCoord, levelIndex
                                                , PrefabType.Simple, MaterialType.Unlit, assetBundleManager) {
            SetInfoRealCoord = setInfoRealCoord;
            RealCoord = realCoord;
            // The first position is set directly, with no animation.
            Position.Set(PuzzleHelper.GetPositionLocal(realCoord, 0.5f));
        }

        public void MoveTo(Index2<RealCoord> realCoord) {
            RealCoord = realCoord;
            Position.MoveWithConstTime(PuzzleHelper.GetPositionLocal(realCoord, 0.5f), 3, Helper.Slow, false);
        }

        public void SetRightCoord(Index2<RightCoord> rightCoord) {
            RightCoord = rightCoord;
            {
                var columnCount = SetInfoRealCoord.ColumnCount;
                var rowCount = SetInfoRealCoord.RowCount;
                // Shows a single cell of the texture, 1/columnCount wide and 1/rowCount tall. The
                // vertical offset is flipped so row 0 takes the top strip: with 4 rows, right row
                // 0 gets v offset 3/4.
                SetMaterialScale(new Vector2(1f / columnCount, 1f / rowCount), new Vector2(1f / columnCount * RightCoord.Value2, 1f / rowCount * (rowCount - 1 - RightCoord.Value1)));
            }
        }

        public void SetPosition(Index2<RealCoord> realCoord, Vector3 positionDelta) {
            Position.Set(PuzzleHelper.GetPositionLocal(realCoord, 0.5f) + positionDelta);
            Visible = true;
        }

        public void OnUpdate(float elapse) {
            Position.OnUpdate(elapse);
            {
                var current = Position.Current;
                // The tile is a unit square around its current position. The limits below keep it
                // inside x from -0.5 to ColumnCount-0.5 and y from 0.5 down to -RowCount+0.5.
                var left = current.x - 0.5f;
                var right = current.x + 0.5f;
                var top = current.y + 0.5f;
                var bottom = current.y - 0.5f;

                {
                    Helper.LimitDown(ref left, -0.5f);
                    Helper.LimitUp(ref right, SetInfoRealCoord.ColumnCount - 1 + 0.5f);

                    Helper.LimitUp(ref top, 0.5f);
                    Helper.LimitDown(ref bottom, -SetInfoRealCoord.RowCount + 1 - 0.5f);
                }

                {
                    // Example: a tile at x=-0.3 has its left edge clamped from -0.8 to -0.5,
                    // giving width 0.7 and centre -0.15, so only the part on the board is drawn.
                    var x = (left + right) / 2;
                    var y = (top + bottom) / 2;

                    var width = right - left;
                    var height = top - bottom;

                    SetCurrentScale(new Vector3(width, height, 1));
                    SetCurrentPosition(new Vector3(x, y, current.z));
                    // The tile is off when its clipped width or height is 0.01 or less, or after
                    // Hide.
                    GameObject.SetActive(width > 0.01f && height > 0.01f && Visible);
                }
            }
        }

        public void Hide() {
            Visible = false;
            GameObject.SetActive(false);
        }    
    }
}
