/*
 * A button for an object in the scene rather than on a UI canvas. Each OnUpdate projects two
 * world-space corners through Camera.main into screen space, hit-tests the mouse against that
 * rectangle, and asks the shared FocusManager for focus. The button reports hover only while the
 * FocusManager names it focused, and it stores a single click action that FireClick invokes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic
{
    public class SceneButtonGui : ClickableGui
    {
        private readonly FocusManager FocusManager;
        private bool Interactable = true;
        private UnityAction OnClickAction;
        private Vector2 Coner1ScreenPosition;
        private Vector2 Coner2ScreenPosition;
        protected bool MouseOver;

        public SceneButtonGui(FocusManager focusManager, GameObject gameObject) : base(gameObject)
        {
            FocusManager = focusManager;
            RefreshData();
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);

            // The corners are re-projected every frame so the hit area follows any movement of the
            // object or the camera.
            RefreshData();

            var mousePosition = Input.mousePosition;
            // The comparisons are strict, with corner 1 as the lower bound and corner 2 as the
            // upper. If the projection puts corner 1 above or to the right of corner 2, the test
            // is never true, and a mouse exactly on an edge counts as outside.
            var isMouseOver = mousePosition.x > Coner1ScreenPosition.x && mousePosition.x < Coner2ScreenPosition.x &&
                              mousePosition.y > Coner1ScreenPosition.y && mousePosition.y < Coner2ScreenPosition.y;
            if (isMouseOver && ActiveVersion.CurrnetValue)
                FocusManager.SetFocused(this);
            // Hover follows focus, so when several buttons overlap only the one the FocusManager
            // holds reports being over.
            MouseOver = FocusManager.IsFocused(this);
        }

        private void RefreshData()
        {
            var conner1 = GetWorldConer1();
            var conner2 = GetWorldConer2();
            Coner1ScreenPosition = Camera.main.WorldToScreenPoint(conner1);
            Coner2ScreenPosition = Camera.main.WorldToScreenPoint(conner2);
        }

        protected override void AddListener(UnityAction action)
        {
            // Each call replaces the previous action, so only one handler is kept.
            OnClickAction = action;
        }

        public override void SetInteractable(bool interactable)
        {
            Interactable = interactable;
        }

        public override bool GetInteractable()
        {
            return Interactable;
        }

        public override bool GetOver()
        {
            return MouseOver;
        }

        public void FireClick()
        {
            OnClickAction?.Invoke();
        }
    }
}
