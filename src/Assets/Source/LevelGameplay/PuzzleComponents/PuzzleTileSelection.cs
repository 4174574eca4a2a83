/*
 * Draws a tinted highlight over one selected puzzle tile and fades it in or out. Show and Hide
 * only set the target of a MoveableBool. OnUpdate, which must run each frame, advances it, writes
 * its value as the tint alpha and moves the highlight onto the tile's cached pose.
 */
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class PuzzleTileSelection
    {
        public readonly GameObject GameObject;
        private readonly Material Material;
        public IPuzzleTileRender SelectedPuzzle;
        private readonly MoveableBool Visible = new MoveableBool(false);
        public Color Color = GreedColor;
        public static Color GreedColor = new Color(0.0f, 0.2f, 0.0f);
        public static Color RedColor = new Color(0.2f, 0.0f, 0.0f);

        public PuzzleTileSelection(GameObject puzzleGameObject)
        {
            GameObject = RenderHelper.CreateGameObject("Puzzle/PuzzleTileSelectionPref");
            GameObject.transform.SetParent(puzzleGameObject.transform);
            GameObject.transform.localScale = RenderHelper.FloatToScale(1);
            GameObject.name = "PuzzleTileSelection";

            Material = GameObject.GetComponent<MeshRenderer>().material;

            Visible.SetSpeed(6, 2);
        }

        public void Show(IPuzzleTileRender selectedPuzzle, float z)
        {
            SelectedPuzzle = selectedPuzzle;
            Visible.Set(true);
        }

        /// <summary>
        /// SelectedPuzzle is kept, so the highlight keeps following the tile while it fades out.
        /// </summary>
        public void Hide()
        {
            Visible.Set(false);
        }

        public void OnUpdate(float elpse)
        {
            Visible.OnUpdate(elpse);

            // Only the alpha comes from Visible; setting Color, for example to RedColor, changes
            // the hue on the next update.
            Material.SetColor("_TintColor", new Color(Color.r, Color.g, Color.b, Visible.ValueFloat));

            if (SelectedPuzzle != null)
            {
                // The -0.1 offset on z keeps the highlight at a different depth from the tile it
                // covers.
                GameObject.transform.localPosition = SelectedPuzzle.CurrentPosition + new Vector3(0, 0, -0.1f);
                GameObject.transform.localRotation = SelectedPuzzle.CurrentRotation;
            }
        }
    }
}
