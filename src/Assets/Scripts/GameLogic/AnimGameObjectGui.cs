/*
 * Wraps a GUI object whose Animator is fetched once at construction through AnimatorHelper and
 * driven by named triggers. Show, Hide and ShowInstantly each fire one trigger, and Play maps a
 * trigger type back onto those methods, so an override of Show also runs when Play is asked for
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class AnimGameObjectGui : GameObjectGui
    {
        private readonly Animator Animator;

        public AnimGameObjectGui(GameObject gameObject) : base(gameObject)
        {
            Animator = AnimatorHelper.GetAnimator(this);
        }

        public virtual void Show()
        {
            AnimatorHelper.SetTrigger(Animator, AnimationTriggerType.Show);
        }

        public void Hide()
        {
            AnimatorHelper.SetTrigger(Animator, AnimationTriggerType.Hide);
        }

        public void ShowInstantly()
        {
            AnimatorHelper.SetTrigger(Animator, AnimationTriggerType.ShowInstantly);
        }

        public void Play(AnimationTriggerType animationTriggerType)
        {
            // Only Show and ShowInstantly are dispatched; any other trigger type, Hide included,
            // does nothing here.
            switch (animationTriggerType)
            {
                case AnimationTriggerType.Show:
                    Show();
                    break;
                case AnimationTriggerType.ShowInstantly:
                    ShowInstantly();
                    break;
            }
        }
    }
}
