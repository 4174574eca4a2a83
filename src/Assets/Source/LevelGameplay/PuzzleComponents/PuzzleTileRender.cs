/*
 * Builds and drives the scene object for one puzzle tile. It instantiates a prefab under the
 * puzzle object and names it after its tile coordinate. It then gives the tile an optional
 * material and level background texture and starts it at unit scale. Callers should move, rotate
 * and scale it only through the SetCurrent methods, which write the transform and cache the value,
 * so other code can read the tile's pose from the Current properties. Derived classes hook in
 * through Init and the virtual material methods.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class PuzzleTileRender : IPuzzleTileRender
    {
        /// <summary>
        /// Tile coordinate this render was built for; it also supplies the object name.
        /// </summary>
        public Index2<RightCoord> RightCoord;

        private PuzzleTileRender(GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, string prefab, MaterialType materialType, AssetBundleManager assetBundleManager)
        {
            RightCoord = rightCoord;

            GameObject = RenderHelper.CreateGameObject(prefab);
            GameObject.transform.SetParent(puzzleGameObject.transform);
            // The name joins both coordinate values, so a tile at (2, 3) becomes Tile_2_3.
            GameObject.name = string.Format("Tile_{0}_{1}", RightCoord.Value1, RightCoord.Value2);

            // Init is virtual and called from here, so an override runs after GameObject exists
            // but before a derived constructor's own body.
            Init();

            // None leaves the prefab's own material and texture untouched.
            if (materialType != MaterialType.None)
            {
                // The material is replaced before the texture is set, because assigning a new
                // material would drop a texture set on the previous one. Blue gets no background
                // texture, while Unlit and Alpha get the level's background from the asset bundle.
                SetMaterial(RenderHelper.LoadMaterial(GetMaterialName(materialType)));

                if (materialType != MaterialType.Blue)
                    SetMaterialTexture(assetBundleManager.Load<Texture>(AssetBundleManager.AssetType.PuzzleBackgroundsOrig, PuzzleHelper.GetPuzzleBackgroundTextureName(levelIndex)));
            }

            SetCurrentScale(RenderHelper.FloatToScale(1));
        }

        protected virtual void Init()
        {
        }

        public PuzzleTileRender(GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, PrefabType pefabType, MaterialType materialType, AssetBundleManager assetBundleManager) : this(puzzleGameObject, rightCoord, levelIndex, GetPrefabName(pefabType), materialType, assetBundleManager)
        {
        }

        public enum PrefabType
        {
            Simple,
            Mirror
        }

        public enum MaterialType
        {
            Unlit,
            Alpha,
            Blue,
            None
        }

        private static string GetPrefabName(PrefabType prefabType)
        {
            switch (prefabType)
            {
                case PrefabType.Simple:
                    return "Puzzle/PuzzleTilePref";
                case PrefabType.Mirror:
                    return "Puzzle/PuzzleTileMirrorPref";
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// A value outside the listed cases throws. MaterialType.None never reaches here because
        /// the constructor checks for it first.
        /// </summary>
        private static string GetMaterialName(MaterialType materialType)
        {
            switch (materialType)
            {
                case MaterialType.Unlit:
                    return "Puzzle/PuzzleTileUnlitMat";
                case MaterialType.Alpha:
                    return "Puzzle/PuzzleTileAlphaMat";
                case MaterialType.Blue:
                    return "Puzzle/PuzzleTileBlueMat";
                default:
                    throw new ImpossibleCaseException();
            }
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

        /// <summary>
        /// Each SetCurrent method keeps its cached property equal to the local transform value.
        /// Writing the transform directly would leave the cached value, which PuzzleTileSelection
        /// reads, stale.
        /// </summary>
        public void SetCurrentScale(Vector3 scale)
        {
            CurrentScale = scale;
            GameObject.transform.localScale = scale;
        }

        public void SetCurrentPosition(Vector3 position)
        {
            CurrentPosition = position;
            GameObject.transform.localPosition = position;
        }

        public void SetCurrentRotation(Quaternion rotation)
        {
            CurrentRotation = rotation;
            GameObject.transform.localRotation = rotation;
        }

        public void SetColliderEnabled(bool enabled)
        {
            var collider = GameObject.GetComponent<Collider>();
            collider.enabled = enabled;
        }

        /// <summary>
        /// Reading Renderer.material gives this renderer its own material instance, so the tiling
        /// and offset of _MainTex change for this tile only.
        /// </summary>
        public virtual void SetMaterialScale(Vector2 scale, Vector2 offset)
        {
            var material = GameObject.GetComponent<MeshRenderer>().material;
            material.SetTextureScale("_MainTex", scale);
            material.SetTextureOffset("_MainTex", offset);
        }

        public virtual void SetMaterialTexture(Texture texture)
        {
            GameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
        }

        public virtual void SetMaterial(Material material)
        {
            GameObject.GetComponent<Renderer>().material = material;
        }
    }
}
