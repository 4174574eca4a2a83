/*
 * Renders item removal from the shop: at start it hands the process's item index to the
 * controller's RemoveItemFromShop, then accumulates elapsed time and flags itself for destruction
 * after more than half a second.
 */
namespace GameLogic
{
	public class RemoveItemFromShopFxProcessRender : StoreFxProcessRender
	{
		readonly RemoveItemFromShopFxProcess RemoveItemFromShopStateFxProcess;
		float Time;

		public RemoveItemFromShopFxProcessRender(IStoreFxController fxController, RemoveItemFromShopFxProcess stateFxProcess)
			: base(fxController, stateFxProcess)
		{
			RemoveItemFromShopStateFxProcess = stateFxProcess;
		}

		public override void OnStartProcess()
		{
            FxController.RemoveItemFromShop(RemoveItemFromShopStateFxProcess.ItemIndex);
		}

		public override void OnUpdateProcess(float elapse)
		{
			Time += elapse;
			if (Time > 0.5f)
			{
				SetNeedDestroy();
			}
        }

		public override void OnDestroyProcess()
		{ }
	}
}
