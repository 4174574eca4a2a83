/*
 * Data-less effect process in the Shop group, handled by HideShopPanelFxProcessRender.
 */
namespace GameLogic
{
	public class HideShopPanelFxProcess : FxProcess
	{
		public HideShopPanelFxProcess()
			: base(GroupType.Shop)
		{
		}
	}
}
