/*
 * Base for clickable GUI elements. It owns the optional Text child and the Image, and wires click
 * callbacks that play a sound and then call the OnClickVirt hook. It also keeps the Available and
 * Selected flags that subclasses and animation mixins read. Subclasses supply the click source,
 * interactability and hover through the abstract members. Colour writes are cached, so an
 * unchanged colour is not reassigned.
 */
using System;
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public abstract class ClickableGui : GameObjectGui, ITooltipable
    {
        public readonly TextGui TextGui;
        private readonly Image Image;
        private Func<bool> OnClickActionResult;

        private VersionColor ImageColorVersion = new VersionColor();

        protected ClickableGui(GameObject gameObject) : base(gameObject)
        {
            // Elements start available. The Text child is optional and TextGui stays null without
            // it, so SetText and SetTextColor then throw NullReferenceException.
            Available = true;
            var textGameObject = RenderHelper.GetChildNullable(GameObject, "Text");
            if (textGameObject != null) TextGui = new TextGui(textGameObject);
            Image = GameObject.GetComponent<Image>();
        }

        public bool Available { get; private set; }
        public bool Selected { get; private set; }

        public virtual void OnUpdate(float elapse)
        {
        }

        public void SetText(string text)
        {
            TextGui.SetText(text);
        }

        /// <summary>
        /// This form ignores Available: it plays the sound and runs the action on every click.
        /// </summary>
        public virtual void SetClickAction(UnityAction action, SoundType positiveSoundType = SoundType.ButtonClick)
        {
            AddListener(() =>
            {
                OnClick(positiveSoundType);
                action();
            });
        }

        public void SetClickAction(UnityAction actionOk, UnityAction actionFail, SoundType positiveSoundType,
            SoundType negativeSoundType)
        {
            // Availability is read when the click happens, not when the listener is added;
            // actionFail may be null.
            AddListener(() =>
            {
                if (Available)
                {
                    OnClick(positiveSoundType);
                    actionOk();
                }
                else
                {
                    OnClick(negativeSoundType);
                    if (actionFail != null) actionFail();
                }
            });
        }

        private void OnClick(SoundType soundType)
        {
            // SoundType.None skips the sound, but OnClickVirt still runs.
            if (soundType != SoundType.None)
            {
                SoundManager.Instance.Play(soundType);
            }
            OnClickVirt();
        }

        protected virtual void OnClickVirt()
        {
        }

        public void SetImageColor(Color color)
        {
            ImageColorVersion.Set(color);
            // Image is whatever GetComponent returned in the constructor, so this needs an Image
            // component on the object.
            if (ImageColorVersion.Changed) Image.color = color;
        }

        public void SetTextColor(Color color)
        {
            TextGui.SetColor(color);
        }

        public void SetSprite(string spriteName)
        {
            Image.sprite = RenderHelper.LoadSprite(spriteName);
        }

        public void SetSprite(Sprite sprite)
        {
            Image.sprite = sprite;
        }

        public void SetAvailable(bool available)
        {
            Available = available;
        }

        public virtual void SetSelected(bool selected)
        {
            Selected = selected;
        }

        protected abstract void AddListener(UnityAction action);
        public abstract void SetInteractable(bool interactable);
        public abstract bool GetInteractable();
        public abstract bool GetOver();
    }
}
