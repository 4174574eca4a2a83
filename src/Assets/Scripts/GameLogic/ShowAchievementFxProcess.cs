/*
 * Level-menu effect that shows the achievement panel for one achievement index and stores stats
 * when it starts. It then lives as long as the panel stays visible: each update polls the panel
 * and requests destruction once it is hidden. Nothing is created, so the destroy step has nothing
 * to clean up.
 */
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class ShowAchievementFxProcess : FxProcess
    {
        public readonly Index1<AchievementSet> AchievementIndex;

        public ShowAchievementFxProcess(Index1<AchievementSet> achievementIndex)
            : base(FxProcess.GroupType.LevelMenu)
        {
            AchievementIndex = achievementIndex;
        }
    }

    public class ShowAchievementFxProcessRender : LevelMenuFxProcessRender
    {
        private readonly ShowAchievementFxProcess ShowAchievementFxProcess;

        public ShowAchievementFxProcessRender(ILevelMenuFxController levelMenuFxController, ShowAchievementFxProcess stateFxProcess)
            : base(levelMenuFxController, stateFxProcess)
        {
            ShowAchievementFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            LevelMenuFxController.AchievementPanelGui.Show(ShowAchievementFxProcess.AchievementIndex);
            LevelMenuFxController.StoreStats();
        }

        public override void OnUpdateProcess(float elapse)
        {
            if (!LevelMenuFxController.AchievementPanelGui.IsVisble())
            {
                SetNeedDestroy();
            }
        }

        public override void OnDestroyProcess()
        {
        }
    }
}
