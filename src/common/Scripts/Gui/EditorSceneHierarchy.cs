/*
 * Sets up the editor's grid transforms and converts positions between screen, world and grid-local
 * space. The constructor places the scene's CenterGameObject, then creates a child
 * GridCenterGameObject and a grandchild GridGameObject whose local origin is the grid corner. The
 * grid's two transform matrices are cached. Set recomputes the corner for a level's size and
 * refreshes those matrices. Mouse positions are mapped to cell coordinates through the cached
 * world-to-local matrix.
 */
using UnityEngine;

namespace GameLogic
{
    public class EditorSceneHierarchy : SceneHierarchy
    {
        public readonly GameObject CenterGameObject;
        public readonly GameObject GridCenterGameObject;
        public readonly GameObject GridGameObject;

        /// <summary>
        /// Snapshots of GridGameObject's transform. They go stale if it or any parent moves, and
        /// stay stale until Set runs again.
        /// </summary>
        private Matrix4x4 GridWorldToLocalMatrix;
        private Matrix4x4 GridLocalToWorldMatrix;
        
        public EditorSceneHierarchy()
        {
            CenterGameObject = RenderHelper.Find("CenterGameObject");
            CenterGameObject.transform.localPosition = new Vector3(0, 0, GridConer.z);
            CenterGameObject.transform.localScale = GridScale;
            GridCenterGameObject = RenderHelper.CreateEmptyGameObject("GridCenterGameObject");
            GridCenterGameObject.transform.SetParent(CenterGameObject.transform);
            GridCenterGameObject.transform.localPosition = new Vector3(-0.1f, -1.4f, 0);
            GridCenterGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            GridGameObject = RenderHelper.CreateEmptyGameObject("GridGameObject");
            GridGameObject.transform.SetParent(GridCenterGameObject.transform);
            GridGameObject.transform.localPosition = GridConer;
            GridGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            
            GridWorldToLocalMatrix = GridGameObject.transform.worldToLocalMatrix;
            GridLocalToWorldMatrix = GridGameObject.transform.localToWorldMatrix;
        }
        
        /// <summary>
        /// Hides the base Set with new, so a call through a SceneHierarchy reference does not reach
        /// this version. SetGridConer runs first because the position assigned next reads
        /// GridConer.
        /// </summary>
        public new void Set(LevelData levelData)
        {
            SetGridConer(levelData.LevelGrid.RowCount, levelData.LevelGrid.ColumnCount);
            GridGameObject.transform.localPosition = GridConer;
            GridWorldToLocalMatrix = GridGameObject.transform.worldToLocalMatrix;
            GridLocalToWorldMatrix = GridGameObject.transform.localToWorldMatrix;
        }
        
        public Index2<LevelGrid> MousePositionToCellCoord(Vector3 mousePosition)
        {
            // The ray origin serves as the world point under the cursor; the direction is unused.
            var ray = Camera.ScreenPointToRay(mousePosition);
            var position = ray.origin;
            var localPosition = WorldPositionToLocalPosition(position);
            return GridHelper.ToCoord(localPosition);
        }

        public Vector3 WorldPositionToLocalPosition(Vector3 position)
        {
            // w = 1 makes the matrix apply translation as well as rotation and scale; the w of the
            // result is dropped on conversion to Vector3.
            return GridWorldToLocalMatrix * new Vector4(position.x, position.y, position.z, 1f);
        }
        
        public Vector3 LocalPositionToWorldPosition(Vector3 position)
        {
            return GridLocalToWorldMatrix * new Vector4(position.x, position.y, position.z, 1f);
        }
    }
}
