/*
 * Replaces the system pointer with a custom cursor object when the setting asks for it. The
 * constructor builds a cursor canvas that survives scene loads. OnUpdate moves the canvas to the
 * mouse every frame. Refresh shows the State1 image normally and State2 while EventSystemSingleton
 * reports the pointer over a button.
 */
using Fields.UnityComponentHelper;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class CursorManager
    {
		public static EventSystemSingleton EventSystemSingleton = new EventSystemSingleton();
        private readonly SettingsManager SettingsManager;
        private readonly GameObject CursorCanvas;
        private readonly GameObjectGui CursorGui;
        private readonly GameObjectGui State1;
        private readonly GameObjectGui State2;
        /// <summary>
        /// Tracks whether the pointer is over a button; Refresh runs only on frames where Changed
        /// reports a change, not every frame.
        /// </summary>
        private VersionBool Over = new VersionBool();

        public CursorManager(SettingsManager settingsManager)
        {
            SettingsManager = settingsManager;

            CursorCanvas = RenderHelper.CreateGameObject("Gui/CursorCanvas");
            Object.DontDestroyOnLoad(CursorCanvas);

            CursorGui = new GameObjectGui(RenderHelper.GetChild(CursorCanvas, "Cursor"));
            State1 = new GameObjectGui(CursorGui.GetChild("State1"));
            State2 = new GameObjectGui(CursorGui.GetChild("State2"));

            Refresh();
        }

        public bool UseCustomCursor
        {
            get { return SettingsManager.UseCustomCursor.Value; }
            // Writes the new value through to SettingsManager and applies it at once.
            set
            {
                SettingsManager.UseCustomCursor.Value = value;
                Refresh();
            }
        }

        public void OnEnter()
        {
        }

        public void OnUpdate(float elapse)
        {
            Over.Set(EventSystemSingleton.OverButtonGui != null);
            if (UseCustomCursor && Over.Changed)
            {
                Refresh();
            }

            if (UseCustomCursor)
            {
                CursorGui.SetPosition(LinearSpaceHelper.GetMouseRealPosition());
            }
        }

        private void Refresh()
        {
            if (UseCustomCursor)
            {
                CursorCanvas.SetActive(true);
                State1.SetActive(!Over.CurrnetValue);
                State2.SetActive(Over.CurrnetValue);
                // The system cursor is hidden only while the custom one is shown, and it is
                // restored when the custom one is turned off.
                Cursor.visible = false;
            }
            else
            {
                CursorCanvas.SetActive(false);
                Cursor.visible = true;
            }
        }
    }
}
