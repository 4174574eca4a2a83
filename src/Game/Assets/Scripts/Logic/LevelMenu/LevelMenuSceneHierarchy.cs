/*
 * Builds the level menu's scene objects: a new mosaic canvas and the scene's "CenterGameObject",
 * placed at the grid corner's depth and scaled by the grid scale.
 */
using UnityEngine;


namespace GameLogic
{
    public class LevelMenuSceneHierarchy : SceneHierarchy
    {
        public readonly MosaicCanvas Canvas;
        public readonly GameObject CenterGameObject;

        public LevelMenuSceneHierarchy()
        {
            Canvas = MosaicCanvas.Create();

            CenterGameObject = RenderHelper.Find("CenterGameObject");
            CenterGameObject.transform.localPosition = new Vector3(0, 0, GridConer.z);
            CenterGameObject.transform.localScale = GridScale;
        }
    }
}
