/*
 * Renders the hide-shop-panel effect: at start it asks the controller once to hide the shop panel,
 * then accumulates elapsed time and flags itself for destruction after more than one second.
 */
namespace GameLogic
{
	public class HideShopPanelFxProcessRender : StoreFxProcessRender
	{
		float Time;

		public HideShopPanelFxProcessRender(IStoreFxController fxController, HideShopPanelFxProcess stateFxProcess)
			: base(fxController, stateFxProcess)
		{ }

		public override void OnStartProcess()
		{
			FxController.HideShopPanel();
		}

		public override void OnUpdateProcess(float elapse)
		{
			Time += elapse;
			if (Time > 1)
			{
				SetNeedDestroy();
			}
		}

		public override void OnDestroyProcess()
		{ }
	}
}
