/*
 * Base class for window panels that fade and slide. A visibility value animates at speed 3, and
 * each OnUpdate sets alpha from it, toggles the object active only when its zero state changes,
 * and offsets the position from where it started. SetVisible plays a show or hide sound on an
 * actual change before setting the target.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class WindowPanelGui: GameObjectGui
    {
        readonly Vector2 StartPosition;
        
        protected readonly MoveableBool VisibleValue = new MoveableBool(false);

        public WindowPanelGui(GameObject gameObject)
            :base(gameObject)
        {
            VisibleValue.SetSpeed(3f);
            // The resting position is captured at construction; subclasses offset from it through
            // GetPosition.
            StartPosition = GetVirtualPosition();
        }

        public virtual void OnUpdate(float elapse)
        {
            VisibleValue.OnUpdate(elapse);

            SetCanvasGroupAlpha(VisibleValue.ValueFloat);
            // Toggles only when the zero state changes, instead of calling SetActive every frame.
            if (VisibleValue.IsZeroVersion.Changed)
            {
                SetActive(VisibleValue.NoZero());
            }
            SetVirtualPosition(GetPosition(StartPosition, VisibleValue.ValueFloat));
        }

        protected virtual Vector2 GetPosition(Vector2 startPosition, float visible)
        {
            // Applies a vertical offset of Helper.Cos(1 − visible) × 100 virtual units; at visible
            // = 1 the argument is 0.
            return startPosition + new Vector2(0, Helper.Cos(1 - visible) * 100f);
        }

        public void SetVisible(bool visible)
        {
            // Sounds fire only on a change: show when currently off, hide when currently on.
            // Repeating the same value stays silent.
            if (!VisibleValue.ValueBool)
            {
                if (visible)
                {
                    SoundManager.Instance.Play(SoundType.Window_Show);
                }
            }
            if (VisibleValue.ValueBool && !visible)
            {
                SoundManager.Instance.Play(SoundType.Window_Hide);
            }
            VisibleValue.Set(visible);
        }

        public bool Hided()
        {
            // Tests the animated value for zero, rather than the requested on/off state in
            // ValueBool.
            return VisibleValue.IsZero();
        }
    }
}
