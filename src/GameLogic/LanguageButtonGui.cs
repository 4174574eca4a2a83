/*
 * A clickable language flag that keeps its language id and list index, and is placed on a
 * horizontal row. GetPosition turns a slot index into x = 230 × index, so index 2 lands at (460,
 * 0), and a fractional index such as 1.5 lands between two slots at (345, 0).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class LanguageButtonGui : ButtonGui
    {
        public readonly string LanguageId;
        public readonly int Index;

        public LanguageButtonGui(int index, string languageId, Vector2 position, GameObject gameObject)
            : base(gameObject)
        {
            Index = index;
            LanguageId = languageId;
            SetVirtualPosition(position);
        }

        /// <summary>
        /// Creates the button from the "Gui/LanguageButtonGui" prefab and attaches it under parent,
        /// which the language window uses as its scrolling strip.
        /// </summary>
        public static LanguageButtonGui Create(int index, string languageId, Vector2 position, GameObjectGui parent)
        {
            GameObject go = RenderHelper.CreateGameObject("Gui/LanguageButtonGui");
            LanguageButtonGui gui = new LanguageButtonGui(index, languageId, position, go);
            gui.SetParent(parent);
            return gui;
        }

        public static Vector2 GetPosition(float index)
        {
            return new Vector2(230f * index, 0f);
        }
    }
}
