/*
 * Renders one two-sided mirror tile whose BackSide child gets the same material, texture and
 * texture scaling as the front, so Init must find BackSide before any material setter runs. The
 * tile keeps its solved slot (RightCoord in the base) and its current real position. The parity of
 * the row and column distance between them decides whether the face is shown flipped. MoveTo sets
 * up a half-turn roll about the midpoint between the old and new positions. OnUpdate plays that
 * roll over 0.333 s, then holds the final position and flip rotation.
 */
using System;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle7TileRender : PuzzleTileRender
    {
        public RealCoord SetInfoRealCoord;
        public Index2<RealCoord> RealCoord;

        private GameObject BackSide;

        private Vector3 Position;
        private Boolean FlipVertical;
        private Boolean FlipHorizontal;

        private Vector3 AxisPosition;
        private Vector3 AxisShift;
        private Vector3 AxisDirection;
        private Boolean FlipVerticalPrev;
        private Boolean FlipHorizontalPrev;

        private readonly SimpleAnimator MoveAnimator = new SimpleAnimator(0.333f);

        public Puzzle7TileRender(RealCoord setInfoRealCoord, Index2<RealCoord> realCoord, GameObject puzzleGameObject, Index2<RightCoord> rightCoord,
            Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager) : 
            base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Mirror, MaterialType.Unlit, assetBundleManager)
        {
            SetInfoRealCoord = setInfoRealCoord;
            RealCoord = realCoord;
            Position = PuzzleHelper.GetPositionLocal(realCoord, 3);
            // The flip is taken from the starting position, so a shuffled tile can already show
            // its back side before any move.
            CalcFlip(RealCoord, out FlipHorizontal, out FlipVertical);
        }

        protected override void Init()
        {
            BackSide = GameObject.GetChild("BackSide");
        }

        public void MoveTo(Index2<RealCoord> realCoord, Boolean first)
        {
            Index2<RealCoord> prevRealCoord = RealCoord;

            RealCoord = realCoord;
            // AxisPosition is the midpoint between the old and new positions, and AxisShift points
            // from the old position to that midpoint.
            AxisPosition = (PuzzleHelper.GetPositionLocal(realCoord, 3) + PuzzleHelper.GetPositionLocal(prevRealCoord, 3)) / 2;
            AxisShift = AxisPosition - PuzzleHelper.GetPositionLocal(prevRealCoord, 3);
            // (y, -x) is perpendicular to the shift in the xy-plane. The two swapped tiles have
            // opposite shifts, so negating the first one gives both tiles the same axis vector.
            AxisDirection = new Vector3(AxisShift.y, -AxisShift.x).normalized*(first ? -1 : 1);

            // The old flips are kept because during the roll the rotation is applied on top of the
            // old orientation; the new flips only take effect once the animator stops.
            FlipHorizontalPrev = FlipHorizontal;
            FlipVerticalPrev = FlipVertical;

            MoveAnimator.Start();

            Position = PuzzleHelper.GetPositionLocal(realCoord, 3);
            CalcFlip(realCoord, out FlipHorizontal, out FlipVertical);
        }

        public void CalcFlip(Index2<RealCoord> realCoord, out Boolean flipHorizontal, out Boolean flipVertical)
        {
            // Example: a tile whose solved slot is (0,0) and which now sits at real (1,2) has row
            // delta 1 and column delta 2, so flipVertical is true and flipHorizontal is false.
            IndexDelta2<RightCoord> indexDelta2 = realCoord.ToOtherIndex<RightCoord>().Minus(RightCoord);
            flipHorizontal = Helper.Mod(indexDelta2.Column, 2) == 1;
            flipVertical = Helper.Mod(indexDelta2.Row, 2) == 1;
        }

        public void OnUpdate(Single elapse)
        {
            MoveAnimator.OnUpdate(elapse);

            if (MoveAnimator.InProgress)
            {
                // Progress 0..1 maps to 0..180 degrees. At 0, AxisPosition - AxisShift is the old
                // position. At 180 degrees about an axis perpendicular to the shift, the shift is
                // negated, which gives AxisPosition + AxisShift, the new position.
                Quaternion rotation = Quaternion.AngleAxis(MoveAnimator.Progress*180, AxisDirection);
                Vector3 sphericalPosition = AxisPosition - rotation*AxisShift;
                SetCurrentPosition(sphericalPosition);
                SetCurrentRotation(rotation*RotationFromFlip(FlipHorizontalPrev, FlipVerticalPrev));
            }
            else
            {
                // When idle, the final rotation and position are written every frame.
                SetCurrentRotation(RotationFromFlip(FlipHorizontal, FlipVertical));
                SetCurrentPosition(Position);
            }
        }

        public static Quaternion RotationFromFlip(Boolean flipHorizontal, Boolean flipVertical)
        {
            Quaternion rotation = Quaternion.identity;

            // A 180 degree turn about Y mirrors the tile left-right, and a turn about X turns it
            // upside down; both may be combined.
            if (flipHorizontal)
                rotation *= Quaternion.Euler(0, 180f, 0);

            if (flipVertical)
                rotation *= Quaternion.Euler(180f, 0, 0);

            return rotation;
        }

        public override void SetMaterialScale(Vector2 scale, Vector2 offset)
        {
            base.SetMaterialScale(scale, offset);

            // The back side gets the same scale and offset, so it shows the same part of the image
            // as the front.
            Material material = BackSide.GetComponent<MeshRenderer>().material;

            material.SetTextureScale("_MainTex", scale);
            material.SetTextureOffset("_MainTex", offset);
        }

        public override void SetMaterialTexture(Texture texture)
        {
            base.SetMaterialTexture(texture);

            BackSide.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
        }

        public override void SetMaterial(Material material)
        {
            base.SetMaterial(material);

            BackSide.GetComponent<Renderer>().material = material;
        }
    }
}
