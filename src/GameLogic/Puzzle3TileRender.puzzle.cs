/*
 * Draws one arrow tile and animates its turn about the Z axis from a cycling direction value.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle3TileRender : PuzzleTileRender
    {
        private readonly MoveableIntCycle Direction = new MoveableIntCycle(4, 360);

        public Puzzle3TileRender(int direction, GameObject puzzleGameObject,
            Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager) :
            base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Simple, MaterialType.Unlit, assetBundleManager)
        {
            Direction.Set(direction);
            SetCurrentPosition(PuzzleHelper.GetPositionLocal(rightCoord, 0.5f));
        }


        public void Rotate(int change)
        {
            // The cycle has 4 steps over 360, so each step of change is a quarter turn, animated
            // over the given time.
            Direction.Shift(change, 3, Helper.Slow);
        }


        public void OnUpdate(float elapse)
        {
            Direction.OnUpdate(elapse);
            // The angle is negated, so a rising direction turns the tile opposite to a positive Z
            // rotation.
            GameObject.transform.localRotation = Quaternion.Euler(0, 0, -Direction.CurrentFloat);
        }
    }
}
