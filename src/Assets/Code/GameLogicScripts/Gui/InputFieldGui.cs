/*
 * Wraps a UI InputField. Text reads the field with trailing whitespace trimmed, and Changed
 * compares it with a snapshot taken by ResetChanged. SetFocus(text) clears and selects the field,
 * and OnUpdate applies the pending text a few calls later. OnUpdate must therefore be called each
 * frame for that deferred text to appear.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic
{
    public class InputFieldGui : GameObjectGui
    {
        private readonly InputField InputField;
        private string SetText;
        private int SetTextCountdown;
        private string CurrentText;

        public InputFieldGui(GameObject gameObject) : base(gameObject)
        {
            InputField = gameObject.GetComponent<InputField>();
        }

        /// <summary>
        /// Stays true until ResetChanged records the current trimmed text. Before the first
        /// ResetChanged, any text, even an empty one, differs from the null snapshot.
        /// </summary>
        public bool Changed => CurrentText != Text;

        public string Text
        {
            get { return GetText(); }
            set
            {
                InputField.text = value;
                InputField.caretPosition = 100;
            }
        }

        public void SetDefaultText(string text)
        {
            GetChild("Placeholder").GetComponent<Text>().text = text;
        }

        public void OnUpdate()
        {
            if (SetText != null)
            {
                SetTextCountdown--;
                // With the countdown of 3 set by SetFocus, the text is applied on the third
                // OnUpdate call. No countdown runs while SetText is null.
                if (SetTextCountdown == 0)
                {
                    Text = SetText;
                    SetText = null;
                }
            }
        }

        private string GetText()
        {
            var text = InputField.text;

            // Walks from the end and records the index of the earliest character in the trailing
            // whitespace run. For "ab  " it ends at 2 and the string is cut to "ab".
            var firstWhiteChar = -1;
            foreach (var i in Enumerable.Range(0, text.Length))
            {
                var j = text.Length - i - 1;

                if (char.IsWhiteSpace(text[j]))
                    firstWhiteChar = j;
                else
                    break;
            }

            // A value of 0 means every character is whitespace, and such a string is returned
            // untrimmed. For this reason IsEmpty also checks for all-whitespace text.
            if (firstWhiteChar > 0)
                text = text.Remove(firstWhiteChar, text.Length - firstWhiteChar);

            return text;
        }

        public bool IsEmpty()
        {
            return Text.Length == 0 || Text.All(char.IsWhiteSpace);
        }

        public void SetSubmitAction(Action onEnterAction)
        {
            InputField.onEndEdit.AddListener(dd =>
            {
                // onEndEdit also fires when focus is lost. Checking that Return went down this
                // frame limits the action to submitting with the Enter key.
                if (Input.GetKeyDown(KeyCode.Return))
                    onEnterAction();
            });
        }

        public void SetFocus()
        {
            InputField.Select();
        }

        public void SetFocus(string text)
        {
            SetText = text;
            Text = string.Empty;
            SetTextCountdown = 3;
            InputField.Select();
        }

        public void ResetChanged()
        {
            CurrentText = Text;
        }
    }
}
