/*
 * Builds and animates the on-screen mosaic grid from the level data and the player's progress. The
 * constructor creates one render object per cell, per row and column frame and per color slot,
 * plus the background, outer frame, block crosses and border lines. OnUpdate advances a shared
 * Time, moves the animated center, pushes the eye controller's colors to the sprite lists, applies
 * grid shake, and updates every cell with the summed shift of active position modificators. The
 * Refresh methods read LevelProgress (opened cells, dots and mistakes of the selected color) into
 * the cell renders, and ShowResult zooms the finished picture in two phases.
 */
using UnityEngine;
using DataBaseLib;
using System.Collections.Generic;
using System;
using Utils;

namespace GameLogic
{
	public class MosaicGridManager : IRender
	{
		/// <summary>
		/// Size of a block of cells: crosses are placed at block boundaries and every fifth border
		/// line uses the main prefab.
		/// </summary>
		const int CrossStep = 5;

		/// <summary>
		/// Each cell's color specular repeats once every this many time units, shifted in phase by
		/// SpecularCoordTimeShift per diagonal step and lit for SpecularLength of each period.
		/// </summary>
		public const float ColorSpecularPeriod = 20f;
		const float SpecularCoordTimeShift = 0.2f;
		const float SpecularLength = 1f;

		readonly ResourceReferenceManager ResourceReferenceManager;
		readonly SettingsManager SettingsManager;

		/// <summary>
		/// Holds the single outer frame sprite made in GenerateCross; it is recolored from
		/// TotalVersionColor.
		/// </summary>
		readonly List<SpriteRenderer> TotalSpriteRendererList = new List<SpriteRenderer>();
		readonly List<SpriteRenderer> BorderSpriteRendererList = new List<SpriteRenderer>();
		/// <summary>
		/// Receives both the Bright and the Dark renderer of every cross, so a line color change
		/// recolors both theme variants at once.
		/// </summary>
		public readonly List<SpriteRenderer> CrossSpriteRendererList = new List<SpriteRenderer>();
		/// <summary>
		/// Bright and Dark children of each cross, in creation order; RefreshDarkTheme activates
		/// exactly one of the two sets.
		/// </summary>
		public readonly List<GameObject> BrightGameObjectList = new List<GameObject>();
		public readonly List<GameObject> DarkGameObjectList = new List<GameObject>();
		readonly MosaicSceneHierarchy MosaicSceneHierarchy;
		readonly MosaicEyeController MosaicEyeController;
		readonly LevelData LevelData;
		readonly LevelProgress LevelProgress;
		/// <summary>
		/// One MosaicCellRender per grid cell, indexed by cell coordinate; most refresh and
		/// animation calls go through it.
		/// </summary>
		readonly Array2 <LevelGrid, MosaicCellRender> CellRender;
		readonly Array1<LevelRow, LineFrame> RowFrame;
		readonly Array1<LevelColumn, LineFrame> ColumnFrame;
		readonly PaletteData PaletteData;
		/// <summary>
		/// The x component of the center object's starting scale; ShowResult computes its zoom
		/// targets relative to it.
		/// </summary>
		readonly float CenterStartScale;
		/// <summary>
		/// Animated center position and scale; OnUpdate writes their current values to
		/// GridCenterGameObject every frame.
		/// </summary>
		MoveableVector3 CenterPosition = new MoveableVector3();
		MoveableFloat CenterScale = new MoveableFloat();

		readonly LineSpecular LineSpecular;
		readonly MosaicFonRender MosaicFonRender;
		/// <summary>
		/// Active cell displacement effects; each cell's offset is their summed shift, and expired
		/// ones are dropped at the end of OnUpdate.
		/// </summary>
		public readonly List<PositionModificator> PositionModificatorList = new List<PositionModificator>();
		public readonly MosaicGridCanvas MosaicGridCanvas;
		readonly Array1<LevelColorSlot, ColorProgressRender> ColorProgressRender;
		SimpleAnimator GridShakeAnimator = new SimpleAnimator(1f);
		public bool Destroyed { get; private set; }

		void Traverse<T>(IEnumerable<T> list, Action<T> action)
		{
			foreach (T value in list)
			{
				action(value);
			}
		}

