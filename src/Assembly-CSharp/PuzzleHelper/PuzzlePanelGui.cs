/*
 * Wraps the scene's puzzle panel and exposes its PuzzleFrame child. Instances come only from Find,
 * which looks the panel up by name.
 */
using UnityEngine;

namespace GameLogic
{
    public class PuzzlePanelGui : GameObjectGui
    {
        public readonly GameObjectGui PuzzleFrame;

        PuzzlePanelGui(GameObject gameObject)
            : base(gameObject)
        {
            PuzzleFrame = new GameObjectGui(GetChild("PuzzleFrame"));
        }

        public static PuzzlePanelGui Find()
        {
            var gameObject = RenderHelper.Find("PuzzlePanelGui");
            return new PuzzlePanelGui(gameObject);
        }
    }
}
