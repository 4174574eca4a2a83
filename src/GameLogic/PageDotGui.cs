/*
 * Shows one page-indicator dot that cross-fades between two child images. One animated value
 * controls which image shows and another fades both out when the dot is disabled. SetCurrent sets
 * the targets, and OnUpdate must run each frame to advance them.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class PageDotGui : AnimButtonGui
	{
		public PageDotGui(GameObject gameObject) :
			base(gameObject)
		{
			this.Current.SetSpeed(2);
			this.State1 = new GameObjectGui(this.GetChild("State1"));
			this.State2 = new GameObjectGui(this.GetChild("State2"));
			
		}

		private readonly MoveableBool Current = new MoveableBool(false);
		private readonly MoveableBool Enable = new MoveableBool(false);
		private readonly GameObjectGui State1;
		private readonly GameObjectGui State2;

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);

			// Both animated values advance before the alphas are computed. State1 gets (1 -
			// current) * enable and State2 gets current * enable. For example, enable 1 and
			// current 0.25 give 0.75 and 0.25, and enable 0 hides both.
			this.Current.OnUpdate(elapse);
			this.Enable.OnUpdate(elapse);
			this.State1.SetCanvasGroupAlpha(((1.0f - this.Current.ValueFloat) * this.Enable.ValueFloat));
			this.State2.SetCanvasGroupAlpha(	  this.Current.ValueFloat * this.Enable.ValueFloat );
		}

		/// <summary>
		/// The enable flag also sets the button's availability and interactivity, so a disabled dot
		/// cannot be clicked. skipProcess is passed unchanged to both animated values.
		/// </summary>
		public void SetCurrent(bool enable, bool current, bool skipProcess = false)
		{
			this.Enable.Set(enable, skipProcess);
			this.Current.Set(current, skipProcess);
			this.SetAvailable(enable);
			this.SetInteractable(enable);
		}
	}
}