		/// <summary>
		/// Order matters: the center transform is read before anything moves it, the canvas gets
		/// the current click mode, and GenerateCross runs last, after all per-cell, per-line and
		/// per-color renders are parented under GridGameObject.
		/// </summary>
		public MosaicGridManager(
			ResourceReferenceManager resourceReferenceManager,
			IStateMachineShowTooltipPanel stateMachine,
			SettingsManager settingsManager,
			MosaicSceneHierarchy mosaicSceneHierarchy,
			LevelData levelData,
			LevelProgress levelProgress,
			PaletteData paletteData,
			MosaicEyeController mosaicEyeController)
		{
			SettingsManager = settingsManager;
			ResourceReferenceManager = resourceReferenceManager;
			MosaicEyeController = mosaicEyeController;
			MosaicSceneHierarchy = mosaicSceneHierarchy;
			PaletteData = paletteData;
			LevelData = levelData;
			LevelProgress = levelProgress;
			// Seeding the movers with the scene's own values makes the first OnUpdate write the
			// same transform back instead of jumping.
			CenterPosition.Set(MosaicSceneHierarchy.GridCenterGameObject.transform.localPosition);
			CenterStartScale = MosaicSceneHierarchy.GridCenterGameObject.transform.localScale.x;
			CenterScale.Set(CenterStartScale);

			LineSpecular = new LineSpecular(MosaicSceneHierarchy, LevelData);
			MosaicGridCanvas = MosaicGridCanvas.Create(stateMachine,
				MosaicEyeController,
				MosaicSceneHierarchy.GridGameObject
		   );
			MosaicGridCanvas.SetMode(LevelProgress.ClickMode);

			CellRender = new Array2<LevelGrid, MosaicCellRender>(LevelData.LevelGrid);
			foreach (var cell in CellRender.TraverseIndex())
			{
				CellRender[cell] = new MosaicCellRender(resourceReferenceManager,
					cell,
					mosaicEyeController,
					MosaicSceneHierarchy.GridGameObject);
			}

			RowFrame = new Array1<LevelRow, LineFrame>(LevelData.LevelGrid.LevelRow);
			foreach (var row in RowFrame.TraverseIndex())
			{
				RowFrame[row] = new LineFrame(LineType.Row, row.Value, MosaicSceneHierarchy.GridGameObject, MosaicEyeController);
			}

			ColumnFrame = new Array1<LevelColumn, LineFrame>(LevelData.LevelGrid.LevelColumn);
			foreach (var column in ColumnFrame.TraverseIndex())
			{
				ColumnFrame[column] = new LineFrame(LineType.Column, column.Value, MosaicSceneHierarchy.GridGameObject, MosaicEyeController);
			}

			// One progress render per color slot; a slot's display color comes from
			// ColorCrystalArray, which maps it to a palette slot, and then from PaletteData.
			ColorProgressRender = new Array1<LevelColorSlot, ColorProgressRender>(LevelProgress.ColorProgressList.SetInfo);
			foreach (var colorProgressIndex in ColorProgressRender.TraverseIndex())
			{
				var colorSlot = LevelData.ColorCrystalArray.Get(colorProgressIndex);
				Color color = PaletteData.GetColor(colorSlot);
				var colorProgress = LevelProgress.ColorProgressList.Get(colorProgressIndex);
				ColorProgressRender[colorProgressIndex] = new ColorProgressRender(mosaicEyeController, colorProgress, MosaicSceneHierarchy.GridGameObject, color);
			}

			MosaicFonRender = new MosaicFonRender(MosaicSceneHierarchy.GridGameObject, LevelData);

			GenerateCross();
		}

		/// <summary>
		/// Not called by the constructor, so group renders appear only once a caller invokes this.
		/// </summary>
		public void GenerateGroupRender()
		{
			foreach (var key in ColorProgressRender)
			{
				key.GenerateGroupRender();
			}
		}

		public void SetListener(MosaicGridCanvas.IListener listener)
		{
			MosaicGridCanvas.SetListener(listener);
		}

