/*
 * Runs the win result panel. Show records the star count, optionally starts the money reward,
 * fades the panel in and starts an intro animator. Each OnUpdate then chains the three star
 * animators and tints each earned star icon by its animator's progress; unearned icons stay at
 * zero. Visibility is an animated value: its non-zero state keeps the object active and its float
 * sets the alpha. The OK button forwards to a listener, and RefreshLocalization fills the three
 * result texts.
 */
using System;
using Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using DataBaseLib;
using DataBaseLib.Entities;

namespace GameLogic
{
    public class WinResultPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnWinResultOkButtonClick();
        }

        /// <summary>
        /// Sets the number of result rows and star animators. The record array and its child names,
        /// ResultRecord_0 to ResultRecord_2, follow this count.
        /// </summary>
        const int StarCount = 3;

        /// <summary>
        /// Time advances only after Show has set TimeStarted.
        /// </summary>
        private float Time;
        private bool TimeStarted;

        private readonly ILocalizer Localizer;
        
        private readonly MoveableBool VisibleValue = new MoveableBool(false);

        private readonly AnimButtonGui OkButton;
        private readonly MoneyPanelGui MoneyPanelGui;

        private readonly SimpleAnimator IntroAnimator = new SimpleAnimator(1.5f);
        private readonly SimpleAnimator Star1Animator = new SimpleAnimator(1f);
        private readonly SimpleAnimator Star2Animator = new SimpleAnimator(1f);
        private readonly SimpleAnimator Star3Animator = new SimpleAnimator(1f);

        /// <summary>
        /// Stores the number of stars earned, set by Show. A value of k colours the first k icons
        /// and plays the win sound as the animator before each earned star finishes.
        /// </summary>
        int Star;

        private readonly ResultRecord[] ResultRecord;

        public WinResultPanelGui(ILocalizer localizer, GameObject gameObject)
            : base(gameObject)
        {
            Localizer = localizer;
            OkButton = new AnimButtonGui(GetChild("OkButton"));
            MoneyPanelGui = new MoneyPanelGui(localizer, GetChild("MoneyPanelGui"));
            ResultRecord = new ResultRecord[StarCount];
            // Builds one record per star from children named by index.
            foreach (var index in StarCount.Traverse())
            {
                ResultRecord[index] = new ResultRecord(GetChild("ResultRecord_" + index));
            }
            
            // Sets the visibility speed and starts the panel inactive; OnUpdate activates it once
            // the value leaves zero.
            VisibleValue.SetSpeed(1f);
            SetActive(false);
        }

        public void RefreshLocalization()
        {

            // Indices 0 to 2 take the three result texts. The constructor does not set them, so
            // this must be called to show any text.
            ResultRecord[0].SetText(Localizer.GetLocalizedText(LocalizedTextType.UI_WinResult01));
            ResultRecord[1].SetText(Localizer.GetLocalizedText(LocalizedTextType.UI_WinResult02));
            ResultRecord[2].SetText(Localizer.GetLocalizedText(LocalizedTextType.UI_WinResult03));

        }

        public static WinResultPanelGui Find(ILocalizer localizer)
        {
            GameObject gameObject = RenderHelper.Find("WinResultPanelGui");
            return new WinResultPanelGui(localizer, gameObject);
        }

        public static WinResultPanelGui Create(ILocalizer localizer, GameObject canvas)
        {
            // Instantiates the panel from the Gui prefab folder and parents it to the canvas,
            // whereas Find wraps an object already in the scene.
            GameObject gameObject = RenderHelper.CreateGameObject(PathHelper.GuiPrefab + "WinResultPanelGui");
            WinResultPanelGui winResultPanelGui = new WinResultPanelGui(localizer, gameObject);
            winResultPanelGui.SetParent(canvas);
            return winResultPanelGui;
        }

        public void SetListener(IListener listener)
        {
            OkButton.SetClickAction(listener.OnWinResultOkButtonClick, SoundType.UI_OK);
        }

        public void OnUpdate(float elapse)
        {
            if (TimeStarted)
            {
                Time += elapse;
            }
            // The child money panel is advanced every frame, even before Show.
            MoneyPanelGui.OnUpdate(elapse);
            IntroAnimator.OnUpdate(elapse);
            Star1Animator.OnUpdate(elapse);
            Star2Animator.OnUpdate(elapse);
            Star3Animator.OnUpdate(elapse);
            VisibleValue.OnUpdate(elapse);

            // Each finished animator starts the next one, giving the sequence intro, star 1, star
            // 2, star 3.
            if (IntroAnimator.Finished)
            {
                Star1Animator.Start();
                if (Star >= 1)
                {
                    SoundManager.Instance.Play(SoundType.Puzzle_Win);
                }
            }

            if (Star1Animator.Finished)
            {
                Star2Animator.Start();
                if (Star >= 2)
                {
                    SoundManager.Instance.Play(SoundType.Puzzle_Win);
                }
            }

            if (Star2Animator.Finished)
            {
                Star3Animator.Start();
                if (Star >= 3)
                {
                    SoundManager.Instance.Play(SoundType.Puzzle_Win);
                }
            }

            // Earned stars whiten with their animator's progress, while unearned ones are held at
            // 0 every frame.
            if (Star >= 1)
            {
                ResultRecord[0].StarIcon.SetWhiteColor(Star1Animator.Progress);
            }
            else
            {
                ResultRecord[0].StarIcon.SetWhiteColor(0f);
            }

            if (Star >= 2)
            {
                ResultRecord[1].StarIcon.SetWhiteColor(Star2Animator.Progress);
            }
            else
            {
                ResultRecord[1].StarIcon.SetWhiteColor(0f);
            }

            if (Star >= 3)
            {
                ResultRecord[2].StarIcon.SetWhiteColor(Star3Animator.Progress);
            }
            else
            {
                ResultRecord[2].StarIcon.SetWhiteColor(0f);
            }

            // Stays active while the visibility value is non-zero, so the panel remains active
            // through its fade-out.
            SetActive(VisibleValue.NoZero());
            SetCanvasGroupAlpha(VisibleValue.ValueFloat);

            OkButton.OnUpdate(elapse);
        }

        public void Show(int star, int moneyStart, int moneyEnd, bool showMoney)
        {
            // When money is hidden, the reward counter and coin sound are skipped.
            if (showMoney)
            {
                MoneyPanelGui.ShowReward(moneyStart, moneyEnd);
                MoneyPanelGui.SetActive(true);
            }
            else
            {
                MoneyPanelGui.SetActive(false);
            }
            VisibleValue.Set(true);
            // Star is stored before the intro starts, so the chained reveal uses this count.
            Star = star;
            TimeStarted = true;
            IntroAnimator.Start();
        }
        
    }
}
