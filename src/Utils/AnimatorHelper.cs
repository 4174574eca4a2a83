/*
 * Small helpers that reach the Animator of a GameObjectGui and drive its parameters by
 * AnimationTriggerType.
 */
using GameLogic;
using UnityEngine;

namespace Utils
{
    public static class AnimatorHelper
    {
        public static Animator GetAnimator(GameObjectGui gui)
        {
            return gui.GameObject.GetComponentRelyable<Animator>();
        }

        // The animator controllers name their parameters after AnimationTriggerType.
        public static void SetTrigger(this Animator animator, AnimationTriggerType type)
        {
            animator.SetTrigger(type.ToString());
        }

        /// <summary>
        /// Sets the bool parameter named after type, using the same naming as SetTrigger.
        /// </summary>
        public static void SetBool(this Animator animator, AnimationTriggerType type, bool value)
        {
            animator.SetBool(type.ToString(), value);
        }
    }
}
