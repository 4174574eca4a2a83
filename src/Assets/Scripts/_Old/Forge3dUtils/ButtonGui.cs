/*
 * Wraps a Unity UI Button as a ClickableGui, sending click listeners to its onClick and tracking
 * hover through pointer enter and exit events. It registers itself as its own over listener, so
 * those callbacks set the Over flag that GetOver reports and notify CursorManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class ButtonGui : ClickableGui, IOverListener
    {
        private readonly Button ButtonComponent;
        public VersionBool InteractableVersion = new VersionBool(true);
        protected bool Over;

        public ButtonGui(GameObject gameObject) : base(gameObject)
        {
            ButtonComponent = RenderHelper.GetComponentRelyable<Button>(GameObject);
            SetOverListener(this);
        }

        public static ButtonGui Find(string gameObjectName)
        {
            // GameObject.Find only finds active objects; with no match, null reaches the base
            // constructor and it throws.
            return new ButtonGui(GameObject.Find(gameObjectName));
        }

        public override void OnUpdate(float elapse)
        {
            // Clears hover while hidden, so a button shown again does not report a stale hover.
            if (!GameObject.activeInHierarchy) Over = false;
        }

        protected override void AddListener(UnityAction action)
        {
            ButtonComponent.onClick.AddListener(action);
        }

        public override void SetInteractable(bool interactable)
        {
            InteractableVersion.Set(interactable);
            if (InteractableVersion.Changed) ButtonComponent.interactable = InteractableVersion.CurrnetValue;
        }

        public override bool GetInteractable()
        {
            return InteractableVersion.CurrnetValue;
        }

        public override bool GetOver()
        {
            // On mobile, hover counts only while button 0, the touch, is held, so a lifted finger
            // never leaves a button hovered.
            if (PlatformHelper.IsMobile() && !Input.GetMouseButton(0)) return false;
            return Over;
        }
        
        public void OnStartOver()
        {
            if (Available && GameObject.activeInHierarchy) CursorManager.EventSystemSingleton.OnButtonStartOver(this);
            Over = true;
        }

        public void OnEndOver()
        {
            CursorManager.EventSystemSingleton.OnButtonEndOver(this);
            Over = false;
        }
    }
}
