/*
 * Represents one draggable tile of the sliding-column puzzle. It keeps its displayed RealCoord
 * apart from the RightCoord slot held by the base. Position is animated through a
 * MoveableVector3Imp and visibility is faded through a MoveableBool. First-row tiles start
 * invisible and without a collider until Show is called. OnUpdate must run on every frame to push
 * the animated values into the transform, the material colour and the GameObject's active state.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle10TileRender : PuzzleTileRender
    {
        public RealCoord SetInfoRealCoord;
        public Index2<RealCoord> RealCoord;

        readonly MoveableBool Visible = new MoveableBool(false);
        VersionFloat01 VisibleVersion;
        readonly MoveableVector3Imp Position = new MoveableVector3Imp();
        readonly Material Material;

        public Puzzle10TileRender(RightCoord setInfoRightCoord, RealCoord setInfoRealCoord, Index2<RealCoord> realCoord, GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager)
            : base(puzzleGameObject, rightCoord, levelIndex, PuzzleTileRender.PrefabType.Mirror, PuzzleTileRender.MaterialType.Alpha, assetBundleManager)
        {
            SetInfoRealCoord = setInfoRealCoord;
            RealCoord = realCoord;

            // The starting position is the local position of the tile's real cell, using 0.5 as
            // the GetPositionLocal argument.
            Position.Set(realCoord.GetPositionLocal(0.5f));

            Material = GameObject.GetComponent<Renderer>().material;
            // Only tiles outside the first row start visible. The collider follows that
            // visibility, so hidden tiles cannot be hit.
            var visible = setInfoRightCoord.Projector1.GetProj(rightCoord) != setInfoRightCoord.Projector1.SetInfo.MinIndex;
            Visible.Set(visible, true);
            SetColliderEnabled(visible);
        }
        public void MoveTo(Index2<RealCoord> realCoord)
        {
            // RealCoord changes immediately, so lookups by real position see the destination
            // before the animation ends.
            this.RealCoord = realCoord;
            Position.MoveWithConstTime(realCoord.GetPositionLocal(0.5f),Vector3.zero, 3f, Helper.Square);
        }
        public void MoveImpTo(Index2<RealCoord> realCoord)
        {
            this.RealCoord = realCoord;
            Position.MoveWithConstTime(realCoord.GetPositionLocal(0.5f),new Vector3(0f, 1f, 0f), 3f, Helper.Trivial);
        }
        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            Position.OnUpdate(elapse);

            SetCurrentPosition(Position.Current);

            // The material colour is rewritten only when the visibility value changes, and the
            // GameObject is toggled only when that value crosses zero.
            VisibleVersion.Set(Visible.ValueFloat);
            if (VisibleVersion.Changed)
            {
                Material.SetColor("_Color", RenderHelper.WhiteColor(Visible.ValueFloat));
            }
            if (Visible.IsZeroVersion.Changed)
            {
                GameObject.SetActive(Visible.NoZero());
            }
        }
        public void Show()
        {
            Visible.Set(true);
        }
        public void SetPosition(Vector3 pos)
        {
            // The position is clamped to the grid: x to [0, ColumnCount-1] and y to
            // [-(RowCount-1), 0]. For example, with 4 columns an x of 5.2 becomes 3 and an x of
            // -0.4 becomes 0; z is left unchanged.
            if (pos.x < 0f)
            {
                pos.x = 0f;
            }
            if (pos.x > (SetInfoRealCoord.ColumnCount - 1))
            {
                pos.x = SetInfoRealCoord.ColumnCount - 1;
            }
            if (pos.y > 0f)
            {
                pos.y = 0f;
            }
            if (pos.y < -(SetInfoRealCoord.RowCount - 1))
            {
                pos.y = -(SetInfoRealCoord.RowCount - 1);
            }
            Position.Set(pos);
        }
    }
}
