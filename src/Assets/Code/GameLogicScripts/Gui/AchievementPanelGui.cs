/*
 * Drives the achievement pop-up. Show looks up the achievement record, loads its icon sprite from
 * the asset bundle, fills the caption and message texts, plays a sound and starts fading the panel
 * in. OnUpdate must be called every frame. It advances the MoveableBool fade and the OK button,
 * switches the GameObject's active state only when the fade crosses zero, and applies the fade
 * value as canvas-group alpha. Hide only starts the fade-out, and the listener given to
 * SetListener is called by the OK button.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace GameLogic
{
    public class AchievementPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnAchievementOkButtonClick();
        }

        private readonly AssetBundleManager AssetBundleManager;
        private readonly DataBase DataBase;
        private readonly IListener Listener;
        private readonly TooltipAnimButtonGui OkButton;
        private readonly SpriteReferenceMono SpriteReferenceMono;

        private readonly GameObjectGui Frame;
        private readonly ImageGui AchievementIcon;
        private readonly TextGui MessageText;
        private readonly TextGui CaptionText;


        /// <summary>
        /// Fade state for the whole panel. At speed 3 it drives both the active state and the alpha
        /// in OnUpdate.
        /// </summary>
        private readonly MoveableBool Visible = new MoveableBool(false);

        private AchievementPanelGui(AssetBundleManager assetBundleManager, DataBase dataBase,
            IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            AssetBundleManager = assetBundleManager;
            DataBase = dataBase;
            SpriteReferenceMono = GameObject.GetComponent<SpriteReferenceMono>();
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.Ok, stateMachine, GetChild("OkButton"));
            Frame = new GameObjectGui(GetChild("Frame"));
            AchievementIcon = new ImageGui(Frame.GetChild("AchievementIcon"));
            MessageText = new TextGui(GetChild("MessageText"));
            CaptionText = new TextGui(GetChild("CaptionText"));
            Visible.SetSpeed(3);
        }

        public static AchievementPanelGui Find(AssetBundleManager assetBundleManager, DataBase dataBase,
            IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("AchievementPanelGui");
            return new AchievementPanelGui(assetBundleManager, dataBase, stateMachine, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);

            // Toggling only on the zero/non-zero transition keeps the object enabled for the whole
            // fade-out and avoids calling SetActive every frame.
            if (Visible.IsZeroVersion.Changed)
                SetActive(Visible.NoZero());

            SetCanvasGroupAlpha(Visible.ValueFloat);
        }

        public void Show(Index1<AchievementSet> achievementIndex)
        {
            var achievementData = DataBaseHelper.GetAchievement(DataBase, achievementIndex);
            Visible.Set(true);
            var sprite = AssetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.Achievement,
                AchievementSpriteName(achievementIndex));

            AchievementIcon.SetSprite(sprite);
            // The icon is resized to the loaded sprite's own size and then shifted vertically by
            // the record's ShiftY, so icons can differ in size and placement per achievement.
            AchievementIcon.SetSize(sprite.GetSize());
            AchievementIcon.SetLocalPosition(new XVector2<VirtualScreenSpace>(0, achievementData.ShiftY));
            MessageText.SetText(DataBase.GetLocalizedText(LocalizedTextType.NewAchievementText));
            CaptionText.SetText(achievementData.GetCaption());
            SoundManager.Instance.Play(SoundType.NewAchievement);
        }

        public void Hide()
        {
            Visible.Set(false);
        }

        /// <summary>
        /// True while any part of the fade remains, including during the fade-out after Hide.
        /// </summary>
        public bool IsVisble()
        {
            return Visible.NoZero();
        }

        public void SetListener(IListener listener)
        {
            OkButton.SetClickAction(new UnityAction(listener.OnAchievementOkButtonClick), SoundType.Cancel);
        }

        private static string AchievementSpriteName(Index1<AchievementSet> achievementIndex)
        {
            // The number in the name is one more than the zero-based index. For example, Value 4
            // gives 5, which Digit2 formats into the sprite name.
            return $"10_achievements_{(achievementIndex.Value + 1).Digit2()}";
        }
    }
}
