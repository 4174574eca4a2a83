/*
 * Sweeps a diagonal highlight line across the grid in a repeating cycle. Time accumulates in
 * OnUpdate, and GetSpeculatAlpha maps it to a distance measured in cells along the top and right
 * edges and the left and bottom edges. The two line endpoints come from that distance and are
 * converted to world space. The line shows only while SetVisible(true) is in force and the
 * distance lies between 0 and ColumnCount + RowCount.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class LineSpecular
	{
		private readonly MosaicSceneHierarchy MosaicSceneHierarchy;
		private readonly GameObject GameObject;
		private readonly LevelData LevelData;
		private float Time;
		private bool Visible;

		public LineSpecular(MosaicSceneHierarchy mosaicSceneHierarchy, LevelData levelData)
		{
			LevelData = levelData;
			MosaicSceneHierarchy = mosaicSceneHierarchy;

			GameObject = RenderHelper.CreateGameObject("Gameplay/LineSpecularPref");
			GameObject.transform.SetParent(MosaicSceneHierarchy.GridGameObject.transform);
			GameObject.transform.localPosition = Vector3.zero;
			GameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
			GameObject.transform.localRotation = Quaternion.identity;
			GameObject.SetActive(false);
		}

		public void OnUpdate(float elapse)
		{
			Time += elapse;
			float speculatAlpha = GetSpeculatAlpha();

			// Each vector is (row, column). The left end walks along row 0 and then down the last
			// column. The right end walks down column 0 and then along the last row. In a 6-row,
			// 4-column grid at distance 5, left is (1, 4) and right is (5, 0).
			var left = new Vector2(0, speculatAlpha);
			var right = new Vector2(speculatAlpha, 0);

			if (speculatAlpha > LevelData.LevelGrid.ColumnCount)
			{
				var col = speculatAlpha - LevelData.LevelGrid.ColumnCount;
				left = new Vector2(col, LevelData.LevelGrid.ColumnCount);
			}

			if (speculatAlpha > LevelData.LevelGrid.RowCount)
			{
				var row = speculatAlpha - LevelData.LevelGrid.RowCount;
				right = new Vector2(LevelData.LevelGrid.RowCount, row);
			}

			if (speculatAlpha < 0 || speculatAlpha > LevelData.LevelGrid.ColumnCount + LevelData.LevelGrid.RowCount)
			{
				GameObject.SetActive(false);
			}
			else if(!Visible)
			{
				GameObject.SetActive(false);
			}
			else
			{
				GameObject.SetActive(true);
				// The ±0.5 moves each point to a cell corner. The ±0.2 extends both ends outward
				// along the diagonal, because the row shift points backward at the left end and
				// forward at the right end.
				GameObject.GetComponent<LineRenderer>().SetPosition(0, MosaicSceneHierarchy.LocalPositionToWorldPosition(GridHelper.ToVector3Local(left.x - 0.5f - 0.2f, left.y - 0.5f + 0.2f, GridHelper.LayerLineSpecular)));
				GameObject.GetComponent<LineRenderer>().SetPosition(1, MosaicSceneHierarchy.LocalPositionToWorldPosition(GridHelper.ToVector3Local(right.x - 0.5f + 0.2f, right.y - 0.5f - 0.2f, GridHelper.LayerLineSpecular)));
			}
		}

		private float GetSpeculatAlpha()
		{
			// For example, a time of 3.5 gives 35. That hides the line on a 10 by 10 grid, because
			// the line shows only up to 20.
			return Time.Mod(20.0f) * 10.0f / 1.0f;
		}

		public void SetVisible(bool visible)
		{
			Visible = visible;
			// Turning visibility on restarts the sweep from a fixed time.
			if (visible)
				Time = -10;
		}
	}
}
