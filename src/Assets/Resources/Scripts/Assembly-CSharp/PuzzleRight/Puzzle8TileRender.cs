/*
 * Draws one simple tile at its current real position, resting at depth 0.5. MoveTo starts a 0.5 s
 * slide from one real position to another at the given depth. OnUpdate blends between the two ends
 * while the slide runs and snaps to the resting position when it ends.
 */
using System;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle8TileRender : PuzzleTileRender
    {
        public Index2<RealCoord> CurrentCoord;
        public Index2<RealCoord> FromCoord;

        private Single MoveZ;
        private readonly SimpleAnimator MoveAnimator = new SimpleAnimator(0.5f);

        public Puzzle8TileRender(GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index2<RealCoord> currentCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager) :
            base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Simple, MaterialType.Unlit, assetBundleManager)
        {
            CurrentCoord = currentCoord;
            SetCurrentPosition(PuzzleHelper.GetPositionLocal(CurrentCoord, 0.5f));
        }

        public void MoveTo(Index2<RealCoord> fromTileCoord, Index2<RealCoord> toTileCoord, Single moveZ)
        {
            MoveZ = moveZ;
            FromCoord = fromTileCoord;
            // CurrentCoord moves to the target at once, so the logical position is already final
            // while the slide plays.
            CurrentCoord = toTileCoord;
            MoveAnimator.Start();
        }

        public void OnUpdate(Single elapse)
        {
            MoveAnimator.OnUpdate(elapse);

            if (MoveAnimator.InProgress)
            {
                var from = PuzzleHelper.GetPositionLocal(FromCoord, MoveZ);
                GameObject.transform.localPosition = from;
                
                var to = PuzzleHelper.GetPositionLocal(CurrentCoord, MoveZ);
                GameObject.transform.localPosition = to;

                // The position is blended from start to target by a weight derived from the
                // animator progress.
                SetCurrentPosition(RenderHelper.Interpolate(MoveAnimator.Progress.Cos(), from, to));
            }

            if (MoveAnimator.Finished)
            {
                // Once finished, the tile settles back at the target with the 0.5 resting depth.
                SetCurrentPosition(PuzzleHelper.GetPositionLocal(CurrentCoord, 0.5f));
            }
        }
    }
}
