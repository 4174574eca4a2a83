/*
 * Pairs a shop-group Fx process that carries an achievement index with a render that shows the
 * achievement once when it starts and asks to be destroyed after more than one second of
 * accumulated elapsed time.
 */
using DataBaseLib;

namespace GameLogic
{
	public class StoreShowAchievementFxProcess : FxProcess
	{
		public readonly Index1<AchievementSet> AchievementIndex;

		public StoreShowAchievementFxProcess(Index1<AchievementSet> achievementIndex)
			: base(GroupType.Shop)
		{
			this.AchievementIndex = achievementIndex;
		}
	}

	public class StoreShowAchievementFxProcessRender : StoreFxProcessRender
	{
		private readonly StoreShowAchievementFxProcess StoreShowAchievementFxProcess;
		private float Time;

		public StoreShowAchievementFxProcessRender(IStoreFxController fxController, StoreShowAchievementFxProcess stateFxProcess)
			: base(fxController, stateFxProcess)
		{
			this.StoreShowAchievementFxProcess = stateFxProcess;
		}

		public override void OnStartProcess()
		{
			this.FxController.ShowAchievement(this.StoreShowAchievementFxProcess.AchievementIndex);
		}
		
		public override void OnUpdateProcess(float elapse)
		{
			this.Time += elapse;
			
			// With updates of 0.25 seconds, Time reaches 1.0 on the fourth update and only exceeds
			// it on the fifth, which ends the render.
			if (this.Time > 1)
				SetNeedDestroy();
		}

		public override void OnDestroyProcess()
		{
		}
	}
}
