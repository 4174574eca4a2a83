/*
 * Builds and drives the level-selection screen. A container lays out one box per sublevel slot and
 * fades them as a group. Each box shows its sublevel's type, lock state and earned stars, plus a
 * small picture built from the level's coloured cells. A separate help panel fades a text
 * description in and out. Callers may set flags at any time through Show, Hide, Set, ShowStar and
 * SetStateType, but nothing on screen changes until OnUpdate runs each frame and turns the
 * MoveableBool fades into alpha and active state. Box clicks reach the container's listener
 * together with that box's index.
 */
using DataBaseLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    /// <summary>
    /// Owns every LevelBoxGui on the screen and fades them as one group through the Container's
    /// canvas group alpha.
    /// </summary>
    public class LevelBoxContainerGui : GameObjectGui
    {
        /// <summary>
        /// Receives box clicks: the first method is for an available box, the second for a box
        /// clicked while inactive.
        /// </summary>
        public interface IListener
        {
            void OnLevelButtonClick(Index1<SublevelSet> index);
            void OnLevelButtonClickInactive(Index1<SublevelSet> index);
        }

        readonly IListener Listener;

        readonly GameObjectGui Container;
        public readonly GameObjectGui CaptionLine;
        readonly TextGui CaptionText;
        /// <summary>
        /// Read once at construction so that SetCaption can change the caption line's width while
        /// keeping this original height.
        /// </summary>
        readonly float CaptionLineHeight;
        readonly ResourceReferenceManager ResourceReferenceManager;

        /// <summary>
        /// One box per index of SetInfoHelper.SublevelSet; each box's screen position is worked out
        /// from its index by LevelBoxGui.GetPosition.
        /// </summary>
        public readonly Array1<SublevelSet, LevelBoxGui> LevelBoxGuiArray;

        /// <summary>
        /// Starts true, so the container is fully visible until Hide is called.
        /// </summary>
        readonly public MoveableBool Visible = new MoveableBool(true);

        LevelBoxContainerGui(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine, AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, SettingsManager settingsManager, GameObject gameObject)
            : base(gameObject)
        {
            ResourceReferenceManager = resourceReferenceManager;

            Container = new GameObjectGui(GetChild("Container"));
            CaptionLine = new GameObjectGui(Container.GetChild("CaptionLine"));
            CaptionText = new TextGui(CaptionLine.GetChild("CaptionText"));
            CaptionLineHeight = CaptionLine.GetVirtualSize().y;

            LevelBoxGuiArray = new Array1<SublevelSet, LevelBoxGui>(SetInfoHelper.SublevelSet);
            // Boxes are created from the last index to the first. Because the position comes from
            // the index, this changes only the order in which the boxes are created and parented
            // under Container, not where they appear.
            foreach (var index in LevelBoxGuiArray.TraverseIndex().Reverse())
            {
                LevelBoxGuiArray[index] = LevelBoxGui.Create(localizer, stateMachine, Container, index, assetBundleManager, resourceReferenceManager, settingsManager);
            }
            
            // Fade rate for the whole container; the help panel uses 3 for its own fade.
            Visible.SetSpeed(2);
        }

        /// <summary>
        /// Wraps a LevelBoxContainerGui object that already exists in the scene, and does not
        /// reparent it.
        /// </summary>
        public static LevelBoxContainerGui Find(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine, AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, SettingsManager settingsManager)
        {
            var gameObject = RenderHelper.Find("LevelBoxContainerGui");
            return new LevelBoxContainerGui(localizer, stateMachine, assetBundleManager, resourceReferenceManager, settingsManager, gameObject);
        }

        /// <summary>
        /// Instantiates the prefab and attaches it to the given canvas after construction, which
        /// has already built all the boxes.
        /// </summary>
        public static LevelBoxContainerGui Create(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine, GameObject canvas, AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, SettingsManager settingsManager)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/LevelBoxContainerGui");
            var result = new LevelBoxContainerGui(localizer, stateMachine, assetBundleManager, resourceReferenceManager, settingsManager, gameObject);
            result.SetParent(canvas);
            return result;
        }

        /// <summary>
        /// Must be called every frame. It advances the group fade, applies it as alpha to
        /// Container, and then lets each box run its own fades and picture updates.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            Container.SetCanvasGroupAlpha(Visible.ValueFloat);
            foreach (var gui in LevelBoxGuiArray)
            {
                gui.OnUpdate(elapse);
            }
        }

        /// <summary>
        /// Wires every box to the listener. Calling it again replaces each box's click actions.
        /// </summary>
        public void SetListener(IListener listener)
        {
            foreach (var pair in LevelBoxGuiArray.TraverseWithIndex())
            {
                // Copied into a local so that each pair of lambdas keeps the index of its own box.
                var index = pair.Index;
                pair.Object.SetClickAction(
                    ()=>listener.OnLevelButtonClick(index), 
                    ()=>listener.OnLevelButtonClickInactive(index),
                    SoundType.MenuButton,
                    SoundType.LevelBoxLocked);
            }
        }

        /// <summary>
        /// Makes the boxes clickable at once, while the fade-in plays over the following OnUpdate
        /// calls.
        /// </summary>
        public void Show()
        {
            foreach (var box in LevelBoxGuiArray)
            {
                box.SetInteractable(true);
            }
            Visible.Set(true);
        }

        /// <summary>
        /// Turns off clicks before the fade-out starts, so boxes that are still partly visible
        /// cannot be clicked during the fade.
        /// </summary>
        public void Hide()
        {
            foreach (var box in LevelBoxGuiArray)
            {
                box.SetInteractable(false);
            }
            Visible.Set(false);
        }

        /// <summary>
        /// Passes true as the second argument to Visible.Set, the same slot SetStateType uses for
        /// skipProcess. Unlike Show, it leaves the boxes' interactable state as it is.
        /// </summary>
        public void ShowInstantly()
        {
            Visible.Set(true, true);
        }

        public void SetCaption(string text)
        {
            RenderHelper.SetTextFitWidth(CaptionText, text, 120);
            const float extraWidth = 700f;
            CaptionLine.SetVirtualSize(new Vector2(CaptionText.Width + extraWidth, CaptionLineHeight));
        }
    }

    /// <summary>
    /// One sublevel button. Its visual state is held in flags that Set, ShowStar and SetStateType
    /// change, and OnUpdate applies them every frame.
    /// </summary>
    public class LevelBoxGui : TooltipAnimButtonGui
    {
        readonly Animator LentaAnimator;
        readonly Animator Star1Animator;
        readonly Animator Star2Animator;
        readonly Animator Star3Animator;
        readonly GameObjectGui Star1Position;
        readonly GameObjectGui Star2Position;
        readonly GameObjectGui Star3Position;

        readonly ILocalizer Localizer;
        readonly ImageGui Lenta;
        readonly ImageGui Star1;
        readonly ImageGui Star2;
        readonly ImageGui Star3;

        readonly ImageGui IconSimpleCurrent;   // canvas group alpha interpolation
        readonly ImageGui IconSimpleLocked;    // canvas group alpha interpolation
        readonly ImageGui IconBonusCurrent;    // color alpha interpolation
        readonly ImageGui IconBonusLocked;     // color alpha interpolation
        readonly ImageGui IconPuzzleCurrent;   // color alpha interpolation
        readonly ImageGui IconPuzzleLocked;    // color alpha interpolation
        readonly GameObjectGui Frame1;            // on\off
        readonly GameObjectGui Frame2;            // on\off
        readonly GameObjectGui Frame3;            // on\off
        readonly GameObjectGui PictureCenter;
        readonly GameObjectGui PictureCorner;

        readonly ImageGui PuzzleImage;       
        readonly ImageGui Lock;                // color alpha interpolation
        
        readonly TextGui SublevelIndexCurrent;
        readonly TextGui SublevelIndexLocked;

        readonly AssetBundleManager AssetBundleManager;
        readonly ResourceReferenceManager ResourceReferenceManager;
        readonly SettingsManager SettingsManager;

        SublevelType SublevelType;

        /// <summary>
        /// Read by ShowStar and SetPuzzleImage. Set does not assign it, so it must hold the box's
        /// level before those methods are called.
        /// </summary>
        public LevelNumber LevelNumber;

        /// <summary>
        /// Total time since the box was created, summed from the elapse values and never reset. It
        /// is passed to each picture cell in OnUpdatePictureColorGui.
        /// </summary>
        float Time;
        readonly List<PictureColorGui> PictureColorGuiList = new List<PictureColorGui>(); // colors from crystals

        /// <summary>
        /// The ribbon and stars use VersionBool, so they switch between alpha 0 and 1, and their
        /// show animation runs through the Animators. The lock and icons use MoveableBool, which
        /// gives a gradual fade.
        /// </summary>
        VersionBool LentaVisible = new VersionBool();
        VersionBool Star1Visible = new VersionBool(false);
        VersionBool Star2Visible = new VersionBool(false);
        VersionBool Star3Visible = new VersionBool(false);
        readonly MoveableBool LockVisible = new MoveableBool(false);
        readonly MoveableBool IconSimpleCurrentVisible = new MoveableBool(false);
        readonly MoveableBool IconSimpleLockedVisible = new MoveableBool(false);
        readonly MoveableBool IconBonusCurrentVisible = new MoveableBool(false);
        readonly MoveableBool IconBonusLockedVisible = new MoveableBool(false);
        readonly MoveableBool IconPuzzleCurrentVisible = new MoveableBool(false);
        readonly MoveableBool IconPuzzleLockedVisible = new MoveableBool(false);

        /// <summary>
        /// Looks up every named child of the prefab, so the prefab must contain all of these names.
        /// It also takes an Animator from the ribbon and from each star.
        /// </summary>
        LevelBoxGui(GameObjectGui parent, Vector2 vposition, ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine,
            AssetBundleManager assetBundleManager, ResourceReferenceManager resourceReferenceManager, SettingsManager settingsManager,
            GameObject gameObject)
            : base(LocalizedTextType.LevelBoxTooltip, stateMachine, gameObject)
        {
            SettingsManager = settingsManager;
            ResourceReferenceManager = resourceReferenceManager;
            AssetBundleManager = assetBundleManager;
            Localizer = localizer;
            Lenta = new ImageGui(GetChild("Lenta"));
            Star1 = new ImageGui(Lenta.GetChild("Star1"));
            Star2 = new ImageGui(Lenta.GetChild("Star2"));
            Star3 = new ImageGui(Lenta.GetChild("Star3"));

            IconSimpleCurrent = new ImageGui(GetChild("IconSimpleCurrent"));
            SublevelIndexCurrent = new TextGui(IconSimpleCurrent.GetChild("SublevelIndex"));
            IconSimpleLocked = new ImageGui(GetChild("IconSimpleLocked"));
            SublevelIndexLocked = new TextGui(IconSimpleLocked.GetChild("SublevelIndex"));

            IconBonusCurrent = new ImageGui(GetChild("IconBonusCurrent"));
            IconBonusLocked = new ImageGui(GetChild("IconBonusLocked"));
            IconPuzzleCurrent = new ImageGui(GetChild("IconPuzzleCurrent"));
            IconPuzzleLocked = new ImageGui(GetChild("IconPuzzleLocked"));

            Frame1 = new GameObjectGui(GetChild("Frame1"));
            Frame2 = new GameObjectGui(GetChild("Frame2"));
            Frame3 = new GameObjectGui(GetChild("Frame3"));
            Lock = new ImageGui(GetChild("Lock"));
            PictureCenter = new GameObjectGui(GetChild("PictureCenter"));
            PictureCorner = new GameObjectGui(PictureCenter.GetChild("PictureCorner"));
            PuzzleImage = new ImageGui(PictureCenter.GetChild("PuzzleImage"));

            LentaAnimator = RenderHelper.GetComponentRelyable<Animator>(Lenta.GameObject);
            Star1Animator = RenderHelper.GetComponentRelyable<Animator>(Star1.GameObject);
            Star2Animator = RenderHelper.GetComponentRelyable<Animator>(Star2.GameObject);
            Star3Animator = RenderHelper.GetComponentRelyable<Animator>(Star3.GameObject);
            Star1Position = new GameObjectGui(GetChild("Star1Position"));
            Star2Position = new GameObjectGui(GetChild("Star2Position"));
            Star3Position = new GameObjectGui(GetChild("Star3Position"));

            // The position is set before the box is attached to the container.
            SetVirtualPosition(vposition);
            SetParent(parent);
        }

        public static LevelBoxGui Create(ILocalizer localizer,
            IStateMachineShowTooltipPanel stateMachine, 
            GameObjectGui parent, Index1<SublevelSet> index, AssetBundleManager assetBundleManager,
            ResourceReferenceManager resourceReferenceManager, SettingsManager settingsManager)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/LevelBoxGui");
            var result = new LevelBoxGui(parent, GetPosition(index), localizer, stateMachine, assetBundleManager, resourceReferenceManager, settingsManager, gameObject);
            return result;
        }

        /// <summary>
        /// Splits the internal index into a row and a column with four columns per row. For
        /// example, internal index 5 gives row 1 and column 1. These are then passed to
        /// Helper.Interpolate, which maps the column into the range -710 to 710 and the row into
        /// the range 172 to -360.
        /// </summary>
        static Vector2 GetPosition(Index1<SublevelSet> index)
        {
            var row = SetInfoHelper.SublevelSet.GetInternalIndex(index) / 4;
            var col = SetInfoHelper.SublevelSet.GetInternalIndex(index) % 4;

            var colpos = Helper.Interpolate(col, 4, -710f, 710f);
            var rowpos = Helper.Interpolate(row, 2, 172f, -360f);

            return new Vector2(colpos, rowpos);
        }

        /// <summary>
        /// Sets up the box without playing animations: both ShowStar and SetStateType get
        /// skipProcess = true. The levelNumber parameter is used only for the displayed number and
        /// the tooltip.
        /// </summary>
        public void Set(SublevelStateType stateType, int starCount, SublevelType type, LevelNumber levelNumber)
        {
            // Must be stored before SetStateType below, because SetStateType reads this field to
            // choose which icon pair to show.
            SublevelType = type;
            // Exactly one frame is active for Main, Bonus or Puzzle; any other type leaves all
            // three off.
            Frame1.SetActive(type == SublevelType.Main);
            Frame2.SetActive(type == SublevelType.Bonus);
            Frame3.SetActive(type == SublevelType.Puzzle);
            var subLevelNumber = GameplayHelper.GetSublevelTotalNumber(levelNumber);
            SublevelIndexCurrent.SetText(subLevelNumber);
            SublevelIndexLocked.SetText(subLevelNumber);
            ShowStar(starCount, true);
            SetStateType(stateType, true);
            var tooltipText = Localizer.GetLocalizedText(LocalizedTextType.LevelTooltip);
            // The localized tooltip text must contain the {level_number} placeholder, or the
            // number will not appear in it.
            tooltipText = tooltipText.Replace("{level_number}", subLevelNumber);
            SetTooltipText(tooltipText);
        }

        /// <summary>
        /// Advances every fade first, then applies the results, so each object reflects this
        /// frame's values.
        /// </summary>
        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            LockVisible.OnUpdate(elapse);
            IconSimpleCurrentVisible.OnUpdate(elapse);
            IconSimpleLockedVisible.OnUpdate(elapse);
            IconBonusCurrentVisible.OnUpdate(elapse);
            IconBonusLockedVisible.OnUpdate(elapse);
            IconPuzzleCurrentVisible.OnUpdate(elapse);
            IconPuzzleLockedVisible.OnUpdate(elapse);
            OnUpdatePictureColorGui(elapse);

            // An element is active only while its fade value is above zero, so fully faded icons
            // are switched off instead of being drawn with zero alpha.
            Lock.SetActive(LockVisible.NoZero());
            IconSimpleCurrent.SetActive(IconSimpleCurrentVisible.NoZero());
            IconSimpleLocked.SetActive(IconSimpleLockedVisible.NoZero());
            IconBonusCurrent.SetActive(IconBonusCurrentVisible.NoZero());
            IconBonusLocked.SetActive(IconBonusLockedVisible.NoZero());
            IconPuzzleCurrent.SetActive(IconPuzzleCurrentVisible.NoZero());
            IconPuzzleLocked.SetActive(IconPuzzleLockedVisible.NoZero());

            // Stars and ribbon are either hidden or fully opaque. Their appearing animation comes
            // from the Animator triggers in ShowStar, not from alpha.
            Lenta.SetCanvasGroupAlpha(!LentaVisible.CurrnetValue ? 0 : 1);
            Star1.SetCanvasGroupAlpha(!Star1Visible.CurrnetValue ? 0 : 1);
            Star2.SetCanvasGroupAlpha(!Star2Visible.CurrnetValue ? 0 : 1);
            Star3.SetCanvasGroupAlpha(!Star3Visible.CurrnetValue ? 0 : 1);

            Lock.SetColor(RenderHelper.WhiteColor(LockVisible.ValueFloat));
            IconSimpleCurrent.SetCanvasGroupAlpha(IconSimpleCurrentVisible.ValueFloat);
            IconSimpleLocked.SetCanvasGroupAlpha(IconSimpleLockedVisible.ValueFloat);
            IconBonusCurrent.SetColor(RenderHelper.WhiteColor(IconBonusCurrentVisible.ValueFloat));
            IconBonusLocked.SetColor(RenderHelper.WhiteColor(IconBonusLockedVisible.ValueFloat));
            IconPuzzleCurrent.SetColor(RenderHelper.WhiteColor(IconPuzzleCurrentVisible.ValueFloat));
            IconPuzzleLocked.SetColor(RenderHelper.WhiteColor(IconPuzzleLockedVisible.ValueFloat));
        }

        /// <summary>
        /// Each picture cell gets the total time and the base class's Over value, so every cell
        /// animates from the same clock.
        /// </summary>
        void OnUpdatePictureColorGui(float elapse)
        {
            Time += elapse;
            foreach (var gui in PictureColorGuiList)
            {
                gui.OnUpdate(Time, Over);
            }
        }

        /// <summary>
        /// Shows as many stars as earned, up to three. For example, star = 2 shows the ribbon,
        /// Star1 and Star2 but not Star3, and star = 0 hides the ribbon as well.
        /// </summary>
        public void ShowStar(int star, bool skipProcess)
        {
            // The puzzle sublevel never shows the ribbon or stars, whatever the star count.
            var isNotOnlyPuzzle = LevelNumber.Sublevel != GameplayHelper.PuzzleSubevelIndex;
            LentaVisible.Set(isNotOnlyPuzzle && star > 0);
            Star1Visible.Set(isNotOnlyPuzzle && star >= 1);
            Star2Visible.Set(isNotOnlyPuzzle && star >= 2);
            Star3Visible.Set(isNotOnlyPuzzle && star >= 3);

            // With skipProcess, every element that is now visible gets ShowInstantly, including
            // ones that were already visible. Hidden elements get no trigger; OnUpdate sets their
            // alpha to 0.
            if (skipProcess)
            {
                if (LentaVisible.CurrnetValue)
                    AnimatorHelper.SetTrigger(LentaAnimator, AnimationTriggerType.ShowInstantly);
                if (Star1Visible.CurrnetValue)
                    AnimatorHelper.SetTrigger(Star1Animator, AnimationTriggerType.ShowInstantly);
                if (Star2Visible.CurrnetValue)
                    AnimatorHelper.SetTrigger(Star2Animator, AnimationTriggerType.ShowInstantly);
                if (Star3Visible.CurrnetValue)
                    AnimatorHelper.SetTrigger(Star3Animator, AnimationTriggerType.ShowInstantly);
            }
            else
            {
                // Without skipProcess, only elements that have just turned true get the Show
                // animation, so stars that were already earned do not replay.
                if (LentaVisible.BecomeTrue())
                    AnimatorHelper.SetTrigger(LentaAnimator, AnimationTriggerType.Show);
                if (Star1Visible.BecomeTrue())
                    AnimatorHelper.SetTrigger(Star1Animator, AnimationTriggerType.Show);
                if (Star2Visible.BecomeTrue())
                    AnimatorHelper.SetTrigger(Star2Animator, AnimationTriggerType.Show);
                if (Star3Visible.BecomeTrue())
                    AnimatorHelper.SetTrigger(Star3Animator, AnimationTriggerType.Show);
            }
        }

        /// <summary>
        /// For each combination of type and state, at most one of the six icon flags is true: the
        /// current icon for Unlocked and the locked icon for Locked. The lock image appears only
        /// for Locked.
        /// </summary>
        public void SetStateType(SublevelStateType stateType, bool skipProcess)
        {
            LockVisible.Set(stateType == SublevelStateType.Locked, skipProcess);
            IconSimpleCurrentVisible.Set(SublevelType == SublevelType.Main && stateType == SublevelStateType.Unlocked, skipProcess);
            IconSimpleLockedVisible.Set(SublevelType == SublevelType.Main && stateType == SublevelStateType.Locked, skipProcess);
            IconBonusCurrentVisible.Set(SublevelType == SublevelType.Bonus && stateType == SublevelStateType.Unlocked, skipProcess);
            IconBonusLockedVisible.Set(SublevelType == SublevelType.Bonus && stateType == SublevelStateType.Locked, skipProcess);
            IconPuzzleCurrentVisible.Set(SublevelType == SublevelType.Puzzle && stateType == SublevelStateType.Unlocked, skipProcess);
            IconPuzzleLockedVisible.Set(SublevelType == SublevelType.Puzzle && stateType == SublevelStateType.Locked, skipProcess);
            // Only Locked makes the button unavailable. Any other state value counts as available
            // even though it shows no icon.
            SetAvailable(stateType != SublevelStateType.Locked);    
        }

        /// <summary>
        /// Returns the world position of star slot 1, 2 or 3; any other number throws.
        /// </summary>
        public Vector3 GetStarPosition(int star)
        {
            switch (star)
            {
                case 1:
                    return Star1Position.GetWorldPosition();
                case 2:
                    return Star2Position.GetWorldPosition();
                case 3:
                    return Star3Position.GetWorldPosition();
                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Loads the small puzzle background whose name is built from LevelNumber.Level.Value
        /// formatted with Digit2, then shows it in place of the cell picture's image.
        /// </summary>
        public void SetPuzzleImage()
        {
            var sprite = AssetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.PuzzleBackgroundsSmall, string.Format("puzzle_{0}_small", LevelNumber.Level.Value.Digit2()));
            PuzzleImage.SetSprite(sprite);
            PuzzleImage.SetActive(true);
        }

        /// <summary>
        /// Builds the picture from the level's cell colours. Cells are created under PictureCorner,
        /// which is then offset so the grid is centred, and PictureCenter is scaled to fit the box.
        /// </summary>
        public void SetLevelData(LevelData levelData)
        {
            // Hides any puzzle image shown earlier by SetPuzzleImage.
            PuzzleImage.SetActive(false);
            foreach (var cellIndex in levelData.CellColor.TraverseIndex())
            {
                // Cells with an empty colour get no object. A non-empty colour is looked up in
                // ColorCrystalArray to get its palette slot, which is drawn with the current
                // crystal set from SettingsManager.
                if (GameplayHelper.NotEmptyColor(levelData.CellColor[cellIndex]))
                {
                    var paletteSlot = levelData.ColorCrystalArray[levelData.CellColor[cellIndex]];
                    var gui = PictureColorGui.Create(ResourceReferenceManager, SettingsManager.CurrentCrystalIndex, paletteSlot, PictureCorner, cellIndex);
                    PictureColorGuiList.Add(gui);
                }
            }
            // Moves the corner by half the grid size, 10 virtual units per cell, so the grid sits
            // centred on PictureCenter. For example, 5 columns and 4 rows give (-20, 15), and 4
            // columns give -15 on the x axis; the 2f keeps this half-cell value.
            PictureCorner.SetVirtualPosition(
                new Vector2(-(levelData.LevelGrid.ColumnCount - 1) / 2f, (levelData.LevelGrid.RowCount - 1) / 2f) * 10f);
            // Scales the picture inversely to the grid size so that larger grids fit the same
            // area. For example, 5 columns and 4 rows give a scale of 5.8 on both axes.
            PictureCenter.SetScale(29f / levelData.LevelGrid.ColumnCount,
                23.2f / levelData.LevelGrid.RowCount);
        }
    }

    /// <summary>
    /// A text panel that fades in on Show and fades out on Hide.
    /// </summary>
    public class LevelHelpPanelGui : GameObjectGui
    {
        public interface IListener
        {
        }

        readonly IListener Listener;
        readonly TextGui Description;

        readonly MoveableBool Visible = new MoveableBool(false);

        LevelHelpPanelGui(GameObject gameObject) : base(gameObject)
        {
            Description = new TextGui(GetChild("Description"));

            // Faster fade than the level container, and it starts inactive, so nothing is drawn
            // until Show is called and OnUpdate runs.
            Visible.SetSpeed(3);
            SetActive(false);
        }

        public void Show(string text)
        {
            // Fits the text to the description area before the fade-in starts, so the first
            // visible frame already has the final layout.
            RenderHelper.SetTextFitHeight(Description, text, 35);
            Visible.Set(true);
        }

        public void Hide()
        {
            Visible.Set(false);
        }

        public static LevelHelpPanelGui Find()
        {
            var gameObject = RenderHelper.Find("LevelHelpPanelGui");
            return new LevelHelpPanelGui(gameObject);
        }

        public static LevelHelpPanelGui Create(GameObject canvas)
        {
            var gameObject = RenderHelper.CreateGameObject("Gui/LevelHelpPanelGui");
            var result = new LevelHelpPanelGui(gameObject);
            result.SetParent(canvas);
            return result;
        }

        /// <summary>
        /// Must be called every frame to advance the fade; nothing changes on screen until it runs.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            SetCanvasGroupAlpha(Visible.ValueFloat);
            // The panel stays active only while its alpha is above zero, so after Hide it switches
            // itself off once the fade-out ends.
            SetActive(Visible.NoZero());
        }

        public void SetListener(IListener listener)
        {
        }
    }
}
