/*
 * Follows the achievement pattern for a bought item: the render calls ShowItem once at start and
 * asks to be destroyed after half a second of accumulated time, half as long as the achievement
 * version.
 */
using DataBaseLib;

namespace GameLogic
{
	
	public class StoreShowItemFxProcess : FxProcess
	{
		public readonly Index1<ItemSet> ItemIndex;

		public StoreShowItemFxProcess(Index1<ItemSet> itemIndex)
			: base(GroupType.Shop)
		{
			this.ItemIndex = itemIndex;
		}
	}

	public class StoreShowItemFxProcessRender : StoreFxProcessRender
	{
		private readonly StoreShowItemFxProcess StoreShowItemStateFxProcess;
		private float Time;

		public StoreShowItemFxProcessRender(IStoreFxController fxController, StoreShowItemFxProcess stateFxProcess)
			: base(fxController, stateFxProcess)
		{
			this.StoreShowItemStateFxProcess = stateFxProcess;
		}

		public override void OnStartProcess()
		{
			this.FxController.ShowItem(this.StoreShowItemStateFxProcess.ItemIndex);
		}

		public override void OnUpdateProcess(float elapse)
		{
			this.Time += elapse;

			// With updates of 0.2 seconds, Time passes 0.5 on the third update, at 0.6, and the
			// render ends then.
			if (this.Time > 0.5f)
				SetNeedDestroy();
		}

		public override void OnDestroyProcess()
		{
		}
	}
}
