/*
 * A button with the hover-scale effect of ScalableMixin. OnUpdate runs the base button update
 * first and then the mixin, which reads this button's hover and availability state.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class ScalableButtonGui : ButtonGui
    {
        private readonly ScalableMixin ScalableMixin;

        public ScalableButtonGui(GameObject gameObject) : base(gameObject)
        {
            ScalableMixin = new ScalableMixin(this);
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            ScalableMixin.OnUpdate(elapse);
        }
    }
}
