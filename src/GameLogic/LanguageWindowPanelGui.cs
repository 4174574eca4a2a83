/*
 * Shows a horizontally scrolling carousel of flag buttons, one for each language in the
 * application config, with a selection frame and an OK button that reports the chosen language id.
 * Two animated indices drive it: CurrentLanguageIndex is the slot the strip is centred on, and
 * SelectedLanguageIndex is where the selection frame sits. The arrow and flag clicks change these
 * indices and RefreshButtonVisible updates which controls can be used. OnUpdate turns both indices
 * into strip offset, frame position and per-button alpha, which fades with distance from the
 * centre.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Utils;
using UnityEngine.UI;
using UnityEngine.Events;
using DataBaseLib;
using LText = DataBaseLib.LocalizedTextType;

namespace GameLogic
{
    public class LanguageWindowPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnSelectLanguage(string languageId);
        }

        readonly ILocalizer Localizer;
        readonly SettingsManager SettingsManager;
        readonly GameObjectGui ScrollArea;
        readonly GameObjectGui ScrollPanel;
        readonly AnimButtonGui LeftButton;
        readonly AnimButtonGui RightButton;
        readonly GameObjectGui Selection;
        readonly AnimButtonGui OkButton;
        readonly TextGui Caption;
        /// <summary>
        /// Scroll centre, in button slots; it starts at 1 in the constructor and is kept between 1
        /// and Count − 2 by CanMoveLeft/CanMoveRight.
        /// </summary>
        readonly MoveableInt CurrentLanguageIndex = new MoveableInt();
        readonly MoveableInt SelectedLanguageIndex = new MoveableInt();
        readonly MoveableBool LeftButtonVisible = new MoveableBool(false);
        readonly MoveableBool RightButtonVisible = new MoveableBool(false);
        readonly List<LanguageButtonGui> LanguageButtonGuiList = new List<LanguageButtonGui>();
        IListener Listener;
        LanguageButtonGui SelectedLanguageButtonGui;

        public LanguageWindowPanelGui(ILocalizer localizer, ApplicationConfig applicationConfig, SettingsManager settingsManager, AssetBundleManager assetBundleManager, GameObject gameObject):
            base(gameObject)
        {
            Localizer = localizer;
            SettingsManager = settingsManager;
            ScrollArea = new GameObjectGui(GetChild("ScrollArea"));
            ScrollPanel = new GameObjectGui(ScrollArea.GetChild("ScrollPanel"));
            LeftButton = new AnimButtonGui(ScrollArea.GetChild("LeftButton"));
            RightButton = new AnimButtonGui(ScrollArea.GetChild("RightButton"));
            Selection = new GameObjectGui(ScrollPanel.GetChild("Selection"));
            OkButton = new AnimButtonGui(GetChild("OkButton"));
            Caption = new TextGui(GetChild("Caption"));
            // Buttons are laid out by list position, so a button's Index and its slot on the strip
            // always agree.
            foreach (ObjectIndexPair<string> pair in Helper.TraverseWithIndex<string>(applicationConfig.UsedLanguageList))
            {
                string language = pair.Object;
                LanguageButtonGuiList.Add(LanguageButtonGui.Create(pair.Index, language, LanguageButtonGui.GetPosition(pair.Index), ScrollPanel));
            }
            foreach (LanguageButtonGui gui in LanguageButtonGuiList)
            {
                // Each flag sprite is loaded from the localization-flag bundle by the button's
                // language id.
                Sprite sprite = assetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.LocalizationFlag, gui.LanguageId, "flag");
                gui.SetSprite(sprite);
            }
            CurrentLanguageIndex.Set(1);
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
            LeftButton.SetClickAction(OnLeftClick, SoundType.BackClick);
            RightButton.SetClickAction(OnRightClick, SoundType.BackClick);
            OkButton.SetClickAction(OnOkClick, SoundType.BackClick);
            foreach (LanguageButtonGui gui in LanguageButtonGuiList)
            {
                LanguageButtonGui languageButtonGuiLocal = gui;
                gui.SetClickAction(() => OnLanguageClick(languageButtonGuiLocal), SoundType.BackClick);
            }
        }

        public void RefreshLocalization()
        {
            Caption.SetText(Localizer.GetLocalizedText(LText.LanguageWindowCaption));
            OkButton.SetText(Localizer.GetLocalizedText(LText.ChangeLanguageOk));
        }

        /// <summary>
        /// Syncs the selection to the language stored in settings. First throws if no button has
        /// that language id. The loop only scrolls right, stepping with Set until the selection is
        /// at most one slot right of the centre, and never scrolls left.
        /// </summary>
        public void RefreshSelectedLanguage()
        {
            SelectedLanguageButtonGui = LanguageButtonGuiList.First(l => l.LanguageId == SettingsManager.LanguageId.Value);
            SelectedLanguageIndex.Set(SelectedLanguageButtonGui.Index);
            while (SelectedLanguageIndex.CurrentInt - CurrentLanguageIndex.CurrentInt > 1)
            {
                CurrentLanguageIndex.Set(CurrentLanguageIndex.CurrentInt + 1);
            }
            RefreshButtonVisible();
        }

        /// <summary>
        /// The frame slides to the clicked flag, and the strip then scrolls through the arrow
        /// handlers until the selection is within one slot of the centre, so their bounds checks
        /// and button refresh run at each step.
        /// </summary>
        void OnLanguageClick(LanguageButtonGui languageButtonGui)
        {
            SelectedLanguageButtonGui = languageButtonGui;
            SelectedLanguageIndex.MoveTo(languageButtonGui.Index, 1f, Helper.Slow, true);
            while (SelectedLanguageButtonGui.Index - CurrentLanguageIndex.CurrentInt > 1)
            {
                OnRightClick();
            }
            while (SelectedLanguageButtonGui.Index - CurrentLanguageIndex.CurrentInt < -1)
            {
                OnLeftClick();
            }
        }

        /// <summary>
        /// Requires a selection from RefreshSelectedLanguage or a flag click, and a listener from
        /// SetListener; otherwise the dereference fails.
        /// </summary>
        void OnOkClick()
        {
            Listener.OnSelectLanguage(SelectedLanguageButtonGui.LanguageId);
        }

        void OnLeftClick()
        {
            if (CanMoveLeft())
            {
                CurrentLanguageIndex.Shift(-1, 1f, Helper.Slow, false);
                RefreshButtonVisible();
            }
        }

        void OnRightClick()
        {
            if (CanMoveRight())
            {
                CurrentLanguageIndex.Shift(1, 1f, Helper.Slow, false);
                RefreshButtonVisible();
            }
        }

        bool CanMoveLeft()
        {
            return CurrentLanguageIndex.CurrentInt > 1;
        }

        /// <summary>
        /// Equivalent to current &lt; Count − 2. With 6 languages: 3 − 6 = −3 allows a step to 4,
        /// and 4 − 6 = −2 stops there, so Count − 2 is the highest centre.
        /// </summary>
        bool CanMoveRight()
        {
            return CurrentLanguageIndex.CurrentInt - LanguageButtonGuiList.Count < -2;
        }

        void RefreshButtonVisible()
        {
            bool left = CanMoveLeft();
            bool right = CanMoveRight();
            LeftButtonVisible.Set(left);
            LeftButton.SetInteractable(left);
            RightButtonVisible.Set(right);
            RightButton.SetInteractable(right);

            // Only flags within two slots of the centre can be clicked, which matches the range
            // where GetAlpha is above zero (distance below 2.4).
            foreach (var gui in LanguageButtonGuiList)
            {
                bool visible = Math.Abs(gui.Index - CurrentLanguageIndex.CurrentInt) <= 2;
                gui.SetInteractable(visible);
            }
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            // Nothing but the inherited fade is updated while the window is fully hidden.
            if (VisibleValue.IsZero())
            {
                return;
            }
            LeftButtonVisible.OnUpdate(elapse);
            RightButtonVisible.OnUpdate(elapse);
            LeftButton.OnUpdate(elapse);
            RightButton.OnUpdate(elapse);
            CurrentLanguageIndex.OnUpdate(elapse);
            SelectedLanguageIndex.OnUpdate(elapse);
            Selection.SetVirtualPosition(LanguageButtonGui.GetPosition(SelectedLanguageIndex.CurrentFloat));
            Selection.SetCanvasGroupAlpha(GetAlpha(SelectedLanguageIndex.CurrentFloat));

            // With more than three languages the strip scrolls so that the centre slot sits at the
            // origin. With three or fewer it stays centred: for 3 buttons the offset is
            // GetPosition(−1) = (−230, 0).
            if (LanguageButtonGuiList.Count > 3)
            {
                ScrollPanel.SetVirtualPosition(LanguageButtonGui.GetPosition(-CurrentLanguageIndex.CurrentFloat));
            }
            else
            {
                ScrollPanel.SetVirtualPosition(LanguageButtonGui.GetPosition(-(LanguageButtonGuiList.Count - 1f) / 2f));
            }
            OkButton.OnUpdate(elapse);
            LeftButton.SetCanvasGroupAlpha(LeftButtonVisible.ValueFloat);
            RightButton.SetCanvasGroupAlpha(RightButtonVisible.ValueFloat);
            foreach (LanguageButtonGui gui in LanguageButtonGuiList)
            {
                gui.SetCanvasGroupAlpha(GetAlpha(gui.Index));
            }
        }

        /// <summary>
        /// Alpha by distance from the scroll centre: full below 1 slot, fading from 1 to 0.3
        /// between 1 and 2, from 0.3 to 0 between 2 and 2.4, and 0 beyond. For example, a distance
        /// of 0.5 gives 1 and a distance of 3 gives 0.
        /// </summary>
        public float GetAlpha(float index)
        {
            float translate = Mathf.Abs(index - CurrentLanguageIndex.CurrentFloat);
            if (translate < 1f)
            {
                return 1f;
            }
            if (translate < 2f)
            {
                return Helper.Interpolate(Helper.BackInterpolate(translate, 1f, 2f), 1f, 0.3f);
            }
            if (translate < 2.4f)
            {
                return Helper.Interpolate(Helper.BackInterpolate(translate, 2f, 2.4f), 0.3f, 0f);
            }
            return 0f;
        }
    }
}
