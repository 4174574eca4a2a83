/*
 * Drives a paged help overlay: nine help pages, each with a row of page dots, left/right arrow
 * panels, a caption and an OK button. The constructor looks up the child objects and registers
 * each page's localized text keys. Refresh then syncs which page and dot are current, and
 * RefreshPanel shows or hides the arrows. The caller must call SetListener to wire the clicks and
 * RefreshLocalization to fill in the text. Show/Hide only change the target visibility; the fade
 * and the InfoPanel's active state are applied each frame in OnUpdate, so OnUpdate must be called
 * every frame.
 */
using UnityEngine;
using Utils;
using UnityEngine.UI;
using UnityEngine.Events;
using DataBaseLib;
using LText = DataBaseLib.LocalizedTextType;

namespace GameLogic
{
    public class HelpPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnHelpOkButtonClick();
        }

        /// <summary>
        /// Kept so that RefreshLocalization can resolve the caption again after a language change.
        /// </summary>
        readonly ILocalizer Localizer;
        readonly GameObjectGui InfoPanel;
        readonly GameObjectGui CenterPanel;
        readonly AnimGameObjectGui LeftPanel;
        readonly AnimGameObjectGui RightPanel;
        readonly TooltipAnimButtonGui LeftButton;
        readonly TooltipAnimButtonGui RightButton;
        readonly GameObjectGui CaptionFrame;
        readonly TextGui Caption;
        readonly TooltipAnimButtonGui OkButton;
        readonly Array1<HelpPageSet, PageGui> PageGui;
        readonly Array1<HelpPageSet, PageDotGui> PageDot;

        /// <summary>
        /// Hold the last computed arrow visibility; RefreshPanel reacts through their
        /// BecomeTrue/BecomeFalse checks rather than their raw value.
        /// </summary>
        VersionBool LeftVisible = new VersionBool(false);
        VersionBool RightVisible = new VersionBool(false);
        /// <summary>
        /// Target visibility of the whole panel; it fades over time in OnUpdate and also gates both
        /// arrow panels.
        /// </summary>
        readonly MoveableBool VisibleValue = new MoveableBool(false);
        readonly MoveableFloat CurrentPageFloat = new MoveableFloat(1f);
        /// <summary>
        /// Starts on page 1, the page the constructor's initial Refresh shows.
        /// </summary>
        Index1<HelpPageSet> CurrentPageIndex = new Index1<HelpPageSet>(1);

        /// <summary>
        /// Private; Find is the only way to build one.
        /// </summary>
        private HelpPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject, ILocalizer localizer)
            : base(gameObject)
        {
            Localizer = localizer;
            InfoPanel = new GameObjectGui(GetChild("InfoPanel"));
            CenterPanel = new GameObjectGui(InfoPanel.GetChild("CenterPanel"));
            LeftPanel = new AnimGameObjectGui(GetChild("LeftPanel"));
            LeftButton = new TooltipAnimButtonGui(LText.LeftArrow, stateMachine, LeftPanel.GetChild("LeftButton"));
            RightPanel = new AnimGameObjectGui(GetChild("RightPanel"));
            RightButton = new TooltipAnimButtonGui(LText.RightArrow, stateMachine, RightPanel.GetChild("RightButton"));

            CaptionFrame = new TextGui(CenterPanel.GetChild("CaptionFrame"));
            Caption = new TextGui(CaptionFrame.GetChild("Caption"));
            OkButton = new TooltipAnimButtonGui(LText.HelpOk, stateMachine, InfoPanel.GetChild("OkButton"));

            // One dot and one page object per HelpPageSet index, found by name as "PageDot_" or
            // "Page_" plus the index.
            PageDot = new Array1<HelpPageSet, PageDotGui>(SetInfoHelper.HelpPageSet);
            foreach (Index1<HelpPageSet> index in PageDot.TraverseIndex())
            {
                PageDot[index] = new PageDotGui(InfoPanel.GetChild("PageDot_" + index));
            }

            PageGui = new Array1<HelpPageSet, PageGui>(SetInfoHelper.HelpPageSet);
            foreach (Index1<HelpPageSet> index in PageGui.TraverseIndex())
            {
                PageGui[index] = new PageGui(localizer, InfoPanel.GetChild("Page_" + index));
            }

            {
                var pageGui = PageGui[new Index1<HelpPageSet>(1)];
                pageGui.SetPanelText(1, LText.HelpText1_1);
                pageGui.SetPanelText(2, LText.HelpText1_2);
                pageGui.SetPanelText(3, LText.HelpText1_3);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(2)];
                pageGui.SetPanelText(1, LText.HelpText2_1);
                pageGui.SetPanelText(2, LText.HelpText2_2);
                pageGui.SetPanelText(3, LText.HelpText2_3);
                pageGui.SetPanelText(4, LText.HelpText2_4);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(3)];
                pageGui.SetPanelText(1, LText.HelpText3_1);
                pageGui.SetPanelText(2, LText.HelpText3_2);
                pageGui.SetPanelText(3, LText.HelpText3_3);
                pageGui.SetPanelText(4, LText.HelpText3_4);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(4)];
                pageGui.SetPanelText(1, LText.HelpText4_1);
                pageGui.SetPanelText(2, LText.HelpText4_2);
                pageGui.SetPanelText(3, LText.HelpText4_3);
                pageGui.SetPanelText(4, LText.HelpText4_4);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(5)];
                pageGui.SetPanelText(1, LText.HelpText5_1);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(6)];
                pageGui.SetPanelText(1, LText.HelpText6_1);
                pageGui.SetPanelText(2, LText.HelpText6_2);
                pageGui.SetPanelText(3, LText.HelpText6_3);
                pageGui.SetPanelText(4, LText.HelpText6_4);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(7)];
                pageGui.SetPanelText(1, LText.HelpText7_1);
                pageGui.SetPanelText(2, LText.HelpText7_2);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(8)];
                pageGui.SetPanelText(1, LText.HelpText8_1);
                pageGui.SetPanelText(2, LText.HelpText8_2);
                pageGui.SetPanelText(3, LText.HelpText8_3);
                pageGui.SetPanelText(4, LText.HelpText8_4);
            }
            {
                var pageGui = PageGui[new Index1<HelpPageSet>(9)];
                pageGui.SetPanelText(1, LText.HelpText9_1);
                pageGui.SetPanelText(2, LText.HelpText9_2);
                pageGui.SetPanelText(3, LText.HelpText9_3);
            }
            VisibleValue.SetSpeed(3f);
            // Runs while VisibleValue is still false, so both arrow panels start hidden whatever
            // page is current.
            Refresh();
        }

        /// <summary>
        /// The caption is set only here, never in the constructor, so this must run at least once
        /// before the panel is shown.
        /// </summary>
        public void RefreshLocalization()
        {
            Caption.SetText(Localizer.GetLocalizedText(LText.MenuHelp));
            foreach (var pageGui in PageGui)
            {
                pageGui.RefreshLocalization();
            }
        }

        public static HelpPanelGui Find(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer)
        {
            GameObject go = RenderHelper.Find("HelpPanelGui");
            return new HelpPanelGui(stateMachine, go, localizer);
        }

        /// <summary>
        /// The arrow buttons call this panel's own handlers, and only OK is forwarded to the
        /// listener. listener must not be null, because its method is bound at once.
        /// </summary>
        public void SetListener(IListener listener)
        {
            LeftButton.SetClickAction(OnLeftButtonClick, SoundType.BackClick);
            RightButton.SetClickAction(OnRightButtonClick, SoundType.BackClick);
            OkButton.SetClickAction(listener.OnHelpOkButtonClick, SoundType.BackClick);
            foreach (var pair in ArrayHelper.TraverseWithIndex(PageDot))
            {
                // Copied so each dot's lambda captures its own page index; clicking dot 4 calls
                // OnDotButtonClick with index 4.
                var index = pair.Index;
                pair.Object.SetClickAction(() => OnDotButtonClick(index), SoundType.BackClick);
            }
        }

        public void OnUpdate(float elapse)
        {
            VisibleValue.OnUpdate(elapse);
            CurrentPageFloat.OnUpdate(elapse);
            LeftButton.OnUpdate(elapse);
            RightButton.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
            foreach (var pageDot in PageDot)
            {
                pageDot.OnUpdate(elapse);
            }
            foreach (var pageGui in PageGui)
            {
                pageGui.OnUpdate(elapse);
            }
            // The InfoPanel stays active until the fade-out reaches exactly zero, so its contents
            // stay visible while the panel fades.
            SetCanvasGroupAlpha(VisibleValue.ValueFloat);
            InfoPanel.SetActive(VisibleValue.NoZero());
        }

        /// <summary>
        /// Refreshes the arrows as well, since they depend on VisibleValue: on showing, the arrows
        /// appear only for the directions that are not at the first or last page.
        /// </summary>
        public void Show()
        {
            VisibleValue.Set(true);
            RefreshPanel();
        }

        public void Hide()
        {
            VisibleValue.Set(false);
            RefreshPanel();
        }

        /// <summary>
        /// Bounded by the array's MinIndex, so clicks on the first page do nothing; it matches
        /// LeftArrowPanelVisible, which hides that arrow there.
        /// </summary>
        public void OnLeftButtonClick()
        {
            if (CompareHelper.Greater(CurrentPageIndex, PageGui.SetInfo.MinIndex))
            {
                CurrentPageIndex = CurrentPageIndex.Plus(-1);
                Refresh();
            }
        }

        public void OnRightButtonClick()
        {
            if (CompareHelper.Less(CurrentPageIndex, PageGui.SetInfo.MaxIndex))
            {
                CurrentPageIndex = CurrentPageIndex.Plus(1);
                Refresh();
            }
        }

        /// <summary>
        /// No bounds check; the index comes from the PageDot traversal in SetListener, so it is
        /// always a valid page.
        /// </summary>
        public void OnDotButtonClick(Index1<HelpPageSet> index)
        {
            CurrentPageIndex = index;
            Refresh();
        }

        /// <summary>
        /// Show and ShowAnimation run only when BecomeTrue fires, and Hide only when BecomeFalse
        /// fires, so calling this again without a change does not restart the arrow animations.
        /// </summary>
        public void RefreshPanel()
        {
            LeftVisible.Set(LeftArrowPanelVisible());
            RightVisible.Set(RightArrowPanelVisible());

            if (LeftVisible.BecomeTrue())
            {
                LeftPanel.Show();
                LeftButton.ShowAnimation();
            }    
            if (LeftVisible.BecomeFalse())
            {
                LeftPanel.Hide();
            }
            if (RightVisible.BecomeTrue())
            {
                RightPanel.Show();
                RightButton.ShowAnimation();
            }
            if (RightVisible.BecomeFalse())
            {
                RightPanel.Hide();
            }
        }

        /// <summary>
        /// Exactly one page is visible and one dot marked current, the ones whose index equals
        /// CurrentPageIndex. CurrentPageFloat is then moved towards the page number over 1 time
        /// unit with cosine easing.
        /// </summary>
        public void Refresh()
        {
            foreach (var pair in ArrayHelper.TraverseWithIndex(PageGui))
            {
                pair.Object.SetVisible(pair.Index == CurrentPageIndex);
            }
            foreach (var pair in ArrayHelper.TraverseWithIndex(PageDot))
            {
                pair.Object.SetCurrent(true, pair.Index == CurrentPageIndex, false);
            }
            CurrentPageFloat.MoveToWithConstTime(CurrentPageIndex.Value, 1f, Helper.Cos, false);
            RefreshPanel();
        }

        /// <summary>
        /// False while the panel is hidden or on the first page. For example, on page 1 with the
        /// panel shown it returns false and the left arrow stays hidden.
        /// </summary>
        bool LeftArrowPanelVisible()
        {
            return VisibleValue.ValueBool && CompareHelper.NotEqual(CurrentPageIndex, PageGui.SetInfo.MinIndex);
        }

        bool RightArrowPanelVisible()
        {
            return VisibleValue.ValueBool && CompareHelper.NotEqual(CurrentPageIndex, PageGui.SetInfo.MaxIndex);
        }
    }
}
