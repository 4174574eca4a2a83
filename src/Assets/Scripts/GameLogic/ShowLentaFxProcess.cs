/*
 * Level-menu effect for a change in a sublevel's star count from StarOldCount to StarNewCount. On
 * start, the level box shows the new count at once. After 0.35 s it shows it again, spawns a star
 * scatter over each newly earned star and plays the star sound. Finish is then called on every
 * update past one second, and destruction is requested past two. The destroy step removes
 * whichever scatters were made.
 */
using UnityEngine;

namespace GameLogic
{
    public class ShowLentaFxProcess : FxProcess
    {
        public readonly LevelNumber LevelNumber;
        public readonly int StarOldCount;
        public readonly int StarNewCount;

        public ShowLentaFxProcess(LevelNumber levelNumber, int starOldCount, int starNewCount)
            : base(FxProcess.GroupType.LevelMenu)
        {
            this.LevelNumber = levelNumber;
            StarOldCount = starOldCount;
            StarNewCount = starNewCount;
        }
    }

    public class ShowLentaFxProcessRender : LevelMenuFxProcessRender
    {
        private readonly ShowLentaFxProcess ShowLentaStateFxProcess;

        private float Time = 0;
        private IFxObject FxObject1 = null;
        private IFxObject FxObject2 = null;
        private IFxObject FxObject3 = null;
        /// <summary>
        /// Guards the one-time sparkle step so that it runs on a single update only.
        /// </summary>
        private bool NeedShowSparcle = true;

        public ShowLentaFxProcessRender(ILevelMenuFxController levelMenuFxController, ShowLentaFxProcess stateFxProcess)
            : base(levelMenuFxController, stateFxProcess)
        {
            ShowLentaStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            LevelBoxGui levelBox = LevelMenuFxController.LevelBoxContainerGui.LevelBoxGuiArray.Get(ShowLentaStateFxProcess.LevelNumber.Sublevel);
            levelBox.ShowStar(ShowLentaStateFxProcess.StarNewCount, false);
        }

        private void ShowSparcle()
        {
            LevelBoxGui levelBox = LevelMenuFxController.LevelBoxContainerGui.LevelBoxGuiArray.Get(ShowLentaStateFxProcess.LevelNumber.Sublevel);
            levelBox.ShowStar(ShowLentaStateFxProcess.StarNewCount, false);
            ShowSparcle(ref FxObject1, 1, levelBox);
            ShowSparcle(ref FxObject2, 2, levelBox);
            // Each call checks one star slot, so together they cover stars one to three; the sound
            // plays even if no slot qualifies.
            ShowSparcle(ref FxObject3, 3, levelBox);
            SoundManager.Instance.Play(DataBaseLib.SoundType.StarIncreased);
        }

        private void ShowSparcle(ref IFxObject fxObject, int star, LevelBoxGui levelBox)
        {
            // A star sparkles only if it is newly earned: for old 1 and new 3, stars 2 and 3 get
            // scatters and FxObject1 stays null; for equal counts, none do.
            if (ShowLentaStateFxProcess.StarOldCount < star && ShowLentaStateFxProcess.StarNewCount >= star)
            {
                Vector3 position = levelBox.GetStarPosition(star);
                position.z -= 1;
                // The scatter is written through ref into the matching field, so OnDestroyProcess
                // can remove it.
                fxObject = F3DHelper.CreateStarScatter(1, null, position);
            }
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 0.35f && NeedShowSparcle)
            {
                ShowSparcle();
                NeedShowSparcle = false;
            }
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
            if (FxObject1 != null)
            {
                FxObject1.Destroy();
            }
            if (FxObject2 != null)
            {
                FxObject2.Destroy();
            }
            if (FxObject3 != null)
            {
                FxObject3.Destroy();
            }
        }
    }
}