		/// <summary>
		/// The prefab must have children named Bright and Dark; both go into the theme lists and
		/// both sprite renderers into CrossSpriteRendererList.
		/// </summary>
		void CreateCross(string prefabName, Vector3 position, Vector3 scale)
		{
			GameObject gameObject = RenderHelper.CreateGameObject(prefabName);
			gameObject.transform.SetParent(MosaicSceneHierarchy.GridGameObject.transform);
			gameObject.transform.localPosition = position;
			gameObject.transform.localScale = scale;

			GameObject brightGameObject = RenderHelper.GetChild(gameObject, "Bright");
			GameObject darkGameObject = RenderHelper.GetChild(gameObject, "Dark");
			BrightGameObjectList.Add(brightGameObject);
			DarkGameObjectList.Add(darkGameObject);
			CrossSpriteRendererList.Add(brightGameObject.GetComponent<SpriteRenderer>());
			CrossSpriteRendererList.Add(darkGameObject.GetComponent<SpriteRenderer>());
		}

		void GenerateCross()
		{
			// The frame is centered at ((RowCount-1)/2, (ColumnCount-1)/2) because cell centers
			// sit on integer coordinates; for a 10 by 15 grid that is (4.5, 7).
			GameObject totalLineGameObject = RenderHelper.CreateGameObject("Gameplay/GridFramePref");
			totalLineGameObject.transform.SetParent(MosaicSceneHierarchy.GridGameObject.transform);
			totalLineGameObject.transform.localPosition = GridHelper.ToVector3Local(
				(LevelData.LevelGrid.RowCount - 1) / 2f,
				(LevelData.LevelGrid.ColumnCount - 1) / 2f,
				4.1f
				);
			totalLineGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
			SpriteRenderer totalLineSpriteRenderer = totalLineGameObject.GetComponent<SpriteRenderer>();
			// The frame is 1.2 cells larger than the grid in each direction; AbsVector3 keeps the
			// size positive whatever sign the local axis conversion gives.
			totalLineSpriteRenderer.size = GridHelper.AbsVector3(GridHelper.CellCoordShiftToVector3Local(new Vector2(LevelData.LevelGrid.RowCount + 1.2f, LevelData.LevelGrid.ColumnCount + 1.2f)));
			TotalSpriteRendererList.Add(totalLineSpriteRenderer);

			// Integer division: with 15 rows rowCrossCount is 3, so rowCrossCount-1 gives two
			// crosses along the left edge at row coordinates 4 and 9; a grid under 10 rows gets no
			// row crosses.
			int rowCrossCount = LevelData.LevelGrid.RowCount / CrossStep;
			int columnCrossCount = LevelData.LevelGrid.ColumnCount / CrossStep;
			Traverse(Helper.Traverse(rowCrossCount - 1), row =>
			{
				CreateCross("Gameplay/CrossHorisontalPref", GridHelper.ToVector3Local((row + 1) * CrossStep - 1, -0.5f, GridHelper.LayerCross), new Vector3(4.5f, 1, 1f));
			});
			Traverse(Helper.Traverse(columnCrossCount - 1), column =>
			{
				CreateCross("Gameplay/CrossVerticalPref", GridHelper.ToVector3Local(-0.5f, (column + 1) * CrossStep - 1, GridHelper.LayerCross), new Vector3(1, 4.5f, 1f));
			});
			Traverse(Helper.Traverse(rowCrossCount - 1), row =>
			{
				Traverse(Helper.Traverse(columnCrossCount - 1), column =>
				{
					CreateCross("Gameplay/CrossCenterPref", GridHelper.ToVector3Local((row + 1) * CrossStep - 1, (column + 1) * CrossStep - 1, GridHelper.LayerCross), RenderHelper.FloatToScale(1f));

					// The piece after the last inner column (column == columnCrossCount-2) is 4.5
					// long like the edge pieces, the others 4; the -0.5f+0.5f in its position
					// cancels, leaving (column+1)*CrossStep.
					Vector3 horisontalScale = column == columnCrossCount - 2 ? new Vector3(4.5f, 1, 1f) : new Vector3(4f, 1, 1f);
					CreateCross("Gameplay/CrossHorisontalPref", GridHelper.ToVector3Local((row + 1) * CrossStep - 1, (column + 1) * CrossStep - 0.5f + 0.5f, GridHelper.LayerCross), horisontalScale);

					Vector3 verticalScale = row == rowCrossCount - 2 ? new Vector3(1, 4.5f, 1f) : new Vector3(1, 4f, 1f);
					CreateCross("Gameplay/CrossVerticalPref", GridHelper.ToVector3Local((row + 1) * CrossStep - 0.5f + 0.5f, (column + 1) * CrossStep - 1, GridHelper.LayerCross), verticalScale);
				});
			});



			Traverse(Helper.Traverse(LevelData.LevelGrid.RowCount + 1), row =>
			{
				{
					GameObject gameObject = row % CrossStep == 0 ?
						RenderHelper.CreateGameObject("Gameplay/BorderLineMainHorisontalPref") : RenderHelper.CreateGameObject("Gameplay/BorderLineHorisontalPref");
					gameObject.transform.SetParent(MosaicSceneHierarchy.GridGameObject.transform);
					gameObject.transform.localPosition = GridHelper.ToVector3Local(row - 0.5f, -0.5f, 4f);
					gameObject.transform.localScale = RenderHelper.FloatToScale(1f);
					BorderSpriteRendererList.Add(gameObject.GetComponent<SpriteRenderer>());
				}
			});

			Traverse(Helper.Traverse(LevelData.LevelGrid.ColumnCount + 1), column =>
			{
				{
					GameObject gameObject = column % CrossStep == 0 ?
						RenderHelper.CreateGameObject("Gameplay/BorderLineMainVerticalPref") : RenderHelper.CreateGameObject("Gameplay/BorderLineVerticalPref");
					gameObject.transform.SetParent(MosaicSceneHierarchy.GridGameObject.transform);
					gameObject.transform.localPosition = GridHelper.ToVector3Local(-0.5f, 0 - 0.5f + column, 4f);
					gameObject.transform.localScale = RenderHelper.FloatToScale(1f);
					BorderSpriteRendererList.Add(gameObject.GetComponent<SpriteRenderer>());
				}
			});
		}

