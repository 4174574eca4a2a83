/*
 * Draws one Puzzle4 tile with an alpha material. Its opacity follows an animated visibility value
 * and its position follows an animated vector, and OnUpdate must be called every frame to apply
 * both. Hole tiles start hidden at their home cell, so that Show later fades them in there; all
 * other tiles start visible at their current cell.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle4TileRender : PuzzleTileRender
    {
        readonly MoveableBool Visible = new MoveableBool(false);
        VersionFloat01 VisibleVersion;
        readonly MoveableVector3 Position = new MoveableVector3();
        readonly Index2<RealCoord> RealPosition;
        readonly bool IsHole;
        readonly Material Material;

        public Puzzle4TileRender(Index2<RealCoord> realPosition, bool isHole, GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager)
            : base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Simple, MaterialType.Alpha, assetBundleManager)
        {
            RealPosition = realPosition;
            IsHole = isHole;
            if (isHole)
            {
                Vector3 position = PuzzleHelper.GetPositionLocal(rightCoord, 0.5f);
                Position.Set(position);
                SetCurrentPosition(position);
                Visible.Set(false, true);
            }
            else
            {
                Vector3 position = PuzzleHelper.GetPositionLocal(realPosition, 0.5f);
                Position.Set(position);
                SetCurrentPosition(position);
                Visible.Set(true, true);
            }
            Visible.SetSpeed(2);
            Material = GameObject.GetComponent<Renderer>().material;
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            Position.OnUpdate(elapse);
            SetCurrentPosition(Position.Current);

            // The material colour is rewritten only when the visibility value changes. The object
            // is deactivated when the value reaches zero and reactivated when it leaves zero.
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

        public void MoveTo(Index2<RealCoord> realPosition)
        {
            Vector3 position = PuzzleHelper.GetPositionLocal(realPosition, 0.5f);
            // Slides to the cell's centre over a fixed time of 3, using Helper.Slow easing.
            Position.MoveWithConstTime(position, 3, Helper.Slow, false);
        }

        public void Show()
        {
            Visible.Set(true);
        }
    }
}
