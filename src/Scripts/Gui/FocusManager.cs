/*
 * Double-buffered focus for scene buttons: call OnFrameStart, let buttons call SetFocused during
 * the frame, then call OnFrameEnd. IsFocused answers for the frame that has just ended, and a left
 * click fires the button focused in the current frame.
 */
namespace GameLogic
{
    using UnityEngine;

    public class FocusManager
    {
        private SceneButtonGui PrevFocusedSceneButton;
        private SceneButtonGui FocusedSceneButton;

        public void OnFrameStart()
        {
            FocusedSceneButton = null;
        }

        public void OnFrameEnd()
        {
            PrevFocusedSceneButton = FocusedSceneButton;

            if (FocusedSceneButton != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    FocusedSceneButton.FireClick();
                }
            }
        }

        public void SetFocused(
            SceneButtonGui sceneButton)
        {
            FocusedSceneButton = sceneButton;
        }

        public bool IsFocused(SceneButtonGui sceneButton)
        {
            return sceneButton == PrevFocusedSceneButton;
        }
    }
}