		/// <summary>
		/// Example: cell (3,2) has shift 1.0; at Time 1.5 the remainder is 0.5 and the alpha is
		/// Impulse(0.5); at Time 3 the remainder is 2, above SpecularLength, so it returns 0 until
		/// the next period.
		/// </summary>
		float GetColorSpeculatAlpha(Index2<LevelGrid> coord)
		{
			var colorSpeculrShift = ((coord.Value1 + coord.Value2) * SpecularCoordTimeShift);
			var timeRemain = Helper.Mod(Time - colorSpeculrShift, ColorSpecularPeriod);
			var scaledTime = timeRemain / SpecularLength;
			if (scaledTime > 1) return 0f;
			float value = Helper.Impulse(scaledTime);
			return value;
		}

		/// <summary>
		/// Sum of all elapsed time since construction; it drives the specular phase, the shake sine
		/// and each cell's update.
		/// </summary>
		float Time;
		public void OnUpdate(float elapse)
		{
			Time += elapse;
			MosaicGridCanvas.OnUpdate(elapse);
			CenterPosition.OnUpdate(elapse);
			CenterScale.OnUpdate(elapse);

			LineSpecular.OnUpdate(elapse);

			MosaicFonRender.OnUpdate(elapse);
			MosaicSceneHierarchy.GridCenterGameObject.transform.localPosition = CenterPosition.Current;
			MosaicSceneHierarchy.GridCenterGameObject.transform.localScale = RenderHelper.FloatToScale(CenterScale.Current);

			// Colors are written only on frames where the controller reports a change for that
			// value, not every frame.
			if (MosaicEyeController.LineColorVersion.Changed)
			{
				var color = MosaicEyeController.LineColorVersion.CurrentValue;
				foreach (var renderer in CrossSpriteRendererList)
				{
					renderer.color = color;
				}
			}

			if (MosaicEyeController.TotalVersionColor.Changed)
			{
				Color color = MosaicEyeController.TotalVersionColor.CurrentValue;
				foreach (var key in TotalSpriteRendererList)
				{
					key.color = color;
				}
			}

			if (MosaicEyeController.BorderVersionColor.Changed)
			{
				Color color = MosaicEyeController.BorderVersionColor.CurrentValue;
				foreach (var key in BorderSpriteRendererList)
				{
					key.color = color;
				}
			}

			// While the shake runs the grid is offset from GridConer; on the finishing frame it
			// snaps back exactly, so no leftover offset remains.
			GridShakeAnimator.OnUpdate(elapse);
			if (GridShakeAnimator.InProgress)
			{
				var shift = GetShakeShift(Time, GridShakeAnimator.Progress);
				if (GridShakeAnimator.Finished)
				{
					MosaicSceneHierarchy.GridGameObject.transform.localPosition = MosaicSceneHierarchy.GridConer;
				}
				else
				{
					MosaicSceneHierarchy.GridGameObject.transform.localPosition = MosaicSceneHierarchy.GridConer + shift;
				}
			}

			// Each cell reads the modificator shifts before the modificators advance below, and is
			// told whether it belongs to the current shake bonus set.
			foreach (var cellObject in CellRender.TraverseWithIndex())
			{
				var cellRender = cellObject.Object;
				cellRender.OnUpdate(Time, elapse, GetCellPositionShift(cellRender.CellCoord), ShakedCellCoordList.Contains(cellRender.CellCoord));
				// Specular alpha is only written while TotalVisible.IsOne() holds; otherwise the
				// cell keeps its last value.
				if (MosaicEyeController.TotalVisible.IsOne())
				{
					cellRender.SetColorSpecularAlpha(GetColorSpeculatAlpha(cellObject.Index));
				}
			}

			foreach (var key in RowFrame)
			{
				key.OnUpdate(elapse);
			}

			foreach (var key in ColumnFrame)
			{
				key.OnUpdate(elapse);
			}

			foreach (var colorProgressRender in ColorProgressRender)
			{
				colorProgressRender.OnUpdate(elapse);
			}

			foreach (var modificator in PositionModificatorList)
			{
				modificator.OnUpdate(elapse);
			}
			// Removal happens after the update loop, so an expiring modificator still updates on
			// its last frame and no longer affects cells from the next frame.
			PositionModificatorList.RemoveAll(p => p.TimeExired());
		}

