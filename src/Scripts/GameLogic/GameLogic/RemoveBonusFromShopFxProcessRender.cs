/*
 * Renders bonus removal from the shop: at start it passes the process's bonus type to the
 * controller's RemoveBonusFromShop, then counts elapsed time and requests destruction once more
 * than 1.5 seconds have passed.
 */
namespace GameLogic
{
	public class RemoveBonusFromShopFxProcessRender : StoreFxProcessRender
	{
		readonly RemoveBonusFromShopFxProcess RemoveBonusFromShopFxProcess;
		float Time;

		public RemoveBonusFromShopFxProcessRender(IStoreFxController fxController, RemoveBonusFromShopFxProcess stateFxProcess)
			: base(fxController, stateFxProcess)
		{ 
			RemoveBonusFromShopFxProcess = stateFxProcess;
		}

		public override void OnStartProcess()
		{
			FxController.RemoveBonusFromShop(RemoveBonusFromShopFxProcess.BonusType);
		}

		public override void OnUpdateProcess(float elapse)
		{
			Time += elapse;
			if (Time > 1.5f)
			{
				SetNeedDestroy();
			}
        }

		public override void OnDestroyProcess()
		{ }
	}
}
