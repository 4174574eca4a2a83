/*
 * Draws one memory tile as a prefab object under the puzzle root, textured with the material for
 * its image index. Open and Close animate a rotation value between 0 and 180, and Hide changes a
 * visibility value. OnUpdate advances both values and writes them to the transform and the
 * material color each frame.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle2TileRender : IPuzzleTileRender
    {
        private readonly MoveableFloat Rotation = new MoveableFloat(0);
        private readonly MoveableBool Visible = new MoveableBool(true);
        public readonly Index2<RightCoord> RightCoord;

        private readonly Index1<PuzzleImageSetInfo1> ImageIndex1;
        private readonly Material Material;
        /// <summary>
        /// Set as soon as Open or Close is called, not when the turn ends, so CanbeSelected already
        /// refuses a tile that is still flipping open.
        /// </summary>
        private bool Opened;


        public Puzzle2TileRender(Index1<PuzzleImageSetInfo1> imageIndex1,
            GameObject puzzleGameObject, Index2<RightCoord> rightCoord, AssetBundleManager assetBundleManager)
        {
            ImageIndex1 = imageIndex1;
            RightCoord = rightCoord;
            CurrentPosition = PuzzleHelper.GetPositionLocal(rightCoord, 0.5f);

            GameObject = RenderHelper.CreateGameObject("Puzzle/PuzzleTileMemoryPref");
            GameObject.transform.SetParent(puzzleGameObject.transform);
            GameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            CurrentScale = RenderHelper.FloatToScale(1f);
            // The object name carries both grid coordinates, e.g. TileCollider_2_3 for cell (2,
            // 3).
            GameObject.name = "TileCollider_" + rightCoord.Value1 + "_" + rightCoord.Value2;
            GameObject.transform.localPosition = CurrentPosition;

            GameObject.GetComponent<MeshRenderer>().material = assetBundleManager.Load<Material>(AssetBundleManager.AssetType.PuzzleTextures, PathHelper.GetMaterialName(imageIndex1));
            // Keeps the renderer's material so OnUpdate can write its color every frame.
            Material = GameObject.GetComponent<MeshRenderer>().material;
        }

        public GameObject GameObject
        {
            get;
            private set;
        }


        public Vector3 CurrentPosition
        {
            get;
            private set;
        }


        public Quaternion CurrentRotation
        {
            get;
            private set;
        }


        public Vector3 CurrentScale
        {
            get;
            private set;
        }


        public void Open()
        {
            Rotation.MoveToWithConstTime(180, 1, Helper.Slow);
            Opened = true;
        }

        public void Close()
        {
            Rotation.MoveToWithConstTime(0, 1, Helper.Slow);
            Opened = false;
        }


        public void Hide()
        {
            Visible.Set(false);
        }


        public void OnUpdate(float elapse)
        {
            Rotation.OnUpdate(elapse);
            Visible.OnUpdate(elapse);

            // The Y angle is 180 plus Rotation. A closed tile (Rotation 0) sits at 180; a fully
            // open one (Rotation 180) sits at 360, the same as 0. Each flip is therefore half a
            // turn.
            CurrentRotation = Quaternion.Euler(0, 180 + Rotation.Current, 0);
            GameObject.transform.localRotation = CurrentRotation;

            // The visibility value drives the white color, so Hide works through the material
            // color rather than by disabling the object.
            Material.SetColor("_Color", RenderHelper.WhiteColor(Visible.ValueFloat));
        }


        public bool CanbeSelected()
        {
            return !Opened;
        }
    }
}