		/// <summary>
		/// Returns zero when no modificator is active; the cost grows with cells times modificators
		/// per frame.
		/// </summary>
		Vector2 GetCellPositionShift(Index2<LevelGrid> cellCoord)
		{
			var position = new Vector2(0, 0f);
			foreach (var modificator in PositionModificatorList)
			{
				position += modificator.GetShift(cellCoord);
			}
			return position;
		}

		/// <summary>
		/// Guarded by the flag so repeated calls destroy the cell renders once.
		/// </summary>
		public void Destroy()
		{
			if (!Destroyed)
			{
				foreach (var key in CellRender)
				{
					key.Destroy();
				}
				Destroyed = true;
			}
		}

		/// <summary>
		/// Same sequence as RefreshColorProgressRender, but every cell is emptied instead of
		/// rebuilt from progress.
		/// </summary>
		public void RefreshClear()
		{
			RefreshLine();
			RefreshCellsClear();

			RefreshColor();
		}

		// при смене активности линий или цвета
		public void RefreshColorProgressRender()
		{
			RefreshLine();
			RefreshCells();

			RefreshColor();
		}

		/// <summary>
		/// Easy mode shows monochrome; otherwise the eye controller takes the palette color of the
		/// selected color slot.
		/// </summary>
		void RefreshColor()
		{
			if (LevelProgress.GameplayMode == GameplayMode.Easy)
			{
				MosaicEyeController.SetMonochrome();
			}
			else
			{
				var colorSlot = LevelData.ColorCrystalArray.Get(LevelProgress.SelectedColorIndex);
				Color color = PaletteData.GetColor(colorSlot);
				MosaicEyeController.SetColor(color);
			}
		}

		/// <summary>
		/// Only the progress render whose color index equals the selected one stays visible.
		/// </summary>
		void RefreshLine()
		{
			foreach (var colorProgressIndex in ColorProgressRender)
			{
				colorProgressIndex.SetVisible(colorProgressIndex.ColorProgress.ColorIndex.IsEqual(LevelProgress.SelectedColorIndex));
			}
		}

