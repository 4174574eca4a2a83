/*
 * Base for the store Fx renders, holding the store controller that each render calls back into
 * while it runs.
 */
using DataBaseLib;

namespace GameLogic
{
	public abstract class StoreFxProcessRender : FxProcessRender
	{
		protected readonly IStoreFxController FxController;

		protected StoreFxProcessRender(IStoreFxController fxController, FxProcess stateFxProcess)
			: base(stateFxProcess)
		{
			this.FxController = fxController;

		}
	}
}
