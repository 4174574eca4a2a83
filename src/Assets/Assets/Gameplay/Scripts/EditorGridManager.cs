/*
 * Builds and owns the level editor's grid visuals. It creates one EditorCellRender for each cell
 * of LevelData.CellColor and one group counter render for each row and column, all parented to the
 * hierarchy's grid object once that hierarchy has been set from the level data. The constructor
 * ends with RefreshCells, which redraws every cell from its colour index. Call RefreshCells again
 * after changing LevelData so the display matches. The counter arrays are public, and nothing here
 * sets their counts.
 */
using UnityEngine;

namespace GameLogic
{
    public class EditorGridManager : IRender
    {
        private readonly ResourceReferenceManager ResourceReferenceManager;
        private readonly EditorSceneHierarchy EditorSceneHierarchy;
        private readonly LevelData LevelData;
        private readonly Array2<LevelGrid, EditorCellRender> EditorCellRender;

        public readonly Array1<LevelRow, EditorGroupCounterRender<LevelRow>> RowEditorGroupCounterRender;
        public readonly Array1<LevelColumn, EditorGroupCounterRender<LevelColumn>> ColumnEditorGroupCounterRender;

        public LevelProgress LevelProgress;

        public EditorGridManager(ResourceReferenceManager resourceReferenceManager, LevelData levelData, EditorSceneHierarchy editorSceneHierarchy)
        {
            ResourceReferenceManager = resourceReferenceManager;
            EditorSceneHierarchy = editorSceneHierarchy;
            // Runs before any render is built; every render is parented to
            // EditorSceneHierarchy.GridGameObject.
            editorSceneHierarchy.Set(levelData);
            LevelData = levelData;
            // Sized from the colour grid's set info, so each cell of LevelData.CellColor has
            // exactly one render.
            EditorCellRender = new Array2<LevelGrid, EditorCellRender>(LevelData.CellColor.SetInfo);
            foreach (var layerCoord in EditorCellRender.TraverseIndex())
            {
                // Each render stores its own coordinate, which RefreshCells later uses to read
                // that cell's colour back.
                EditorCellRender.Set(layerCoord, new EditorCellRender(resourceReferenceManager, layerCoord, EditorSceneHierarchy.GridGameObject));
            }

            // Row and column counters are sized from the level grid's row and column sets, one
            // counter per line.
            RowEditorGroupCounterRender = new Array1<LevelRow, EditorGroupCounterRender<LevelRow>>(levelData.LevelGrid.LevelRow);
            foreach (var row in RowEditorGroupCounterRender.TraverseIndex())
            {
                RowEditorGroupCounterRender[row] = new EditorGroupCounterRender<LevelRow>(LineType.Row, row, EditorSceneHierarchy.GridGameObject);
            }

            ColumnEditorGroupCounterRender = new Array1<LevelColumn, EditorGroupCounterRender<LevelColumn>>(levelData.LevelGrid.LevelColumn);
            foreach (var column in ColumnEditorGroupCounterRender.TraverseIndex())
            {
                ColumnEditorGroupCounterRender[column] = new EditorGroupCounterRender<LevelColumn>(LineType.Column, column, EditorSceneHierarchy.GridGameObject);
            }

            RefreshCells();
        }

        public bool Destroyed { get; private set; }

        public void Destroy()
        {
            if (!Destroyed)
            {
                // Tears down the cell renders, then the row counters, then the column counters.
                // The Destroyed flag stops this from running twice.
                foreach (var cellRender in EditorCellRender)
                {
                    cellRender.Destroy();
                }
                foreach (var cellRender in RowEditorGroupCounterRender)
                {
                    cellRender.Destroy();
                }
                foreach (var cellRender in ColumnEditorGroupCounterRender)
                {
                    cellRender.Destroy();
                }
                Destroyed = true;
            }
        }

        public void RefreshCells()
        {
            foreach (var cellRender in EditorCellRender)
            {
                var colorIndex = LevelData.CellColor[cellRender.CellCoord];
                // Cells with an empty colour only have their colour layer hidden; the unknown
                // marker is not touched.
                if (GameplayHelper.IsEmptyColor(colorIndex))
                {
                    cellRender.SetEmpty();
                }
                else
                {
                    // Every coloured cell uses the minimum crystal index. Only the palette slot
                    // changes, looked up from the colour index through ColorCrystalArray.
                    cellRender.SetColor(SetInfoHelper.CrystalSet.MinIndex, LevelData.ColorCrystalArray.Get(colorIndex));
                }
            }
        }

        /// <summary>
        /// Indexes the cell array directly, so the coordinate must lie inside the grid.
        /// </summary>
        public void SetUnknown(Index2<LevelGrid> cellCoord, bool visible)
        {
            EditorCellRender[cellCoord].SetUnknown(visible);
        }
    }
}