		// очистка поля
		void RefreshCellClear(Index2<LevelGrid> cellCoord)
		{
			MosaicCellRender cellRender = CellRender.Get(cellCoord);
			cellRender.SetEmpty();
		}

		// поменяли цвет
		public void RefreshCrystalIndex()
		{
			foreach (var cellCoord in CellRender.TraverseIndex())
			{
				var cellOpened = LevelProgress.CellOpened.Get(cellCoord);
				if (!cellOpened) continue;

				var cellRender = CellRender.Get(cellCoord);
				var colorIndex = LevelProgress.LevelDataFilter.GetColorVisual(cellCoord);
				var colorSlot = LevelData.ColorCrystalArray.Get(colorIndex);
				cellRender.SetColor(colorSlot, false, false, PaletteData.GetColor(colorSlot));
			}
		}

		/// <summary>
		/// Marks the selected color's dotted cells that are not opened, without animation; other
		/// cells are left untouched.
		/// </summary>
		public void RefreshDotIndex()
		{
			foreach (var cellCoord in CellRender.TraverseIndex())
			{
				var cellDot = LevelProgress.ColorProgressList[LevelProgress.SelectedColorIndex].CellDot.Get(cellCoord);
				if (!cellDot) continue;

				var cellOpened = LevelProgress.CellOpened[cellCoord];
				if (cellOpened) continue;

				var cellRender = CellRender.Get(cellCoord);
				cellRender.SetDot(false, false);
			}
		}

		/// <summary>
		/// Priority: opened cell shows its visual color; otherwise a mistake of the selected color
		/// wins over its dot, and a cell with neither is emptied.
		/// </summary>
		public void RefreshCell(Index2<LevelGrid> cellCoord, bool animation, bool playSound)
		{
			MosaicCellRender cellRender = CellRender.Get(cellCoord);
			if (LevelProgress.CellOpened.Get(cellCoord))
			{
				Index1<LevelColorSlot> colorIndex = LevelProgress.LevelDataFilter.GetColorVisual(cellCoord);
				var colorSlot = LevelData.ColorCrystalArray.Get(colorIndex);
				cellRender.SetColor(colorSlot, animation, playSound, PaletteData.GetColor(colorSlot));
			}
			else
			{
				var cellMistake = LevelProgress.ColorProgressList.Get(LevelProgress.SelectedColorIndex).CellMistake;

				if (cellMistake.Get(cellCoord))
				{
					cellRender.SetDotMistake(animation);
				}
				else if (LevelProgress.ColorProgressList.Get(LevelProgress.SelectedColorIndex).CellDot.Get(cellCoord))
				{
					cellRender.SetDot(animation, playSound);
				}
				else
				{
					cellRender.SetEmpty();
				}
			}
		}

		/// <summary>
		/// The old cell is first redrawn from current progress without effects, then the new cell's
		/// render plays the move from the old coordinate; a color move uses the level's own
		/// CellColor at the new cell.
		/// </summary>
		public BlastMoveFxObject BlastMove(Index2<LevelGrid> oldCellCoord, Index2<LevelGrid> newCellCoord, bool dot, Vector3 blastVector)
		{
			MosaicCellRender cellRender = CellRender.Get(newCellCoord);
			RefreshCell(oldCellCoord, false, false);
			if (dot)
			{
				return cellRender.BlastMoveDot(oldCellCoord, blastVector);
			}
			var cellIndexColor = LevelData.CellColor.Get(newCellCoord);
			var paletteSlot = LevelData.ColorCrystalArray.Get(cellIndexColor);
			return cellRender.BlastMoveColor(oldCellCoord, paletteSlot, PaletteData.GetColor(paletteSlot), blastVector);
		}

		void RefreshCellsClear()
		{
			foreach (MosaicCellRender cellRender in CellRender)
			{
				var cellCoord = cellRender.CellCoord;
				RefreshCellClear(cellCoord);
			}
			// Row and column progress is refreshed after all cells so it reflects the same state.
			RefreshColorProgress();
		}

		public void RefreshCells()
		{
			foreach (MosaicCellRender cellRender in CellRender)
			{
				var cellCoord = cellRender.CellCoord;
				RefreshCell(cellCoord, false, false);
			}
			RefreshColorProgress();
		}

