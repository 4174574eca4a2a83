/*
 * Wraps a panel that is either found in the scene under the name BlackZtmPanelGui or made from the
 * Gui/BlackZtmPanelGui prefab and parented to a canvas. Show asks the base class to become
 * visible, and Showed reports whether the visibility value has reached one.
 */
using UnityEngine;
using GameLogic.Render;

namespace GameLogic
{
    public class BlackZtmlPanelGui : ZtmlPanelGui
    {
        protected BlackZtmlPanelGui(GameObject gameObject) : base(gameObject)
        {
            VisibleValue.Set(true, true);
            VisibleValue.Set(false);
            VisibleValue.SetSpeed(4);
        }

        public static BlackZtmlPanelGui Find()
        {
            GameObject gameObject = RenderHelper.Find("BlackZtmPanelGui");
            return new BlackZtmlPanelGui(gameObject);
        }

        public static BlackZtmlPanelGui Create(GameObject canvas)
        {
            GameObject gameObject = RenderHelper.CreateGameObject("Gui/BlackZtmPanelGui");
            BlackZtmlPanelGui instantce = new BlackZtmlPanelGui(gameObject);
            instantce.SetParent(canvas);
            return instantce;
        }

        public void Show()
        {
            SetVisible(true, false);
        }

        public bool Showed()
        {
            return VisibleValue.IsOne();
        }
    }
}
