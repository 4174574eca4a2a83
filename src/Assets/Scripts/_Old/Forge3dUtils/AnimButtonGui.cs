/*
 * Button that adds AnimMixin's animation on top of ButtonGui. Each frame it runs the base hover
 * bookkeeping and then the mixin, and clicks go to the mixin's click trigger.
 */
using UnityEngine;

namespace GameLogic
{
    public class AnimButtonGui : ButtonGui
    {
        private readonly AnimMixin AnimMixin;

        public AnimButtonGui(GameObject gameObject)
            : base(gameObject)
        {
            AnimMixin = new AnimMixin(this);
        }

        public override void OnUpdate(float elpase)
        {
            base.OnUpdate(elpase);
            AnimMixin.OnUpdate(elpase);
        }

        public void ShowAnimation()
        {
            AnimMixin.ShowAnimation();
        }

        public void SetDrawOnTop(bool drawOnTop)
        {
            AnimMixin.SetDrawOnTop(drawOnTop);
        }

        /// <summary>
        /// Replaces the empty base hook, which ClickableGui calls after the click sound on every
        /// click.
        /// </summary>
        protected override void OnClickVirt()
        {
            AnimMixin.OnClickVirt();
        }
    }
}
