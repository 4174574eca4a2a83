/*
 * Sets up the title screen's character art, logo and title images, drives their three animators
 * together, and fades the whole panel in or out. The character sprite always comes from the logo
 * asset bundle. The logo and title go through GetSprite, which prefers a loose file of that name
 * from the resource loader and otherwise falls back to the bundle asset named without its
 * extension. The result is cached in static fields, so later instances reuse the first loaded
 * sprites. SetVisible only sets the target; OnUpdate must run each frame to apply the fade.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class LogoPersPanelGui : GameObjectGui
    {
        readonly ImageGui PersPanel;
        readonly Animator PersPanelAnimator;
        readonly ImageGui LogoPanel;
        readonly Animator LogoPanelAnimator;
        readonly ImageGui LogoText;
        readonly Animator LogoTextAnimator;
        readonly IResourceLoader ResourceLoader;
        readonly AssetBundleManager AssetBundleManager;
        readonly MoveableBool Visible = new MoveableBool(false);

        static Sprite _logoSprite;
        static Sprite _titleSprite;

        public LogoPersPanelGui(IResourceLoader resourceLoader, AssetBundleManager assetBundleManager, GameObject gameObject)
            : base(gameObject)
        {
            this.ResourceLoader = resourceLoader;
            this.AssetBundleManager = assetBundleManager;
            // The three images are found by scene-wide name lookup rather than as children of this
            // panel's object.
            PersPanel = new ImageGui(RenderHelper.Find("PersPanel"));
            PersPanelAnimator = RenderHelper.GetComponentRelyable<Animator>(PersPanel.GameObject);
            LogoPanel = new ImageGui(RenderHelper.Find("LogoPanel"));
            LogoPanelAnimator = RenderHelper.GetComponentRelyable<Animator>(LogoPanel.GameObject);
            LogoText = new ImageGui(RenderHelper.Find("LogoText"));
            LogoTextAnimator = RenderHelper.GetComponentRelyable<Animator>(LogoText.GameObject);

            Sprite sprite = assetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.Logo, "01_characters");
            PersPanel.SetSprite(sprite);
            // Each image is sized to its sprite so the art keeps its own proportions.
            PersPanel.SetSize(LinearSpaceHelper.GetSize(sprite));

            Sprite logoSprite = GetSprite(ref _logoSprite, "01_logo.png");
            LogoPanel.SetSprite(logoSprite);
            LogoPanel.SetSize(LinearSpaceHelper.GetSize(logoSprite));

            Sprite titleSprite = GetSprite(ref _titleSprite, "01_title.png");
            LogoText.SetSprite(titleSprite);
            LogoText.SetSize(LinearSpaceHelper.GetSize(titleSprite));

            Visible.SetSpeed(5f);
        }

        /// <summary>
        /// The ref parameter writes the loaded sprite back into the static cache it came from, so
        /// the file or bundle is read once per field for the process. For "01_logo.png" the bundle
        /// fallback looks up "01_logo".
        /// </summary>
        Sprite GetSprite(ref Sprite sprite, string fileName)
        {
            if (sprite != null)
            {
                return sprite;
            }
            if (ResourceLoader.Exists(fileName))
            {
                sprite = SplashScreenState.LoadSpriteFromFile(ResourceLoader, fileName);
            }
            else
            {
                sprite = AssetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.Logo, FilePathHelper.RemoveExtension(fileName));
            }
            return sprite;
        }

        public static LogoPersPanelGui Find(IResourceLoader resourceLoader, AssetBundleManager assetBundleManager)
        {
            GameObject go = RenderHelper.Find("LogoPersPanelGui");
            return new LogoPersPanelGui(resourceLoader, assetBundleManager, go);
        }

        /// <summary>
        /// Sends the same trigger to all three animators so the character, logo and title animate
        /// together.
        /// </summary>
        public void SetTrigger(AnimationTriggerType type)
        {
            AnimatorHelper.SetTrigger(PersPanelAnimator, type);
            AnimatorHelper.SetTrigger(LogoPanelAnimator, type);
            AnimatorHelper.SetTrigger(LogoTextAnimator, type);
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            SetCanvasGroupAlpha(Visible.ValueFloat);
        }

        public void SetVisible(bool visible)
        {
            Visible.Set(visible);
        }
    }
}
