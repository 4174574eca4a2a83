/*
 * Builds the transform chain used to place the level grid in the mosaic scene, and converts
 * between world space and grid-local space. The grid object sits under a centre object at a fixed
 * offset, and its corner position comes from the level's row and column counts. The grid's
 * matrices are captured once at the end of the constructor, and every conversion and mouse-to-cell
 * lookup uses those cached copies.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
	public class MosaicSceneHierarchy : SceneHierarchy
	{
		public readonly GameObject CenterGameObject;
		public readonly GameObject GridGameObject;
		public readonly GameObject GridCenterGameObject;
		public readonly MosaicCanvas GuiCanvas;
		public readonly MosaicCanvas SceneCanvas;

		private readonly Matrix4x4 GridWorldToLocalMatrix;
		private readonly Matrix4x4 GridLocalToWorldMatrix;

		public MosaicSceneHierarchy (LevelData levelData)
		{
			GuiCanvas = MosaicCanvas.Find ();
			CenterGameObject = RenderHelper.Find ("CenterGameObject");
			CenterGameObject.transform.localPosition = new Vector3 (0f, 0f, GridConer.z);
			CenterGameObject.transform.localScale = GridScale;
			SceneCanvas = MosaicCanvas.Find ("SceneMosaicCanvasPref");
			SceneCanvas.SetRealSize ();
			// grid
			{
				// Runs before GridGameObject is positioned so that GridConer holds the corner for
				// this level's grid size.
				SetGridConer (levelData.LevelGrid.RowCount, levelData.LevelGrid.ColumnCount);
				GridCenterGameObject = RenderHelper.CreateEmptyGameObject ("GridCenterGameObject");
				GridCenterGameObject.transform.SetParent (CenterGameObject.transform);
				GridCenterGameObject.transform.localPosition = new Vector3 (0, -1.4f, 0);
				GridCenterGameObject.transform.localScale = RenderHelper.FloatToScale (1f);
				GridGameObject = RenderHelper.CreateEmptyGameObject ("GridGameObject");
				GridGameObject.transform.SetParent (GridCenterGameObject.transform);
				GridGameObject.transform.localPosition = GridConer;
				GridGameObject.transform.localScale = RenderHelper.FloatToScale (1f);
				// Taken once after the hierarchy is built, so any later move of these objects is
				// not seen by the conversions.
				GridWorldToLocalMatrix = GridGameObject.transform.worldToLocalMatrix;
				GridLocalToWorldMatrix = GridGameObject.transform.localToWorldMatrix;
			}
		}

		public Index2<LevelGrid> MousePositionToCellCoord (Vector3 mousePosition)
		{
			// Only the ray origin, a point on the camera's near plane under the cursor, is used.
			// No hit against the grid plane is computed.
			var ray = Camera.ScreenPointToRay (mousePosition);
			var worldPosition = ray.origin;
			var localPosition = WorldPositionToLocalPosition (worldPosition);
			return GridHelper.ToCoord (localPosition);
		}

		public Vector3 WorldPositionToLocalPosition (Vector3 position)
		{
			// A w of 1 makes the translation apply, and the implicit conversion back to Vector3
			// drops w.
			return GridWorldToLocalMatrix * new Vector4 (position.x, position.y, position.z, 1f);
		}

		public Vector3 LocalPositionToWorldPosition (Vector3 position)
		{
			return GridLocalToWorldMatrix * new Vector4 (position.x, position.y, position.z, 1f);
		}
	}
}
