/*
 * Drives the bottom level panel: the help book button and one page dot for each level in the level
 * set. A MoveableBool advanced in OnUpdate fades the container and the dot panel through their
 * canvas group alpha. Show and Hide change its target along with the bottom-left panel, and
 * SetListener connects the book button and each dot to the controller.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class LevelPanelGui : GameObjectGui
    {
        private readonly GameObjectGui Container;
        private readonly AnimGameObjectGui BottomLeftPanel;
        private readonly TooltipAnimButtonGui BookButton;
        private readonly GameObjectGui DotPanel;
        public readonly Array1<LevelSet, PageDotGui> PageDotGui;

        /// <summary>
        /// Starts out visible; the speed set in the constructor controls how fast the fade moves
        /// toward its target.
        /// </summary>
        private readonly MoveableBool Visible = new MoveableBool(true);

        private LevelPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
            : base(gameObject)
        {
            Container = new GameObjectGui(GetChild("Container"));
            BottomLeftPanel = new AnimGameObjectGui(GetChild("BottomLeftPanel"));
            BookButton = new TooltipAnimButtonGui(LocalizedTextType.TooltipHelpText, stateMachine, BottomLeftPanel.GetChild("BookButton"));
            DotPanel = new GameObjectGui(GetChild("DotPanel"));
            PageDotGui = new Array1<LevelSet, PageDotGui>(SetInfoHelper.LevelSet);
            foreach (var levelSet in PageDotGui.TraverseIndex())
            {
                // Each dot is looked up as a child named "PageDot_" followed by its level index.
                PageDotGui[levelSet] = new PageDotGui(DotPanel.GetChild("PageDot_" + levelSet));
            }

            Visible.SetSpeed(1);
        }

        public static LevelPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("LevelPanelGui");
            return new LevelPanelGui(stateMachine, gameObject);
        }

        /// <summary>
        /// Unlike Find, this instantiates the panel from "Gui/LevelPanelGui" and attaches it to the
        /// given canvas.
        /// </summary>
        public static LevelPanelGui Create(IStateMachineShowTooltipPanel stateMachine, GameObject canvas)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/LevelPanelGui");
            var levelPanelGui = new LevelPanelGui(stateMachine, gameObject);
            levelPanelGui.SetParent(canvas);
            return levelPanelGui;
        }

        /// <summary>
        /// Call once a frame; the alpha values come from Visible after it has been advanced.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            foreach (var gui in PageDotGui)
            {
                gui.OnUpdate(elapse);
            }
            Container.SetCanvasGroupAlpha(Visible.ValueFloat);
            BookButton.OnUpdate(elapse);
            DotPanel.SetCanvasGroupAlpha(Visible.ValueFloat);
        }

        public void SetListener(IListener listener)
        {
            BookButton.SetClickAction(listener.OnBookButtonClick, SoundType.ButtonClick);
            foreach (var pair in this.PageDotGui.TraverseWithIndex())
            {
                // The index is copied into a local so that each dot's lambda reports its own
                // level.
                var levelIndex = pair.Index;
                pair.Object.SetClickAction(() => listener.OnDotClick(levelIndex), SoundType.ButtonClick);
            }
        }

        /// <summary>
        /// Only Show plays the book button animation; ShowInstantly skips it.
        /// </summary>
        public void Show()
        {
            Visible.Set(true);
            BottomLeftPanel.Show();
            BookButton.ShowAnimation();
        }

        public void Hide()
        {
            Visible.Set(false);
            BottomLeftPanel.Hide();
        }

        public void ShowInstantly()
        {
            Visible.Set(true);
            BottomLeftPanel.ShowInstantly();
        }

        public interface IListener
        {
            void OnBookButtonClick();

            void OnDotClick(Index1<LevelSet> levelIndex);
        }
    }
}
