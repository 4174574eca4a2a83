/*
 * Highlights one grid cell by lighting its row and column with four line segments, plus one
 * horizontal and one vertical border light. All six objects are instantiated as children of the
 * grid object. Set places and scales them around a cell, and Hide switches them off. SetColor
 * tints the segments, and RefreshDarkTheme picks the bright or dark child of each segment. The
 * grid's row and column counts are read on every Set, so the segments follow the current grid
 * size.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class LightController
	{
		private readonly SettingsManager SettingsManager;
		private readonly GameObject GridGameObject;
		private readonly GameObject ColumnLightGameObject1;
		private readonly GameObject ColumnLightGameObjectBright1;
		private readonly GameObject ColumnLightGameObjectDark1;
		private readonly GameObject ColumnLightGameObject2;
		private readonly GameObject ColumnLightGameObjectBright2;
		private readonly GameObject ColumnLightGameObjectDark2;
		private readonly GameObject RowLightGameObject1;
		private readonly GameObject RowLightGameObjectBright1;
		private readonly GameObject RowLightGameObjectDark1;
		private readonly GameObject RowLightGameObject2;
		private readonly GameObject RowLightGameObjectBright2;
		private readonly GameObject RowLightGameObjectDark2;
		private readonly GameObject BorderLightHorizontalGameObject;
		private readonly GameObject BorderLightVerticalGameObject;
		private readonly LevelGrid LevelGrid;
		private const float RowOffset = 0.0f;
		private const float ColumnOffset = 0.0f;
		/// <summary>
		/// Holds the bright and dark sprite of each segment in pairs, in the order row 1, row 2,
		/// column 1, column 2. The two border lights are not included, so SetColor never tints
		/// them.
		/// </summary>
		private readonly SpriteRenderer[] SpriteRenderer = new SpriteRenderer[8];

		public LightController(LevelGrid levelGrid, GameObject gridGameObject, SettingsManager settingsManager)
		{
			SettingsManager = settingsManager;
			LevelGrid = levelGrid;
			GridGameObject = gridGameObject;

			// The border lights are not deactivated at the end of the constructor, unlike the four
			// segments, so they keep whatever active state the prefab has until Hide runs.
			BorderLightHorizontalGameObject = RenderHelper.CreateGameObject("Gameplay/BorderLightHorisontalPref");
			BorderLightHorizontalGameObject.transform.SetParent(gridGameObject.transform);
			BorderLightHorizontalGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);

			BorderLightVerticalGameObject = RenderHelper.CreateGameObject("Gameplay/BorderLightVerticalPref");
			BorderLightVerticalGameObject.transform.SetParent(gridGameObject.transform);
			BorderLightVerticalGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);


			// Each segment prefab must have children named Bright and Dark, and their
			// SpriteRenderers fill the next two slots of the array.
			RowLightGameObject1 = RenderHelper.CreateGameObject("Gameplay/CellLightHorisontalPref");
			RowLightGameObject1.transform.SetParent(gridGameObject.transform);
			RowLightGameObjectBright1 = RenderHelper.GetChild(RowLightGameObject1, "Bright");
			RowLightGameObjectDark1 = RenderHelper.GetChild(RowLightGameObject1, "Dark");
			SpriteRenderer[0] = RowLightGameObjectBright1.GetComponent<SpriteRenderer>();
			SpriteRenderer[1] = RowLightGameObjectDark1.GetComponent<SpriteRenderer>();

			RowLightGameObject2 = RenderHelper.CreateGameObject("Gameplay/CellLightHorisontalPref");
			RowLightGameObject2.transform.SetParent(gridGameObject.transform);
			RowLightGameObjectBright2 = RenderHelper.GetChild(RowLightGameObject2, "Bright");
			RowLightGameObjectDark2 = RenderHelper.GetChild(RowLightGameObject2, "Dark");
			SpriteRenderer[2] = RowLightGameObjectBright2.GetComponent<SpriteRenderer>();
			SpriteRenderer[3] = RowLightGameObjectDark2.GetComponent<SpriteRenderer>();

			ColumnLightGameObject1 = RenderHelper.CreateGameObject("Gameplay/CellLightVerticalPref");
			ColumnLightGameObject1.transform.SetParent(gridGameObject.transform);
			ColumnLightGameObjectBright1 = RenderHelper.GetChild(ColumnLightGameObject1, "Bright");
			ColumnLightGameObjectDark1 = RenderHelper.GetChild(ColumnLightGameObject1, "Dark");
			SpriteRenderer[4] = ColumnLightGameObjectBright1.GetComponent<SpriteRenderer>();
			SpriteRenderer[5] = ColumnLightGameObjectDark1.GetComponent<SpriteRenderer>();

			ColumnLightGameObject2 = RenderHelper.CreateGameObject("Gameplay/CellLightVerticalPref");
			ColumnLightGameObject2.transform.SetParent(gridGameObject.transform);
			ColumnLightGameObjectBright2 = RenderHelper.GetChild(ColumnLightGameObject2, "Bright");
			ColumnLightGameObjectDark2 = RenderHelper.GetChild(ColumnLightGameObject2, "Dark");
			SpriteRenderer[6] = ColumnLightGameObjectBright2.GetComponent<SpriteRenderer>();
			SpriteRenderer[7] = ColumnLightGameObjectDark2.GetComponent<SpriteRenderer>();

			// The Bright and Dark children are not switched here, so RefreshDarkTheme must run
			// before the theme shows correctly.
			RowLightGameObject1.SetActive(false);
			RowLightGameObject2.SetActive(false);
			ColumnLightGameObject1.SetActive(false);
			ColumnLightGameObject2.SetActive(false);
		}

		public void SetColor(Color color)
		{
			// A slot is null when a Bright or Dark child has no SpriteRenderer, and such slots are
			// skipped.
			foreach (var spriteRenderer in SpriteRenderer)
				if (spriteRenderer != null)
					spriteRenderer.color = color;
		}

		/// <summary>
		/// The first argument of GridHelper.ToVector3Local is the row and the second is the column.
		/// An offset of -0.5 puts a light on the grid edge before index 0, and +0.5 puts it on the
		/// far edge of the chosen cell.
		/// </summary>
		public void Set(Index2<LevelGrid> cellCoord)
		{
			BorderLightVerticalGameObject.transform.localPosition = GridHelper.ToVector3Local(-0.5f, cellCoord.Column, GridHelper.LayerLight);
			BorderLightHorizontalGameObject.transform.localPosition = GridHelper.ToVector3Local(cellCoord.Row, -0.5f, GridHelper.LayerLight);

			RowLightGameObject1.transform.localPosition = GridHelper.ToVector3Local(cellCoord.Row, -0.5f, GridHelper.LayerLight);
			// The segment before the cell is stretched by the count of cells before it, and the
			// segment after it by the count of cells after it. For column 3 in a 10-column grid
			// the scales are 3 and 10 - 3 - 1 = 6, which together with the cell itself make 10. On
			// the first column the first scale is 0, and on the last column the second is 0.
			RowLightGameObject1.transform.localScale = new Vector3(cellCoord.Column, 1.0f, 1.0f);

			RowLightGameObject2.transform.localPosition = GridHelper.ToVector3Local(cellCoord.Row, cellCoord.Column + 0.5f, GridHelper.LayerLight);
			RowLightGameObject2.transform.localScale = new Vector3(LevelGrid.ColumnCount - cellCoord.Column - 1, 1.0f, 1.0f);

			ColumnLightGameObject1.transform.localPosition = GridHelper.ToVector3Local(-0.5f, cellCoord.Column, GridHelper.LayerLight);
			// The column segments follow the same rule on the vertical axis, using Row and
			// RowCount.
			ColumnLightGameObject1.transform.localScale = new Vector3(1.0f, cellCoord.Row, 1.0f);

			ColumnLightGameObject2.transform.localPosition = GridHelper.ToVector3Local(cellCoord.Row + 0.5f, cellCoord.Column, GridHelper.LayerLight);
			ColumnLightGameObject2.transform.localScale = new Vector3(1.0f, LevelGrid.RowCount - cellCoord.Row - 1, 1.0f);

			// Everything is re-enabled on each call, which undoes an earlier Hide.
			BorderLightVerticalGameObject.SetActive(true);
			BorderLightHorizontalGameObject.SetActive(true);
			RowLightGameObject1.SetActive(true);
			RowLightGameObject2.SetActive(true);
			ColumnLightGameObject1.SetActive(true);
			ColumnLightGameObject2.SetActive(true);
		}

		public void Hide()
		{
			BorderLightHorizontalGameObject.SetActive(false);
			BorderLightVerticalGameObject.SetActive(false);
			RowLightGameObject1.SetActive(false);
			RowLightGameObject2.SetActive(false);
			ColumnLightGameObject1.SetActive(false);
			ColumnLightGameObject2.SetActive(false);
		}

		public void RefreshDarkTheme()
		{
			// Exactly one child of each pair is active at a time, and the border lights are left
			// unchanged.
			var bright = !SettingsManager.DarkTheme.Value;
			var dark = SettingsManager.DarkTheme.Value;

			ColumnLightGameObjectBright1.SetActive(bright);
			ColumnLightGameObjectDark1.SetActive(dark);
			ColumnLightGameObjectBright2.SetActive(bright);
			ColumnLightGameObjectDark2.SetActive(dark);
			RowLightGameObjectBright1.SetActive(bright);
			RowLightGameObjectDark1.SetActive(dark);
			RowLightGameObjectBright2.SetActive(bright);
			RowLightGameObjectDark2.SetActive(dark);
		}
	}
}