		public void RefreshColorProgress()
		{
			foreach (var key in ColorProgressRender)
			{
				Refresh(key);
			}
		}

		public void Refresh(ColorProgressRender colorProgressRender)
		{
			foreach (var key in colorProgressRender.RowProgressRender)
			{
				key.Refresh();
			}
			foreach (var key in colorProgressRender.ColumnProgressRender)
			{
				key.Refresh();
			}
		}

		/// <summary>
		/// Any type other than Wave or Impact throws.
		/// </summary>
		public void AddWave(Index2<LevelGrid> cellCoord, float amplitude, PositionModificatorType positionModificatorType)
		{
			switch (positionModificatorType)
			{
				case PositionModificatorType.Wave:
					PositionModificatorList.Add(new WavePositionModificator(amplitude, cellCoord));
					break;

				case PositionModificatorType.Impact:
					PositionModificatorList.Add(new ImpactPositionModificator(amplitude, cellCoord));
					break;

				default:
					throw new Exception();
			}

		}

		#region ShakeBonus
		/// <summary>
		/// Starts as a coordinate outside the grid, so the first SetShakedCell with any real center
		/// rebuilds the set.
		/// </summary>
		Index2<LevelGrid> ShakeCenterCellCoord = new Index2<LevelGrid>(-10, -10);
		readonly HashSet<Index2<LevelGrid>> ShakedCellCoordList = new HashSet<Index2<LevelGrid>>();
		public void ResetShakedCell()
		{
			ShakeCenterCellCoord = new Index2<LevelGrid>(-10, -10);
			ShakedCellCoordList.Clear();
		}
		/// <summary>
		/// The set is rebuilt only when the center changes; a repeated center ignores the new shift
		/// list. Only cells for which LevelProgress.BonusAffectOnCell holds are kept.
		/// </summary>
		public void SetShakedCell(Index2<LevelGrid> centerCellCoord, IEnumerable<IndexDelta2<LevelGrid>> shiftCellCoordList)
		{
			if (!ShakeCenterCellCoord.IsEqual(centerCellCoord))
			{
				ShakeCenterCellCoord = centerCellCoord;
				ShakedCellCoordList.Clear();
				foreach (var shift in shiftCellCoordList)
				{
					var cellCoord = centerCellCoord.Plus(shift);
					if (LevelProgress.BonusAffectOnCell(cellCoord))
					{
						ShakedCellCoordList.Add(cellCoord);
					}
				}
			}
		}
		#endregion

		#region GridShake
		public void AddGridShake()
		{
			GridShakeAnimator.Start();
		}

		/// <summary>
		/// Amplitude 0.03 on x and y at different sine rates, fading linearly; at progress 0.5 the
		/// offset is at most 0.015 per axis.
		/// </summary>
		static Vector3 GetShakeShift(float time, float progress)
		{
			return new Vector3((0.03f * Mathf.Sin(time * 45)), (0.03f * Mathf.Sin(time * 60)), 0f) * (1 - progress);
		}

		#endregion

		#region LevelComplete
		public void ShowGrid()
		{
			MosaicEyeController.TotalVisible.Set(true);
			MosaicEyeController.BorderVisible.Set(true);
		}

