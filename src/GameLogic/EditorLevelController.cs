/*
 * Runs an in-game level editor as a small state machine. OnGui draws, on each immediate-mode GUI
 * pass, the screen for the current State: the level list, rename, delete, edit or palette screen.
 * OnUpdate paints grid cells under the mouse only while in EditLevel. Entering edit builds an
 * EditorGridManager for the level and shows the editor panel. Returning to selection destroys that
 * manager and clears LevelPair, LevelProgress and LevelCheck. Editing a cell drops the cached
 * check results that the CHECK button computes with BotController.CheckLevel, and RefreshUnknown
 * reads those results to mark cells on the grid.
 */
using System;
using System.Collections.Generic;
using Battle.Gameplay;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	/// <summary>
	/// Both panel listener interfaces are implemented here, so color and palette clicks from either
	/// panel come back into this controller and trigger grid and counter refreshes.
	/// </summary>
	public class EditorLevelController : EditorPanelGui.IListener
		, PalettePanelGui.IListener
	{
		/// <summary>
		/// Picks which GUI method OnGui runs; SelectLevel is the default value, so a new controller
		/// starts on the level list.
		/// </summary>
		private enum StateType
		{
			SelectLevel,
			RenameLevel,
			DeleteLevel,
			EditLevel,
			Pallete
		}

		/// <summary>
		/// Sub-view of the level-list screen, switched by ModeButton; Manage also shows the Check
		/// all and Sort all buttons.
		/// </summary>
		private enum ModeType
		{
			Select,
			File,
			Manage,
		}

		private readonly EditorSceneHierarchy EditorSceneHierarchy;

		private readonly EditorPanelGui EditorPanelGui;
		private readonly PalettePanelGui PalettePanelGui;

		/// <summary>
		/// Supplies the level database, the resource manager for building grids and the data base
		/// passed to level checks.
		/// </summary>
		private readonly StateMachineData StateMachineData;
		private readonly IStateMachine StateMachine;

		/// <summary>
		/// Exists only while a level is open: created by SetEditLevelState when null, rebuilt by
		/// RESIZE and destroyed in SetSelectLevelState.
		/// </summary>
		private EditorGridManager EditorGridManager;

		private LevelPair LevelPair;
		/// <summary>
		/// Progress produced by the last CHECK through its out parameter; null means there are no
		/// unknown-cell results to show.
		/// </summary>
		private LevelProgress LevelProgress;

		private StateType State;
		private ModeType Mode;

		/// <summary>
		/// Text-field buffers for the edit screen; SetEditLevelState overwrites the initial values
		/// from the opened level.
		/// </summary>
		private Vector2 Scroll;
		private string Caption = ".";
		private string RowCount = "15";
		private string ColumnCount = "20";

		/// <summary>
		/// Keyed by LevelData instance rather than level number; filled by CheckAll, cleared by
		/// CheckAll and SortAll, and read by ManageModeGui.
		/// </summary>
		private readonly Dictionary<LevelData, LevelCheck> LevelCheckDictionary
			= new Dictionary<LevelData, LevelCheck>();

		/// <summary>
		/// Text buffers for the Create button's level and sublevel numbers.
		/// </summary>
		private string Level = "1";
		private string Sublevel = "1";

		private string LevelName = string.Empty;

		private bool Edit;

		/// <summary>
		/// The two radio-button picks in Manage mode whose levels SWAP exchanges.
		/// </summary>
		private LevelNumber SelectedLevelNumber1 = new LevelNumber();
		private LevelNumber SelectedLevelNumber2 = new LevelNumber();
		private LevelCheck LevelCheck;

		private const bool ExpertMode = true;

		/// <summary>
		/// Starts on the level list with both panels hidden.
		/// </summary>
		public EditorLevelController(EditorPanelGui editorPanelGui
			, PalettePanelGui palettePanelGui
			, StateMachineData stateMachineData
			, IStateMachine stateMachine)
		{
			EditorSceneHierarchy = new EditorSceneHierarchy();

			EditorPanelGui = editorPanelGui;
			PalettePanelGui = palettePanelGui;

			StateMachineData = stateMachineData;
			StateMachine = stateMachine;

			EditorPanelGui.SetActive(false);
			PalettePanelGui.SetActive(false);
		}

		/// <summary>
		/// Opens straight into editing the given level, after the base constructor has hidden both
		/// panels.
		/// </summary>
		public EditorLevelController(LevelPair levelPair
			, EditorPanelGui editorPanelGui
			, PalettePanelGui palettePanelGui
			, StateMachineData stateMachineData
			, IStateMachine stateMachine
		) : this(editorPanelGui, palettePanelGui, stateMachineData, stateMachine)
		{
			SetEditLevelState(levelPair);
		}

		/// <summary>
		/// For every level color slot, looks up the palette slot it maps to in ColorCrystalArray
		/// and tints the matching editor button; needs a non-null LevelPair.
		/// </summary>
		void RefreshButtonColor()
		{
			foreach (Index1<LevelColorSlot> index in SetInfoHelper.LevelColorSlot)
			{
				Index1<PaletteSlot> paletteSlot = LevelPair.LevelData.ColorCrystalArray.Get(index);
				EditorPanelGui.SetButtonColor(index, paletteSlot);
			}
		}

		/// <summary>
		/// After the panel updates its selection, refreshes the unknown-cell marks and the row and
		/// column group counters for the newly selected color.
		/// </summary>
		public void OnColorButtonClick(Index1<LevelColorSlot> index)
		{
			EditorPanelGui.OnColorButtonClick(index);

			RefreshUnknown();
			RefreshGroupCounter();
		}

		/// <summary>
		/// With the empty color selected every counter is zeroed; otherwise the group counts are
		/// read from a fresh LevelProgress built here, not from the LevelProgress field.
		/// </summary>
		void RefreshGroupCounter()
		{
			if (GameplayHelper.IsEmptyColor(EditorPanelGui.SelectedColorButtonIndex))
			{
				foreach (Index1<LevelRow> index in EditorGridManager.RowEditorGroupCounterRender.TraverseIndex())
					EditorGridManager.RowEditorGroupCounterRender[index].SetCount(0);

				foreach (Index1<LevelColumn> index in EditorGridManager.ColumnEditorGroupCounterRender.TraverseIndex())
					EditorGridManager.ColumnEditorGroupCounterRender[index].SetCount(0);
			}
			else
			{
				// Every bonus type at Level1, so the progress is built from the level layout
				// alone.
				var bonusLevels = new Dictionary<BonusType, BonusLevelType>(
					)
					{
						{BonusType.Line, BonusLevelType.Level1},
						{BonusType.Column, BonusLevelType.Level1},
						{BonusType.Radius, BonusLevelType.Level1},
						{BonusType.FourTail, BonusLevelType.Level1},
						{BonusType.AllColor, BonusLevelType.Level1},
					};

				// Built in Normal mode with a FakeMosaicProfileManager; only the group counts per
				// row and column for the selected color are read from it.
				var levelProgress
					= new LevelProgress(LevelPair.LevelData, LevelPair.LevelNumber, bonusLevels
						, true, GameplayMode.Normal
						, new FakeMosaicProfileManager(), StateMachineData.DataBase);

				foreach (Index1<LevelRow> index in EditorGridManager.RowEditorGroupCounterRender.TraverseIndex())
					EditorGridManager.RowEditorGroupCounterRender[index].SetCount(levelProgress.ColorProgressList[EditorPanelGui.SelectedColorButtonIndex].RowProgressList[index].GroupProgressList.Count);

				foreach (Index1<LevelColumn> index in EditorGridManager.ColumnEditorGroupCounterRender.TraverseIndex())
					EditorGridManager.ColumnEditorGroupCounterRender[index].SetCount(levelProgress.ColorProgressList[EditorPanelGui.SelectedColorButtonIndex].ColumnProgressList[index].GroupProgressList.Count);
			}
		}

		/// <summary>
		/// For every grid cell, a cell is marked unknown only when a CHECK result exists, the
		/// selected color is not empty and that result reports the cell unknown for the selected
		/// color; otherwise the mark is cleared.
		/// </summary>
		void RefreshUnknown()
		{
			foreach (Index2<LevelGrid> index in LevelPair.LevelData.LevelGrid)
			{
				if (LevelProgress == null)
				{
					EditorGridManager.SetUnknown(index, false);
				}
				else
				{
					if (GameplayHelper.IsEmptyColor(EditorPanelGui.SelectedColorButtonIndex))
					{
						EditorGridManager.SetUnknown(index, false);
					}
					else
					{
						bool unknown
							= LevelProgress.IsUnknown(index, EditorPanelGui.SelectedColorButtonIndex);
						EditorGridManager.SetUnknown(index, unknown);
					}
				}
			}
		}

		public void OnPaletteButtonClick()
		{
			SetPaletteState();
		}
		
		/// <summary>
		/// The mouse is mapped to a cell every frame, but the cell is used only in EditLevel.
		/// </summary>
		public void OnUpdate(float elapse)
		{
			Index2<LevelGrid> index = EditorSceneHierarchy.MousePositionToCellCoord(Input.mousePosition);

			if (State == StateType.EditLevel)
			{
				// Copies the caption text field into the level data every frame, so caption edits
				// apply without a separate confirm.
				LevelPair.LevelData.Caption = Caption;

				if (LevelPair.LevelData.InRange(index))
				{
					// Holding the left button paints continuously as the mouse moves across cells.
					if (Input.GetMouseButton(0))
					{
						// Erasing with the empty color clears only LevelCheck, while LevelProgress
						// and its unknown marks stay.
						if (GameplayHelper.IsEmptyColor(EditorPanelGui.SelectedColorButtonIndex)
							&& CompareHelper.NotEqual(LevelPair.LevelData.CellColor[index],
													EditorPanelGui.SelectedColorButtonIndex)
						)
						{
							LevelCheck = null;
							LevelPair.LevelData.Set(index, LevelColorSlot.EmptyColor());
							EditorGridManager.RefreshCells();
							RefreshGroupCounter();
						}
						else if (GameplayHelper.NotEmptyColor(EditorPanelGui.SelectedColorButtonIndex)
							&& CompareHelper.NotEqual(LevelPair.LevelData.CellColor[index],
													EditorPanelGui.SelectedColorButtonIndex)
						)
						{
							LevelProgress = null;
							LevelCheck = null;

							LevelPair.LevelData.Set(index, EditorPanelGui.SelectedColorButtonIndex);
							EditorGridManager.RefreshCells();
							RefreshGroupCounter();
						}
					}

					// The right button erases any non-empty cell whatever color is selected; both
					// buttons can act on the same cell in one frame.
					if (Input.GetMouseButton(1)
						&& GameplayHelper.NotEmptyColor(LevelPair.LevelData.CellColor[index])
						)
					{
						LevelProgress = null;
						LevelCheck = null;
							
						LevelPair.LevelData.Set(index, LevelColorSlot.EmptyColor());
						EditorGridManager.RefreshCells();
						RefreshGroupCounter();
					}
				}
			}
		}

		public void OnGui()
		{
			switch (State)
			{
				case StateType.SelectLevel:
					SelectLevelGui();
					break;

				case StateType.DeleteLevel:
					DeleteLevelGui();
					break;

				case StateType.RenameLevel:
					RenameLevelGui();
					break;

				case StateType.EditLevel:
					EditLevelGui();
					break;

				case StateType.Pallete:
					PaletteGui();
					break;
			}
		}

		/// <summary>
		/// Yes removes the level by LevelPair.LevelNumber, and the return to the list then sets
		/// LevelPair to null.
		/// </summary>
		private void DeleteLevelGui()
		{
			GUILayout.Label(string.Format("Are you sure want to delete \n {0}", LevelPair.LevelName));

			GUILayout.BeginHorizontal();
			{
				if (GUILayout.Button("No"))
					SetSelectLevelState();

				if (GUILayout.Button("Yes"))
				{
					StateMachineData.LevelDataBase.Remove(LevelPair.LevelNumber);
					SetSelectLevelState();
				}
			}
			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// LevelName starts with the level's current name, set in SetRenameLevelState.
		/// </summary>
		private void RenameLevelGui()
		{
			LevelName = GUILayout.TextField(LevelName);

			GUILayout.BeginHorizontal();
			{
				if (GUILayout.Button("Cancel"))
					SetSelectLevelState();

				if (GUILayout.Button("Ok"))
				{
					StateMachineData.LevelDataBase.Rename(
					LevelPair.LevelNumber, LevelName
					);
					SetSelectLevelState();
				}
			}
			GUILayout.EndHorizontal();
		}

		private void FileModeGui()
		{
			// Iterates over an array copy, so the database changes made by the buttons below don't
			// alter the sequence being walked in this pass.
			foreach (LevelNumber levelNumber in StateMachineData.LevelDataBase.LevelList.ToArray())
			{
				LevelPair levelPair
					= StateMachineData.LevelDataBase.Get(levelNumber);

				LevelData levelData = levelPair.LevelData;
				string name = levelPair.LevelName;

				GUILayout.BeginHorizontal();
				{
					GUILayout.Label(name, GUILayout.Width(150));

					// U and D call Move with -1 and +1 for that level.
					if (GUILayout.Button("U", GUILayout.Width(30)))
						StateMachineData.LevelDataBase.Move(levelNumber, -1);

					if (GUILayout.Button("D", GUILayout.Width(30)))
						StateMachineData.LevelDataBase.Move(levelNumber, 1);

					if (GUILayout.Button("R", GUILayout.Width(30)))
						SetRenameLevelState(levelPair);

					if (GUILayout.Button("X", GUILayout.Width(30)))
						SetDeleteLevelState(levelPair);
				}
				GUILayout.EndHorizontal();
			}
		}

		/// <summary>
		/// Works like a radio button: the selected row shows a marked button whose click does
		/// nothing, and clicking a blank one stores that level number in the ref field.
		/// </summary>
		void DotGui(ref LevelNumber SelectedLevelNumber, LevelNumber levelNumber)
		{
			if (CompareHelper.IsEqual(levelNumber, SelectedLevelNumber))
			{
			    GUILayout.Button("Х", GUILayout.Width(20));
			}
            else
            {
				if (GUILayout.Button(" ", GUILayout.Width(20)))
					SelectedLevelNumber = levelNumber;
            }
		}

		/// <summary>
		/// Two radio columns choose two levels; only the rows picked in either column get a working
		/// SWAP button, and the other rows get a blank placeholder to keep the columns aligned.
		/// </summary>
		private void ManageModeGui()
		{
			foreach (LevelNumber levelNumber in StateMachineData.LevelDataBase.LevelList)
			{
				LevelPair levelPair
					= StateMachineData.LevelDataBase.Get(levelNumber);

				LevelData levelData = levelPair.LevelData;
				string name = levelPair.LevelName;

				GUILayout.BeginHorizontal();
				{
					DotGui(ref SelectedLevelNumber1, levelNumber);
					DotGui(ref SelectedLevelNumber2, levelNumber);

					GUILayout.Label(name, GUILayout.Width(100));
					GUILayout.Label(levelData.Caption, GUILayout.Width(100));

					if (CompareHelper.IsEqual(levelNumber, SelectedLevelNumber1)
						|| CompareHelper.IsEqual(levelNumber, SelectedLevelNumber2)
						)
					{
					    if (GUILayout.Button("SWAP", GUILayout.Width(60)))
					    {
							StateMachineData.LevelDataBase.Swap(SelectedLevelNumber1, SelectedLevelNumber2);
							Helper.Swap(ref SelectedLevelNumber1, ref SelectedLevelNumber2);
					    }
					}
					else
					{
						GUILayout.Button("  ", GUILayout.Width(60));
					}

					// Shows the grid size as rows,columns, for example (15,20).
					GUILayout.Label(string.Format("({0},{1})", levelData.LevelGrid.RowCount, levelData.LevelGrid.ColumnCount), GUILayout.Width(60));

					// An asterisk marks the bonus sublevel.
					var Str = levelNumber.Sublevel != GameplayHelper.BonusSubevelIndex ? " " : "*";

					// Results appear only after Check all has filled the dictionary.
					if (LevelCheckDictionary.ContainsKey(levelData))
					{
						var levelCheck = LevelCheckDictionary[levelData];

						// The letter encodes the used color count from three up, for example 3
						// colors gives 'A' and 5 gives 'C'.
						if (levelCheck.Completeness)
							GUILayout.Label(
								string.Format("OK   {0} - {1}  {2}"
									, (char)('A' + levelData.ColorUsedCount - 3)
									, levelCheck.IterationCount, Str)
								, GUILayout.Width(80));
						else
							GUILayout.Label(
								string.Format("BAD   {0} - {1}  {2}"
								, (char)('A' + levelData.ColorUsedCount - 3)
								, levelCheck.IterationCount, Str)
								, GUILayout.Width(80)
							);

						if (!levelCheck.GroupCheckResult)
						{
							string text = "GROUP ERORR";

							GUILayout.Label(text, GUILayout.Width(100));
						}
						else
						{
							string text = "        ";

							GUILayout.Label(text, GUILayout.Width(100));
						}
					}
				}
				GUILayout.EndHorizontal();
			}
		}

		/// <summary>
		/// One button per level, with an asterisk after the name when the level has unsaved
		/// changes; clicking it opens the editor.
		/// </summary>
		private void SelectModeGui()
		{
			foreach (LevelNumber levelNumber in StateMachineData.LevelDataBase.LevelList)
			{
				LevelPair levelPair
					= StateMachineData.LevelDataBase.Get(levelNumber);

				LevelData levelData = levelPair.LevelData;
				string name = levelPair.LevelName;

				GUILayout.BeginHorizontal();
				{
					if (GUILayout.Button(name + (!levelData.ExistChanges ? String.Empty : "*"), GUILayout.Width(150)))
						SetEditLevelState(levelPair);

					GUILayout.Label(levelData.Caption);
				}
				GUILayout.EndHorizontal();
			}
		}

		/// <summary>
		/// The active mode's label is shown in angle brackets, for example "&lt;File&gt;".
		/// </summary>
		void ModeButton(string text, ModeType modeType)
		{
			if (GUILayout.Button(Mode != modeType ? text : "<" + text + ">", GUILayout.Width(100)))
			    Mode = modeType;
		}

		private void SelectLevelGui()
		{
			if (GUILayout.Button("BACk TO MENU", GUILayout.Height(50)))
				GameplayHelper.SetMainMenuState(StateMachine);

			GUILayout.BeginHorizontal();
		    {
			    ModeButton("Select", ModeType.Select);
			    ModeButton("File", ModeType.File);
			    ModeButton("Manage", ModeType.Manage);
	
			    GUILayout.Space(20);

				if (Mode == ModeType.Manage)
				{
				    if (GUILayout.Button("Check all"))
						CheckAll();
	
				    if (GUILayout.Button("Sort all"))
						SortAll();
				}
			}
			GUILayout.EndHorizontal();

			Scroll = GUILayout.BeginScrollView(Scroll, GUILayout.Width(600));

			switch (Mode)
			{
				case ModeType.Select:
					SelectModeGui();
					break;

				case ModeType.File:
					FileModeGui();
					break;

				case ModeType.Manage:
					ManageModeGui();
					break;
			}

			GUILayout.EndScrollView();

			GUILayout.Space(20);

			GUILayout.BeginHorizontal();
			{
				Level = GUILayout.TextField(Level, GUILayout.Width(50));
				Sublevel = GUILayout.TextField(Sublevel, GUILayout.Width(50));

				if (GUILayout.Button("Create", GUILayout.Width(150)))
				{
					// Int32.Parse throws on non-numeric text; for example "2" and "3" create level
					// 2, sublevel 3, which then opens for editing.
					Index1<LevelSet> levelSet
						= new Index1<LevelSet>(Int32.Parse(Level));

					Index1<SublevelSet> sublevelSet
						= new Index1<SublevelSet>(Int32.Parse(Sublevel));

					LevelNumber levelNumber
						= new LevelNumber(levelSet, sublevelSet);

					LevelPair levelPair
						= StateMachineData.LevelDataBase.Create(levelNumber);

					SetEditLevelState(levelPair);
				}
			}
			GUILayout.EndHorizontal();

			// Saves the whole level database, not just one level.
			if (GUILayout.Button("SAVE ALL", GUILayout.Width(150)))
				StateMachineData.LevelDataBase.Save();
		}

		private void EditLevelGui()
		{
			GUILayout.BeginHorizontal();
			{
				GUILayout.BeginVertical();
				{
					#region Resize
				    GUILayout.BeginHorizontal();
				    {
						GUILayout.Label("Caption: ");

						Caption = GUILayout.TextField(Caption, GUILayout.Width(100));
				    }
				    GUILayout.EndHorizontal();
	
				    GUILayout.BeginHorizontal();
				    {
						GUILayout.Label("Row: ");

						RowCount = GUILayout.TextField(RowCount, GUILayout.Width(100));
				    }
				    GUILayout.EndHorizontal();
	
				    GUILayout.BeginHorizontal();
				    {
						GUILayout.Label("Column: ");

						ColumnCount = GUILayout.TextField(ColumnCount, GUILayout.Width(100));
				    }
				    GUILayout.EndHorizontal();
	
					// The grid objects are destroyed before the level data is resized and rebuilt
					// from the resized data instead of being updated in place; Int32.Parse throws
					// on invalid text.
					if (GUILayout.Button("RESIZE", GUILayout.Width(150)))
					{
						int rowCount = Int32.Parse(RowCount);
						int columnCount = Int32.Parse(ColumnCount);

						EditorGridManager.Destroy();
						LevelPair.LevelData.Resize(rowCount, columnCount);
						EditorGridManager = new EditorGridManager(
							StateMachineData.ResourceReferenceManager
							, LevelPair.LevelData
							, EditorSceneHierarchy);
					}

					GUILayout.Label("Colors used: " + LevelPair.LevelData.ColorUsedCount);
					#endregion
				}
				GUILayout.EndVertical();

				GUILayout.BeginVertical();
				{
					GUILayout.Space(10);

					if (GUILayout.Button("CLOSE", GUILayout.Width(150)))
						SetSelectLevelState();

					if (GUILayout.Button("SAVE ALL", GUILayout.Width(150)))
						StateMachineData.LevelDataBase.Save();

					// PLAY and SHOW differ only in the third argument passed to SetMosaicState.
					if (GUILayout.Button("PLAY", GUILayout.Width(150)))
						GameplayHelper.SetMosaicState(
							StateMachine, LevelPair, false, true
							);
				}
				GUILayout.EndVertical();

				GUILayout.Space(20);

				GUILayout.BeginVertical();
				{
					// The bot checks in Expert mode and fills the LevelProgress field through its
					// out parameter, which RefreshUnknown then uses to mark cells.
					if (GUILayout.Button("CHECK", GUILayout.Width(150), GUILayout.Height(50)))
					{
						LevelCheck
							= BotController.CheckLevel(LevelPair.LevelData
								, LevelPair.LevelNumber, GameplayMode.Expert
								, out LevelProgress, StateMachineData.DataBase
								);

						RefreshUnknown();
					}

					if (LevelCheck != null)
					{
						// Clearing is deferred until after the labels below, which read
						// LevelCheck, so nulling it on the click would make those reads fail in
						// this same pass.
						bool clear = false;

						if (!LevelCheck.Completeness || !LevelCheck.GroupCheckResult)
						{
							GUILayout.BeginHorizontal();
							{
								if (GUILayout.Button("SHOW", GUILayout.Width(150)))
									GameplayHelper.SetMosaicState(
										StateMachine, LevelPair, true, true
										);

								if (GUILayout.Button("Clear", GUILayout.Width(150)))
									clear = true;
							}
							GUILayout.EndHorizontal();
						}

						GUILayout.Label("iteration count: " + LevelCheck.IterationCount);

						if (LevelCheck.Completeness && LevelCheck.GroupCheckResult)
							GUILayout.Label("OK");

						if (!LevelCheck.Completeness)
							GUILayout.Label("Completeness: BAD");

						if (!LevelCheck.GroupCheckResult)
							GUILayout.Label("Group check: BAD");
						
						if (clear)
						{
							LevelCheck = null;
							LevelProgress = null;

							RefreshUnknown();
						}
					}
				}
				GUILayout.EndVertical();

				GUILayout.BeginVertical();
				{
					// Sorting reorders the color slots, so the button tints and the cells are both
					// redrawn.
					if (GUILayout.Button("SORT", GUILayout.Width(150) ))
					{
					    LevelPair.LevelData.SortColor();

						RefreshButtonColor();
						EditorGridManager.RefreshCells();
					}

				    // The Button call comes first in each condition below, so the arrows are still
				    // drawn at the edge slots and the bound check only blocks the move.
				    if (LevelPair != null
						&& GameplayHelper.NotEmptyColor(EditorPanelGui.SelectedColorButtonIndex)
					)
				    {
						GUILayout.BeginHorizontal();
						{
							if (GUILayout.Button("<<") 
									&& EditorPanelGui.SelectedColorButtonIndex != SetInfoHelper.LevelColorSlot.MinIndex)
							    MoveColor(-1);

							// The number of cells that use the selected color.
							GUILayout.Label(LevelPair.LevelData.GetColorCount(EditorPanelGui.SelectedColorButtonIndex).ToString());

							if (GUILayout.Button(">>") 
									&& EditorPanelGui.SelectedColorButtonIndex != SetInfoHelper.LevelColorSlot.MaxIndex)
							    MoveColor( 1);
						}
						GUILayout.EndHorizontal();
				    }
				}
				GUILayout.EndVertical();
			}
			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Swaps the selected slot's data with its neighbor and moves the selection along with it,
		/// so the same color stays selected. For example, slot 2 with -1 swaps slots 2 and 1 and
		/// selects 1. The selection goes through the panel directly, so the unknown marks and group
		/// counters are not refreshed here.
		/// </summary>
		void MoveColor(int indexDeta)
		{
			Index1<LevelColorSlot> colorSlot = EditorPanelGui.SelectedColorButtonIndex;

		    Index1<LevelColorSlot> otherColorSlot = colorSlot.Plus(indexDeta);
		    EditorPanelGui.OnColorButtonClick(EditorPanelGui.SelectedColorButtonIndex.Plus(indexDeta));

			LevelPair.LevelData.SwapColor(colorSlot, otherColorSlot);

			EditorGridManager.RefreshCells();
			RefreshButtonColor();
		}

		private void PaletteGui()
		{
		}

		/// <summary>
		/// The grid objects are destroyed before the reference is dropped, and the cached level and
		/// check data are cleared so the list screen starts clean.
		/// </summary>
		private void SetSelectLevelState()
		{
			if (EditorGridManager != null)
			{
				EditorGridManager.Destroy();
				EditorGridManager = null;
			}

			State = StateType.SelectLevel;

			LevelPair = null;
			LevelProgress = null;
			LevelCheck = null;

			EditorPanelGui.SetActive(false);
			PalettePanelGui.SetActive(false);
		}

		/// <summary>
		/// Keeps the chosen level so the confirm screen can show its name and delete it by number.
		/// </summary>
		private void SetDeleteLevelState(LevelPair levelPair)
		{
			LevelPair = levelPair;

			State = StateType.DeleteLevel;
		}

		private void SetRenameLevelState(LevelPair levelPair)
		{
			LevelPair = levelPair;

			LevelName = levelPair.LevelName;
			State = StateType.RenameLevel;
		}

		/// <summary>
		/// An existing grid manager is reused, for example when returning from the palette, and the
		/// text buffers are reloaded from the level. LevelPair and the grid must be set before
		/// selecting color slot 0, because that refresh reads both.
		/// </summary>
		private void SetEditLevelState(LevelPair levelPair)
		{
			if (EditorGridManager == null)
				EditorGridManager = new EditorGridManager(
					StateMachineData.ResourceReferenceManager
					, levelPair.LevelData, EditorSceneHierarchy
					);

			LevelPair = levelPair;

			Caption = LevelPair.LevelData.Caption;
			RowCount = LevelPair.LevelData.LevelGrid.RowCount.ToString();
			ColumnCount = LevelPair.LevelData.LevelGrid.ColumnCount.ToString();

			State = StateType.EditLevel;

			RefreshButtonColor();
			OnColorButtonClick(new Index1<LevelColorSlot>(0));

			EditorPanelGui.SetActive(true);
			PalettePanelGui.SetActive(false);
		}

		/// <summary>
		/// The editor panel stays visible, but OnUpdate stops painting because State is no longer
		/// EditLevel.
		/// </summary>
		private void SetPaletteState()
		{
			State = StateType.Pallete;

			PalettePanelGui.SetActive(true);
		}

		/// <summary>
		/// Returns to editing the same level and reuses its existing grid.
		/// </summary>
		public void OnPaletteCloseButtonClick()
		{
			SetEditLevelState(LevelPair);
		}

		public void OnPaletteColorButtonClick(Index1<PaletteSlot> index1)
		{
			PalettePanelGui.OnColorButtonClick(index1);
		}

		public void OnPaletteSetColorButtonClick()
		{
			PalettePanelGui.OnSetColorButtonClick();
		}

		/// <summary>
		/// The palette color is applied to the selected level color slot only when that slot is not
		/// empty and a palette color is chosen; either way the editor reopens.
		/// </summary>
		public void OnPaletteSelectButtonClick()
		{
			if (GameplayHelper.NotEmptyColor(EditorPanelGui.SelectedColorButtonIndex)
				&& PalettePanelGui.SelectedColorButtonIndex.IsJust
			)
			{
				Index1<PaletteSlot> index1 = PalettePanelGui.GetSelectedColorCrystal();
				LevelPair.LevelData.ColorCrystalArray.Set(EditorPanelGui.SelectedColorButtonIndex, index1);
				EditorPanelGui.SetButtonColor(EditorPanelGui.SelectedColorButtonIndex, index1);

				EditorGridManager.RefreshCells();
			}

			SetEditLevelState(LevelPair);
		}

		/// <summary>
		/// Runs the bot check on every level and stores each result; a caption seen before is
		/// logged as an error, while its first occurrence is not.
		/// </summary>
		void CheckAll()
		{
			var stringSet = new HashSet<string>();
			LevelCheckDictionary.Clear();

			foreach (LevelNumber levelNumber in StateMachineData.LevelDataBase.LevelList)
			{
				LevelPair levelPair
					= StateMachineData.LevelDataBase.Get(levelNumber);

				LevelProgress levelProgress = null;
				LevelData levelData = levelPair.LevelData;

				LevelCheck levelCheck
					= BotController.CheckLevel(levelData, levelPair.LevelNumber, GameplayMode.Expert
											   , out levelProgress, StateMachineData.DataBase);

				LevelCheckDictionary.Add(levelPair.LevelData, levelCheck);

				if (stringSet.Contains(levelPair.LevelData.Caption))
				{
					Debug.LogError(string.Format("Duplicate name '{0}'. Level {1}", levelPair.LevelData.Caption, levelPair.LevelName));
				}
				else
				{
					stringSet.Add(levelPair.LevelData.Caption);
				}
			}
		}

		/// <summary>
		/// The stored check results are dropped because sorting changes every level's color slots;
		/// Check all must run again to show them.
		/// </summary>
		void SortAll()
		{
			LevelCheckDictionary.Clear();

			foreach (LevelNumber levelNumber in StateMachineData.LevelDataBase.LevelList)
			{
				LevelPair levelPair
					= StateMachineData.LevelDataBase.Get(levelNumber);

				levelPair.LevelData.SortColor();
			}
		}
	}
}
