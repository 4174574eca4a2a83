/*
 * A toggle built on the radio button: each click flips Selected, applies it, and passes the new
 * value to the callback given to SetListener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic
{
    public class CheckboxGui : RadioButtonGui
    {
        private System.Action<bool> OnChangeValue;

        public CheckboxGui(GameObject gameObject, DataBaseLib.ILocalizer localizer, DataBaseLib.LocalizedTextType localizedTextType) :
            base(gameObject, localizer, localizedTextType)
        {
            SetClickAction(() => OnClick(), DataBaseLib.SoundType.ButtonClick);
        }

        public void SetListener(System.Action<bool> onChangeValue)
        {
            OnChangeValue = onChangeValue;
        }

        private void OnClick()
        {
            bool value = !Selected;
            SetSelected(value);
            OnChangeValue.Invoke(value);
        }
    }
}
