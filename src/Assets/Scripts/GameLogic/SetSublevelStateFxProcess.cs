/*
 * Pairs a level-menu effect request with its renderer: the process carries a level number and the
 * state to apply. On start, the renderer sets that state on the sublevel's level box, adds a star
 * scatter at the box for Unlocked, and plays the unlock sound. It then counts time, calls Finish
 * on every update past one second, and asks to be destroyed past two, when any scatter is removed.
 */
using UnityEngine;

namespace GameLogic
{
    public class SetSublevelStateFxProcess : FxProcess
    {
        public readonly LevelNumber LevelNumber;
        public readonly SublevelStateType StateType;
        public SetSublevelStateFxProcess(LevelNumber levelNumber, SublevelStateType stateType)
            : base(FxProcess.GroupType.LevelMenu)
        {
            LevelNumber = levelNumber;
            StateType = stateType;
        }
    }

    public class SetSublevelStateFxProcessRender : LevelMenuFxProcessRender
    {
        public readonly SetSublevelStateFxProcess SetSublevelStateStateFxProcess;
        private float Time = 0;
        private IFxObject FxObject = null;

        public SetSublevelStateFxProcessRender(ILevelMenuFxController levelMenuFxController, SetSublevelStateFxProcess stateFxProcess)
            : base(levelMenuFxController, stateFxProcess)
        {
            SetSublevelStateStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            // The box is picked by the sublevel part of the level number only.
            LevelBoxGui levelBox = LevelMenuFxController.LevelBoxContainerGui.LevelBoxGuiArray[SetSublevelStateStateFxProcess.LevelNumber.Sublevel];
            levelBox.SetStateType(SetSublevelStateStateFxProcess.StateType, false);
            if (SetSublevelStateStateFxProcess.StateType == SublevelStateType.Unlocked)
            {
                Vector3 position = levelBox.GetWorldPosition();
                position.z -= 1;
                FxObject = F3DHelper.CreateStarScatter(0, null, position);
                SoundManager.Instance.Play(DataBaseLib.SoundType.UnlockLevel);
            }
            else
            {
                // The same unlock sound plays for every other state too.
                SoundManager.Instance.Play(DataBaseLib.SoundType.UnlockLevel);
            }
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            // For example, with 0.5 s frames, Time reaches 1.5 on the third update, which is the
            // first Finish. Finish repeats on each update after that, and at 2.5 the process also
            // asks to be destroyed.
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
            if (FxObject != null)
            {
                FxObject.Destroy();
            }
        }
    }
}
