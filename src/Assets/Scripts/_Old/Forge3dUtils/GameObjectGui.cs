/*
 * Wraps a GameObject's RectTransform for GUI code, with setters for position, size, rotation,
 * activity, alpha and pointer events. Positions come in two spaces: anchored (virtual) positions
 * and world or screen (real) positions. Each setter truncates its value to int, stores it in a
 * VersionValue field, and writes to the RectTransform only when that cached value changes, so
 * calling setters every frame is cheap. Virtual and real position setters reset each other's
 * caches because both move the same transform. Pointer and drag listeners attach through a shared
 * EventTrigger component that is added on demand.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Utils;

namespace  GameLogic
{
    public class GameObjectGui
    {
        public readonly GameObject GameObject;
        protected readonly RectTransform RectTransformComponent;
        private CanvasGroup CanvasGroup;
        /// <summary>
        /// Cached per-axis positions: the virtual pair tracks anchoredPosition and the global real
        /// pair tracks world position. A setter for one pair resets the other.
        /// </summary>
        private VersionValue<int> VirtualPositionXVersion = new VersionValue<int>();
        private VersionValue<int> VirtualPositionYVersion = new VersionValue<int>();
        private VersionValue<int> GlobalRealPositionXVersion = new VersionValue<int>();
        private VersionValue<int> GlobalRealPositionYVersion = new VersionValue<int>();
        protected VersionValue<bool> ActiveVersion = new VersionValue<bool>();
        private VersionValue<int> RotationVersion = new VersionValue<int>();

        public GameObjectGui(GameObject gameObject)
        {
            GameObject = gameObject;
            RectTransformComponent = gameObject.GetComponent<RectTransform>();
            // Seeded from activeSelf, so a first SetActive call matching the current state does
            // not touch the object.
            ActiveVersion.Set(GameObject.activeSelf);
        }

        public bool Destroyed { get; set; }

        public void SetActive(bool active)
        {
            ActiveVersion.Set(active);
            if (ActiveVersion.Changed)
            {
                GameObject.SetActive(active);
            }
        }

        public GameObject GetChild(string name)
        {
            return RenderHelper.GetChild(GameObject, name);
        }

        public GameObject GetChildNullable(string name)
        {
            return RenderHelper.GetChildNullable(GameObject, name);
        }

        public void SetParent(GameObject go)
        {
            GameObject.transform.SetParent(go.transform, false);
        }

        public void SetParent(GameObjectGui go)
        {
            GameObject.transform.SetParent(go.GameObject.transform, false);
        }

        public virtual void Destroy()
        {
            RenderHelper.DestroyGameObject(GameObject);
            // Destroyed is set right after the destroy call, so callers can check the wrapper
            // without touching the GameObject.
            Destroyed = true;
        }

        public Vector2 GetVirtualPosition()
        {
            return RectTransformComponent.anchoredPosition;
        }

        public Vector2 GetGlobalRealPosition()
        {
            var p = RectTransformComponent.position;
            // Takes x and y from the world position and drops z.
            return new Vector2(p.x, RectTransformComponent.position.y);
        }

        public Vector3 GetWorldPosition()
        {
            return RectTransformComponent.position;
        }


        /// <summary>
        /// Half of sizeDelta is converted to world space with TransformVector, so the two corners
        /// are symmetric about the transform's position. For example, a 200×100 rect at unit scale
        /// with no rotation gives position minus and plus (100, 50).
        /// </summary>
        public Vector3 GetWorldConer1()
        {
            var shift = RectTransformComponent.TransformVector(RectTransformComponent.sizeDelta / 2);
            return RectTransformComponent.position - shift;
        }

        public Vector3 GetWorldConer2()
        {
            var shift = RectTransformComponent.TransformVector(RectTransformComponent.sizeDelta / 2);
            return RectTransformComponent.position + shift;
        }

        public Vector2 GetVirtualSize()
        {
            return RectTransformComponent.sizeDelta;
        }

        /// <summary>
        /// Shared by SetVirtualSize and SetSize, so both use the same cache to decide whether a
        /// size is new.
        /// </summary>
        private VersionValue<int> WidthVersion = new VersionValue<int>();
        private VersionValue<int> HeightVersion = new VersionValue<int>();

        public void SetVirtualSize(Vector2 pos)
        {
            WidthVersion.Set((int) pos.x);
            HeightVersion.Set((int) pos.y);

            // Both axes are written when either truncated dimension changes; a change below one
            // unit, such as 100.2 to 100.7, is not applied.
            if (WidthVersion.Changed || HeightVersion.Changed)
            {
                RectTransformComponent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pos.x);
                RectTransformComponent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pos.y);
            }
        }

        public void SetVirtualPosition(Vector2 pos)
        {
            SetVirtualPosition(pos.x, pos.y);
        }

        public void SetVirtualPosition(float x, float y)
        {
            VirtualPositionXVersion.Set((int) x);
            VirtualPositionYVersion.Set((int) y);
            // Resetting the real-position caches means a later SetGlobalRealPosition or
            // SetPosition with the same numbers still moves the object after this virtual move.
            GlobalRealPositionXVersion.Reset();
            GlobalRealPositionYVersion.Reset();

            // The comparison uses truncated ints, so moving x from 10.2 to 10.7 leaves the
            // transform at 10.2. Once a change is detected, the exact floats are written.
            if (VirtualPositionXVersion.Changed || VirtualPositionYVersion.Changed)
                RectTransformComponent.anchoredPosition = new Vector3(x, y, 0);
        }

        public void SetVirtualPositionX(float x)
        {
            VirtualPositionXVersion.Set((int) x);
            GlobalRealPositionXVersion.Reset();

            if (VirtualPositionXVersion.Changed)
                RectTransformComponent.anchoredPosition = new Vector2(x, RectTransformComponent.anchoredPosition.y);
        }

        public void SetVirtualPositionY(float y)
        {
            VirtualPositionYVersion.Set((int) y);
            GlobalRealPositionYVersion.Reset();

            if (VirtualPositionYVersion.Changed)
                RectTransformComponent.anchoredPosition = new Vector2(RectTransformComponent.anchoredPosition.x, y);
        }

        public void SetGlobalRealPosition(Vector2 realPosition)
        {
            GlobalRealPositionXVersion.Set((int) realPosition.x);
            GlobalRealPositionYVersion.Set((int) realPosition.y);
            // Mirror of SetVirtualPosition: real coordinates are cached as ints and the virtual
            // caches are reset.
            VirtualPositionXVersion.Reset();
            VirtualPositionYVersion.Reset();
            if (GlobalRealPositionXVersion.Changed || GlobalRealPositionYVersion.Changed)
                RectTransformComponent.position = realPosition;
        }

        private VersionFloat01 CanvasGroupAlphaVersion = new VersionFloat01();

        public void SetCanvasGroupAlpha(float alpha)
        {
            // The CanvasGroup is looked up on first use and kept; an object without one throws
            // here, before any alpha is cached.
            if (CanvasGroup == null)
            {
                CanvasGroup = GameObject.GetComponent<CanvasGroup>();
                if (CanvasGroup == null)
                    throw new Exception($"There is no CanvasGroup component on gameObject '{GameObject.name}'");
            }

            CanvasGroupAlphaVersion.Set(alpha);
            if (CanvasGroupAlphaVersion.Changed) CanvasGroup.alpha = alpha;
        }

        public void SetOverListener(IOverListener overListener)
        {
            // Each call adds new entries, so registering a listener twice makes it fire twice per
            // event.
            AddEventAction(EventTriggerType.PointerEnter, d => { overListener.OnStartOver(); });
            AddEventAction(EventTriggerType.PointerExit, d => { overListener.OnEndOver(); });
        }

        public void SetDragListener(IDragListener dragListener)
        {
            AddEventAction(EventTriggerType.BeginDrag, d => { dragListener.OnStartDrag(); });
            AddEventAction(EventTriggerType.EndDrag, d => { dragListener.OnEndDrag(); });
        }

        protected void AddEventAction(EventTriggerType type, UnityAction<BaseEventData> action)
        {
            // Reuses the object's EventTrigger if it has one, otherwise adds one, then appends an
            // entry for this event type.
            var trigger = GameObject.GetComponent<EventTrigger>();
            if (trigger == null) trigger = GameObject.AddComponent<EventTrigger>();

            var entry = new EventTrigger.Entry {eventID = type, callback = new EventTrigger.TriggerEvent()};
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }

        public void SetScale(float x, float y)
        {
            RectTransformComponent.localScale = new Vector3(x, y, 1);
        }

        public bool DoesNotExist()
        {
            return GameObject == null;
        }

        public XVector2<VirtualScreenSpace> GetLocalVirtualPosition()
        {
            return new XVector2<VirtualScreenSpace>(GetVirtualPosition());
        }

        public XVector2<RealScreenSpace> GetPositionReal()
        {
            var vector3 = RectTransformComponent.position;
            // The nearest parent Canvas decides the mapping. Overlay canvases already use screen
            // pixels, world-space canvases are projected through Camera.main, and any other render
            // mode throws.
            var canvas = GameObject.GetComponentInParent<UnityEngine.Canvas>();
            var mode = canvas.renderMode;
            switch (mode)
            {
                case RenderMode.ScreenSpaceOverlay:
                { return new XVector2<RealScreenSpace>(vector3); }
                case RenderMode.WorldSpace:
                {
                    var point3 = Camera.main.WorldToScreenPoint(vector3);
                    return new XVector2<RealScreenSpace>(point3);
                }
                default: throw new Exception("I do not know what to do");
            }
        }

        public void SetLocalPosition(XVector2<VirtualScreenSpace> vector)
        {
            SetVirtualPosition(vector.Vector2);
        }

        public void SetPosition(XVector2<RealScreenSpace> position)
        {
            GlobalRealPositionXVersion.Set((int)position.X);
            GlobalRealPositionYVersion.Set((int)position.Y);
            VirtualPositionXVersion.Reset();
            VirtualPositionYVersion.Reset();
            // Same cache handling as SetGlobalRealPosition, using the XVector2 components.
            if (GlobalRealPositionXVersion.Changed || GlobalRealPositionYVersion.Changed)
                RectTransformComponent.position = position.Vector2;
        }

        public void SetSize(XVectorDelta2<VirtualScreenSpace> size)
        {
            WidthVersion.Set((int) size.X);
            HeightVersion.Set((int) size.Y);

            if (WidthVersion.Changed || HeightVersion.Changed)
            {
                RectTransformComponent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.X);
                RectTransformComponent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.Y);
            }
        }
        public XVectorDelta2<VirtualScreenSpace> GetVirtualSize2()
        {
            return new XVectorDelta2<VirtualScreenSpace>(RectTransformComponent.sizeDelta);
        }

        public void SetRotation(float angle)
        {
            // The angle is cached as whole degrees, so changes under one degree are not applied.
            // The rotation is about the z axis and set in world space.
            RotationVersion.Set((int) angle);
            if (RotationVersion.Changed)
                RectTransformComponent.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
}
