/*
 * Base for the object that places a puzzle's tiles in the scene and maps pointer input to them.
 * The constructor finds two scene objects by name. The center object is moved to z -1 and scaled
 * by the grid size. The puzzle object is offset so that unit-spaced cells are centred on its
 * parent. The puzzle object's world-to-local matrix is captured once after that offset, and both
 * mouse mappings reuse it. Derived classes list their tiles through TraversePuzzleTile, and
 * GetPuzzleTile scans those tiles to match a clicked object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public abstract class PuzzleGridManager<TPuzzleProgress, TPuzzleTileRender> : IPuzzleGridManager
        where TPuzzleProgress : IPuzzleProgress
        where TPuzzleTileRender : class, IPuzzleTileRender
    {
        protected readonly TPuzzleProgress PuzzleProgress;
        protected readonly GameObject CenterGameObject;
        protected readonly GameObject PuzzleGameObject;
        
        /// <summary>
        /// Captured once in the constructor, so the mouse mappings reflect the puzzle object's
        /// transform at that moment.
        /// </summary>
        readonly Matrix4x4 WorldToLocalMatrix;
        protected AssetBundleManager AssetBundleManager;

        protected abstract IEnumerable<TPuzzleTileRender> TraversePuzzleTile();

        protected PuzzleGridManager(TPuzzleProgress puzzleProgress, AssetBundleManager assetBundleManager)
        {
            AssetBundleManager = assetBundleManager;
            PuzzleProgress = puzzleProgress;

            CenterGameObject = RenderHelper.Find("CenterGameObject");
            CenterGameObject.transform.position = new Vector3(0, 0, -1);
            // For example, 4 columns and 3 rows give a scale of (2.725, 2.7, 1).
            CenterGameObject.transform.localScale = new Vector3(10.9f / PuzzleProgress.Column, 8.1f / PuzzleProgress.Row, 1);

            PuzzleGameObject = RenderHelper.Find("PuzzleGameObject");
            // For example, 4 columns and 3 rows give (-1.5, 1, -1). Columns 0..3 then sit at x
            // -1.5..1.5, and rows 0..2 sit at y 1..-1, since rows map to negative y.
            PuzzleGameObject.transform.localPosition
                = new Vector3(-(PuzzleProgress.Column - 1) * 0.5f, (PuzzleProgress.Row - 1) * 0.5f, -1);

            WorldToLocalMatrix = PuzzleGameObject.transform.worldToLocalMatrix;
        }

        public GameObject GetCenterGameObject()
        {
            return CenterGameObject;
        }

        protected void SetScaleOffset(PuzzleTileRender puzzleTile)
        {
            var nx = PuzzleProgress.Column;
            var ny = PuzzleProgress.Row;

            // Each tile shows a 1/nx by 1/ny part of the image. The row is flipped because the
            // texture's vertical offset counts from the bottom. For example, with nx 4 and ny 3,
            // the tile at row 0, column 2 gets offset (0.5, 0.667).
            var scale = new Vector2(1.0f / nx, 1.0f / ny);
            var offset = new Vector2(
                1.0f / nx * puzzleTile.RightCoord.Value2,
                1.0f / ny * (ny - 1 - puzzleTile.RightCoord.Value1));
            puzzleTile.SetMaterialScale(scale, offset);
        }

        public TPuzzleTileRender GetSelectedPuzzleTile(Camera camera)
        {
            // On mobile, a tile is only picked while the touch is held. On other platforms,
            // hovering is enough.
            if (PlatformHelper.IsMobile() && !Input.GetMouseButton(0))
            {
                return null;
            }

            var ray = camera.ScreenPointToRay(Input.mousePosition);

            var raycastHit = new RaycastHit();

            if (Physics.Raycast(ray, out raycastHit))
            {
                // Returns null when the hit collider does not belong to a listed tile.
                return GetPuzzleTile(raycastHit.collider.gameObject);
            }

            return null;
        }

        public Vector3 GetMousePosition(Camera camera, float z)
        {
            var ray = camera.ScreenPointToRay(Input.mousePosition);
            // Only the ray origin's x and y are used, taken at z 0, before converting into
            // puzzle-local space. The caller's layer is then written as -z.
            var position = new Vector4(ray.origin.x, ray.origin.y, 0, 1);
            {
                var localPosition = WorldToLocalMatrix * position;
                localPosition.z = -z;
                return localPosition;
            }
        }

        public Vector3 GetMousePosition2(Camera camera, float z)
        {
            // Same computation as GetMousePosition.
            var ray = camera.ScreenPointToRay(Input.mousePosition);
            var position = new Vector4(ray.origin.x, ray.origin.y, 0, 1);
            {
                var localPosition = WorldToLocalMatrix * position;
                localPosition.z = -z;
                return localPosition;
            }
        }

        public TPuzzleTileRender GetPuzzleTile(GameObject gameObject)
        {
            // Linear scan over the tiles; returns null when none matches.
            foreach (var puzzleTile in TraversePuzzleTile())
            {
                if (puzzleTile.GameObject == gameObject)
                {
                    return puzzleTile;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one simple-prefab tile with a default right coordinate. It is centred on the grid
        /// and scaled to cover all cells, and its material shows the whole texture at scale 1 with
        /// offset 0.
        /// </summary>
        protected PuzzleTileRender CreateBackground<T>(
            SetInfo2<T> setInfo,
            PuzzleTileRender.MaterialType materialType,
            Index1<LevelSet> levelIndex)
            where T : SetInfo2<T>
        {
            var puzzleTileRender = new PuzzleTileRender(
                PuzzleGameObject,
                new Index2<RightCoord>(),
                levelIndex,
                PuzzleTileRender.PrefabType.Simple,
                materialType,
                AssetBundleManager);
            puzzleTileRender.SetCurrentPosition(setInfo.GetCenterBackgrounPositionLocal(0));
            puzzleTileRender.SetCurrentScale(setInfo.GetCenterBackgroundScaleLocal());
            puzzleTileRender.SetMaterialScale(
                RenderHelper.FloatToScale(1f),
                new Vector2(0, 0));
            return puzzleTileRender;
        }

        public abstract void OnUpdate(float elapse);
    }
}
