/*
 * Level-menu effect that unlocks the right page arrow. On start it unlocks the arrow, refreshes
 * the page dots, places a star scatter at the arrow's world position and plays the unlock sound.
 * Updates call Finish past one second and request destruction past two, and destruction removes
 * the scatter.
 */
using UnityEngine;

namespace GameLogic
{
    public class UnlockRightArrowFxProcess : FxProcess
    {
        public UnlockRightArrowFxProcess()
            :
            base(FxProcess.GroupType.LevelMenu)
        {
        }
    }

    public class UnlockRightArrowFxProcessRender : LevelMenuFxProcessRender
    {
        public readonly UnlockRightArrowFxProcess UnlockRightArrowStateFxProcess;
        private float Time = 0;
        private IFxObject FxObject = null;

        public UnlockRightArrowFxProcessRender(ILevelMenuFxController levelMenuFxController, UnlockRightArrowFxProcess stateFxProcess)
            : base(levelMenuFxController, stateFxProcess)
        {
            UnlockRightArrowStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            LevelMenuFxController.LevelArrowPanelGui.UnlockRightArrow();
            LevelMenuFxController.RefreshPageDot(false);
            Vector3 position = LevelMenuFxController.LevelArrowPanelGui.RightArrowButton.GetWorldPosition();
            position.z -= 1;
            FxObject = F3DHelper.CreateStarScatter(1, null, position);
            SoundManager.Instance.Play(DataBaseLib.SoundType.UnlockSublevelPageRight);
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 1.0f)
            {
                Finish();
            }
            if (Time > 2.0f)
            {
                SetNeedDestroy();
            }
        }

        public override void OnDestroyProcess()
        {
            // FxObject is created in OnStartProcess, so this step relies on the process having
            // been started.
            FxObject.Destroy();
        }
    }
}