		/// <summary>
		/// Phase 1 reveals the level's colors, hides dots on empty cells, hides the border, shows
		/// the background and zooms to CenterStartScale*18/RowCount at the origin; with scale 1 and
		/// 30 rows that is 0.6. Phase 2 zooms to *7/RowCount (about 0.23) and raises the center by
		/// 4.4. Other phases only hide the line specular.
		/// </summary>
		public void ShowResult(int phase)
		{
			LineSpecular.SetVisible(false);

			switch (phase)
			{
				case 1:
					SoundManager.Instance.Play(SoundType.LevelResultStep1);
					foreach (var cell in CellRender)
					{
						var colorIndex = LevelData.CellColor[cell.CellCoord];
						if (GameplayHelper.IsEmptyColor(colorIndex))
						{
							cell.HideDotIfNeed();
						}
						else
						{
							var colorSlot = LevelData.ColorCrystalArray[colorIndex];
							cell.ShowColorIfNeed(colorSlot, PaletteData.GetColor(colorSlot));
						}
					}

					var scale = CenterStartScale * 18 / LevelProgress.LevelData.LevelGrid.RowCount;
					CenterScale.MoveToWithConstTime(scale, 0.5f, a => Helper.Cos(a), false);
					CenterPosition.MoveWithConstTime(new Vector3(0, 0, 0f), 0.5f, a => Helper.Cos(a), false);
					MosaicEyeController.BorderVisible.Set(false);

					MosaicFonRender.Show();
					break;

				case 2:
					var shiftY = 4.4f;
					var scale2 = CenterStartScale * 7 / LevelProgress.LevelData.LevelGrid.RowCount;
					CenterScale.MoveToWithConstTime(scale2, 1f, a => Helper.Cos(a), false);
					CenterPosition.MoveWithConstTime(new Vector3(0, shiftY, 0f), 1f, a => Helper.Cos(a), false);
					MosaicEyeController.BorderVisible.Set(false);
					break;

				default:
					break;
			}
		}


		#endregion

		#region Completion
		/// <summary>
		/// The group's Count cells start at TruePosition along its row or column; each one starts a
		/// completion specular, and the wave explosion fx is returned to the caller.
		/// </summary>
		public IFxObject SetGroupCompletion(GroupProgress groupProgress)
		{
			var groupProgressRender = Find(groupProgress);
			groupProgressRender.Refresh();

			LineCellInfo lineCellInfo = null;
			if (groupProgress.LineType == LineType.Row)
			{
				lineCellInfo = new RowCellInfo(new Index1<LevelRow>(groupProgress.LineIndex), LevelProgress.SelectedColorIndex, LevelProgress);
			}
			else
			{
				lineCellInfo = new ColumnCellInfo(new Index1<LevelColumn>(groupProgress.LineIndex), LevelProgress.SelectedColorIndex, LevelProgress);
			}

			foreach (var cell in Helper.Traverse(groupProgress.Count))
			{
				var cellCoord = lineCellInfo.GetCellCoord(groupProgress.TruePosition + cell);
				CellRender[cellCoord].StartGroupCompletionSpecular();
			}

			return groupProgressRender.CreateWaveExplosion();
		}

		public void RemoveGroupCompletion(GroupProgress groupProgress)
		{
			var groupProgressRender = Find(groupProgress);
			groupProgressRender.Refresh();
		}

		/// <summary>
		/// Searches every color's progress render and throws if none owns the group.
		/// </summary>
		public GroupProgressRender Find(GroupProgress groupProgress)
		{
			foreach (var colorProgressRender in ColorProgressRender)
			{
				var groupProgressRender = colorProgressRender.Find(groupProgress);
				if (groupProgressRender != null)
				{
					return groupProgressRender;
				}
			}

			throw new Exception();
		}

		public FigureFxObject SetFigureCompletion(FigureProgress figureProgress)
		{
			return new FigureFxObject(figureProgress, MosaicSceneHierarchy.GridGameObject);
		}
		#endregion

		#region ShowEmptyCell

		public void ShowEmptyCell(Index2<LevelGrid> cellCoord, Vector2 shift, float timeout)
		{
			CellRender[cellCoord].ShowEmptyCell(shift, timeout);
		}
		#endregion

		public void HideAllExectPicture()
		{
			LineSpecular.SetVisible(false);
		}

		public void ShowAll()
		{
			LineSpecular.SetVisible(true);
		}

		public void ShowLineSpecular()
		{
			LineSpecular.SetVisible(true);
		}

		/// <summary>
		/// Cells get the theme flag; Bright cross children are active in the light theme, Dark ones
		/// in the dark theme.
		/// </summary>
		public void RefreshDarkTheme()
		{
			foreach (var cellRender in CellRender)
			{
				cellRender.SetTheme(SettingsManager.DarkTheme.Value);
			}

			foreach (var go in BrightGameObjectList)
			{
				go.SetActive(!SettingsManager.DarkTheme.Value);
			}
			foreach (var go in DarkGameObjectList)
			{
				go.SetActive(SettingsManager.DarkTheme.Value);
			}
		}
	}
}
