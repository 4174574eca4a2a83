/*
 * Places target marker objects on grid cells around a center cell and removes them again. Show
 * does nothing when asked for the center it already shows. Otherwise it destroys the current
 * markers and spawns one prefab per in-range offset, parented to the grid and switched to its
 * bright or dark variant by the theme. Hide destroys every marker and forgets the center, so the
 * next Show rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class TargetManager
    {
        private readonly SettingsManager SettingsManager;

        private readonly LevelData LevelData;

        private readonly GameObject GridGameObject;

        private readonly List<GameObject> TargetGameObjectList = new List<GameObject>();

        /// <summary>
        /// Holds the center of the markers currently shown; it is empty when none are shown.
        /// </summary>
        Maybe<Index2<LevelGrid>> CenterCellCoord;

        public TargetManager(LevelData levelData, GameObject gridGameObject, SettingsManager settingsManager)
        {
            SettingsManager = settingsManager;
            LevelData = levelData;
            GridGameObject = gridGameObject;
        }

        public void Show(Index2<LevelGrid> centerCellCoord, IEnumerable<IndexDelta2<LevelGrid>> deltaCellCoordList)
        {
            // Only the center is compared, so a call with the same center but a different offset
            // list keeps the old markers.
            if (CenterCellCoord.IsNothing || !centerCellCoord.IsEqual(CenterCellCoord.Value))
            {
                Hide();
                foreach (var deltaCellCoord in deltaCellCoordList)
                {
                    var newCellCoord = centerCellCoord.Plus(deltaCellCoord);
                    // Offsets that land outside the level are skipped silently.
                    if (LevelData.InRange(newCellCoord))
                    {
                        var targetGameObject = RenderHelper.CreateGameObject(PathHelper.GameplayPrefab + "CellTargetPref");
                        targetGameObject.transform.SetParent(GridGameObject.transform);
                        // The marker is placed in grid-local space on the target layer, so it
                        // follows the grid's transform.
                        targetGameObject.transform.localPosition = GridHelper.ToVector3Local(newCellCoord, GridHelper.LayerCellTarget);
                        targetGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
                        // Exactly one of the two child variants is active, chosen from the theme
                        // setting at creation. Markers already placed keep their variant.
                        RenderHelper.GetChild(targetGameObject, "Bright").SetActive(!SettingsManager.DarkTheme.Value);
                        RenderHelper.GetChild(targetGameObject, "Dark").SetActive(SettingsManager.DarkTheme.Value);
                        TargetGameObjectList.Add(targetGameObject);
                    }
                }
                // The center is recorded even if every offset fell out of range, so a repeat call
                // with this center does nothing.
                CenterCellCoord.Value = centerCellCoord;
            }
        }

        public void Hide()
        {
            if (TargetGameObjectList.Any())
            {
                foreach (var targetGameObject in TargetGameObjectList)
                {
                    RenderHelper.DestroyGameObject(targetGameObject);
                }
                TargetGameObjectList.Clear();
            }
            // Clearing the center is what lets the next Show rebuild.
            CenterCellCoord.SetToNull();
        }
    }
}
