/*
 * Level-menu effect with no data of its own: when started, it shows the big congratulations
 * message through the controller and at once asks to be destroyed. It therefore needs no timing,
 * and its update and destroy steps do nothing.
 */
using UnityEngine;
using DataBaseLib;

namespace GameLogic
{
    public class ShowMainLevelsCompleteFxProcess : FxProcess
    {
        public ShowMainLevelsCompleteFxProcess()
            : base(FxProcess.GroupType.LevelMenu)
        {
        }
    }

    public class ShowMainLevelsCompleteFxProcessRender : LevelMenuFxProcessRender
    {
        private readonly ShowMainLevelsCompleteFxProcess ShowMainLevelsCompleteFxProcess;

        public ShowMainLevelsCompleteFxProcessRender(ILevelMenuFxController levelMenuFxController, ShowMainLevelsCompleteFxProcess stateFxProcess)
            : base(levelMenuFxController, stateFxProcess)
        {
            ShowMainLevelsCompleteFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            LevelMenuFxController.ShowMessage(LocalizedTextType.Level_Congratilations, MessagePanelGui.PanelSize.Big);
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse)
        {
        }

        public override void OnDestroyProcess()
        {
        }
    }
}
