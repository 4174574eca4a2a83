/*
 * Draws one mosaic grid cell as layered Unity objects under the grid: an empty backdrop, a colored
 * crystal with specular and shadow children, a dot, a mistake marker, and a second empty backdrop
 * that flies with a blasted dot. The state setters (SetEmpty, SetColor, SetDot, SetDotMistake,
 * BlastMoveColor, BlastMoveDot) pick which objects are active, load sprites and start animators.
 * OnUpdate runs every frame: it advances all animators, then writes alpha, position, scale and
 * rotation from them. The hide animation takes priority over the show animation, which takes
 * priority over the blast flight; idle placement with optional shake comes last. Each setter calls
 * OnUpdate with zero time so its state shows at once, and a blast move creates a trail that is
 * detached and destroyed one second after the flight ends.
 */
using System;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MosaicCellRender : IRender
    {
        /// <summary>
        /// Set by Destroy, so a second Destroy call does nothing.
        /// </summary>
        public bool Destroyed { get; private set; }

        /// <summary>
        /// Alpha of the empty backdrop. OnUpdate rewrites the sprite colors only when Changed
        /// reports that Set stored a new value.
        /// </summary>
        private VersionFloat01 EmptyVisible = new VersionFloat01();

        /// <summary>
        /// Alpha shared by the dot and mistake sprites, copied from the eye controller's Visible
        /// each frame.
        /// </summary>
        private VersionFloat01 DotVisible = new VersionFloat01();

        /// <summary>
        /// Alpha of the crystal's specular overlay, starting at 0 and driven only through
        /// SetColorSpecularAlpha.
        /// </summary>
        private VersionFloat01 ColorSpecularAlpha = new VersionFloat01(0.0f);

        /// <summary>
        /// Starts false and becomes true when the show-empty delay ends; its ValueFloat scales the
        /// empty backdrop's alpha.
        /// </summary>
        private readonly MoveableBool Visible = new MoveableBool(false);

        private readonly ResourceReferenceManager ResourceReferenceManager;

        private readonly MosaicEyeController MosaicEyeController;

        /// <summary>
        /// Started with a caller-given duration by ShowEmptyCell; when it finishes, OnUpdate starts
        /// ShowEmptyAnimator and sets Visible.
        /// </summary>
        private readonly SimpleAnimator ShowEmptyTimeoutAnimator = new SimpleAnimator(1.0f);

        /// <summary>
        /// Drives the empty backdrop's slide toward its cell and its scale, which comes from
        /// progress interpolated between 0.5 and 1.0.
        /// </summary>
        private readonly SimpleAnimator ShowEmptyAnimator = new SimpleAnimator(1.0f);

        /// <summary>
        /// Shrinks the color, dot and mistake objects; OnUpdate checks it before every other
        /// animator.
        /// </summary>
        private readonly SimpleAnimator HideAnimator = new SimpleAnimator(1.0f);

        /// <summary>
        /// Short pop-in used by the state setters when their animation flag is set.
        /// </summary>
        private readonly SimpleAnimator ShowAnimator = new SimpleAnimator(0.3f);

        /// <summary>
        /// Drives the flight from a source cell to this cell, with spin, a scale pulse and a spiral
        /// offset.
        /// </summary>
        public readonly SimpleAnimator BlastMoveAnimator = new SimpleAnimator(1.5f);

        /// <summary>
        /// While it runs, SetColorSpecularAlpha ignores its argument and uses this animator's
        /// Impulse curve.
        /// </summary>
        private readonly SimpleAnimator GroupCompletionAnimator = new SimpleAnimator(1.0f);

        private readonly GameObject CellEmptyGameObject;

        private readonly GameObject CellEmptyBright;

        private readonly GameObject CellEmptyDark;

        /// <summary>
        /// Second instance of the empty prefab; only BlastMoveDot shows it, and it follows the
        /// flying dot 0.1 further back in z.
        /// </summary>
        private readonly GameObject CellBlastEmptyGameObject;

        private readonly GameObject CellColorGameObject;

        private readonly GameObject CellColorSpecularGameObject;

        private readonly GameObject CellColorShadowGameObject;

        private readonly SpriteRenderer CellColorSpecularSpriteRenderer;

        private readonly GameObject CellDotGameObject;

        private readonly GameObject CellDotBright;

        private readonly GameObject CellDotDark;

        /// <summary>
        /// Theme children of the blast backdrop, switched in SetTheme with the other pairs.
        /// </summary>
        private readonly GameObject CellBlaskEmptyDark;

        private readonly GameObject CellBlaskEmptyBright;

        private readonly GameObject CellMistakeGameObject;

        private readonly GameObject CellMistakeBright;

        private readonly GameObject CellMistakeDark;

        /// <summary>
        /// The cell this renderer draws; it also seeds the shake phase, the spiral turns and the
        /// spin direction.
        /// </summary>
        public readonly Index2<LevelGrid> CellCoord;

        /// <summary>
        /// Rest positions on each layer, computed once in the constructor; idle placement adds the
        /// shake shift to them.
        /// </summary>
        private readonly Vector3 CurrentPositionEmpty;

        private readonly Vector3 CurrentPositionColor;

        private readonly Vector3 CurrentPositionDot;

        private readonly Vector3 CurrentPositionMistake;

        private readonly SpriteRenderer CellEmptySpriteRendererBright;

        private readonly SpriteRenderer CellEmptySpriteRendererDark;

        private readonly SpriteRenderer CellDotSpriteRendererBright;

        private readonly SpriteRenderer CellDotSpriteRendererDark;

        private readonly SpriteRenderer CellMistakeSpriteRendererBright;

        private readonly SpriteRenderer CellMistakeSpriteRendererDark;

        /// <summary>
        /// Trail created by CreateTrail; a new one is made only while this is null.
        /// </summary>
        public GameObject TrailGameObject;

        /// <summary>
        /// Offset in cell units that the empty backdrop slides in from, set by ShowEmptyCell.
        /// </summary>
        private Vector2 ShowEmptyShift;

        /// <summary>
        /// Tint given to the trail material when the trail is created.
        /// </summary>
        private Color Color;

        /// <summary>
        /// Extra offset added during a blast flight, multiplied by 7 and by the Impulse of
        /// progress.
        /// </summary>
        private Vector3 BlastVector;

        /// <summary>
        /// Start of the flight: the source cell's position on the color layer, used for both
        /// crystals and dots.
        /// </summary>
        private Vector3 BlastMoveStartPosition;

        private StateType State;

        /// <summary>
        /// Set by DestroyTrail; from then on OnUpdate counts TrailDestroyTimer down.
        /// </summary>
        private bool NeedDestroyTrail;

        private float TrailDestroyTimer;

        /// <summary>
        /// Builds five objects from prefabs, parents them to the grid and places each at its
        /// layer's rest position at scale 1. The color, dot and mistake objects start inactive;
        /// both empty-prefab instances start active. Each prefab must have the named children, and
        /// SetTheme is needed to choose between their Bright and Dark variants.
        /// </summary>
        public MosaicCellRender(
            ResourceReferenceManager resourceReferenceManager,
            Index2<LevelGrid> cellCoord,
            MosaicEyeController mosaicEyeController,
            GameObject gridGameObject)
        {
            ResourceReferenceManager = resourceReferenceManager;
            MosaicEyeController = mosaicEyeController;

            CellCoord = cellCoord;

            CurrentPositionEmpty = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellEmpty);
            CellEmptyGameObject = RenderHelper.CreateGameObject("Gameplay/CellEmptyPref");
            CellEmptyGameObject.transform.SetParent(gridGameObject.transform);
            CellEmptyGameObject.transform.localPosition = CurrentPositionEmpty;
            CellEmptyGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
            CellEmptyBright = RenderHelper.GetChild(CellEmptyGameObject, "Bright");
            CellEmptyDark = RenderHelper.GetChild(CellEmptyGameObject, "Dark");

            CurrentPositionDot = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellDot);
            CurrentPositionColor = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellColor);
            CurrentPositionMistake = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellMistake);
            CellColorGameObject = RenderHelper.CreateGameObject("Gameplay/CellColorPref");
            CellColorGameObject.transform.SetParent(gridGameObject.transform);
            CellColorGameObject.transform.localPosition = CurrentPositionColor;
            CellColorGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
            CellColorGameObject.SetActive(false);
            CellColorSpecularGameObject = RenderHelper.GetChild(CellColorGameObject, "CellColorSpecular");
            CellColorSpecularSpriteRenderer = CellColorSpecularGameObject.GetComponent<SpriteRenderer>();
            CellColorShadowGameObject = RenderHelper.GetChild(CellColorGameObject, "ColorCrystalShadow");


            CellDotGameObject = RenderHelper.CreateGameObject("Gameplay/CellDotPref");
            CellDotGameObject.transform.SetParent(gridGameObject.transform);
            CellDotGameObject.transform.localPosition = CurrentPositionDot;
            CellDotGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
            CellDotGameObject.SetActive(false);
            CellDotBright = RenderHelper.GetChild(CellDotGameObject, "Bright");
            CellDotDark = RenderHelper.GetChild(CellDotGameObject, "Dark");
            CellDotSpriteRendererBright = CellDotBright.GetComponent<SpriteRenderer>();
            CellDotSpriteRendererDark = CellDotDark.GetComponent<SpriteRenderer>();

            // Same prefab and position as the main backdrop, so it lies exactly over it until a
            // blast moves it.
            CellBlastEmptyGameObject = RenderHelper.CreateGameObject("Gameplay/CellEmptyPref");
            CellBlastEmptyGameObject.transform.SetParent(gridGameObject.transform);
            CellBlastEmptyGameObject.transform.localPosition = CurrentPositionEmpty;
            CellBlastEmptyGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
            CellBlaskEmptyBright = RenderHelper.GetChild(CellBlastEmptyGameObject, "Bright");
            CellBlaskEmptyDark = RenderHelper.GetChild(CellBlastEmptyGameObject, "Dark");

            CellMistakeGameObject = RenderHelper.CreateGameObject("Gameplay/CellMistakePref");
            CellMistakeGameObject.transform.SetParent(gridGameObject.transform);
            CellMistakeGameObject.transform.localPosition = CurrentPositionMistake;
            CellMistakeGameObject.transform.localScale = RenderHelper.FloatToScale(1.0f);
            CellMistakeGameObject.SetActive(false);
            CellMistakeBright = RenderHelper.GetChild(CellMistakeGameObject, "Bright");
            CellMistakeDark = RenderHelper.GetChild(CellMistakeGameObject, "Dark");
            CellMistakeSpriteRendererBright = CellMistakeBright.GetComponent<SpriteRenderer>();
            CellMistakeSpriteRendererDark = CellMistakeDark.GetComponent<SpriteRenderer>();

            CellEmptySpriteRendererBright = CellEmptyBright.GetComponent<SpriteRenderer>();
            CellEmptySpriteRendererDark = CellEmptyDark.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Unknown is both the field's default and the value SetEmpty sets; Dot changes the show
        /// scale curve, and HideDotIfNeed acts only on Dot and DotMistake.
        /// </summary>
        private enum StateType
        {
            Unknown,

            Color,

            Dot,

            DotMistake,
        }

        /// <summary>
        /// Turns on exactly one of each bright/dark pair for the empty, dot, blast-empty and
        /// mistake objects; the color object has no theme pair here.
        /// </summary>
        public void SetTheme(bool darkTheme)
        {
            CellEmptyBright.SetActive(!darkTheme);
            CellEmptyDark.SetActive(darkTheme);

            CellDotBright.SetActive(!darkTheme);
            CellDotDark.SetActive(darkTheme);

            CellBlaskEmptyBright.SetActive(!darkTheme);
            CellBlaskEmptyDark.SetActive(darkTheme);

            CellMistakeBright.SetActive(!darkTheme);
            CellMistakeDark.SetActive(darkTheme);
        }

        /// <summary>
        /// time is used only for the shake curves, and elapse advances every animator before any of
        /// them is read.
        /// </summary>
        public void OnUpdate(float time, float elapse, Vector2 shift, bool shake)
        {
            if (shake)
            {
                // Per-cell jitter is added before the shift is turned into a scene vector, so all
                // idle layers shake together.
                shift += GetShakeShift(CellCoord, time);
            }

            ShowEmptyTimeoutAnimator.OnUpdate(elapse);
            ShowEmptyAnimator.OnUpdate(elapse);
            ShowAnimator.OnUpdate(elapse);
            HideAnimator.OnUpdate(elapse);
            BlastMoveAnimator.OnUpdate(elapse);
            GroupCompletionAnimator.OnUpdate(elapse);
            Visible.OnUpdate(elapse);

            // Example: Visible 0.5 and eye visibility 0.8 give an empty alpha of 0.4.
            EmptyVisible.Set(Visible.ValueFloat*MosaicEyeController.Visible);
            DotVisible.Set(MosaicEyeController.Visible);
            if (EmptyVisible.Changed)
            {
                CellEmptySpriteRendererBright.color = RenderHelper.WhiteColor(EmptyVisible.CurrnetValue);
                CellEmptySpriteRendererDark.color = RenderHelper.WhiteColor(EmptyVisible.CurrnetValue);
            }

            // The mistake sprites share the dot alpha, so both fade together with the eye
            // controller.
            if (DotVisible.Changed)
            {
                CellDotSpriteRendererBright.color = RenderHelper.WhiteColor(DotVisible.CurrnetValue);
                CellDotSpriteRendererDark.color = RenderHelper.WhiteColor(DotVisible.CurrnetValue);

                CellMistakeSpriteRendererBright.color = RenderHelper.WhiteColor(DotVisible.CurrnetValue);
                CellMistakeSpriteRendererDark.color = RenderHelper.WhiteColor(DotVisible.CurrnetValue);
            }

            var shiftVector3 = SceneHierarchy.CellCoordShiftToVector3Global(shift);

            if (ShowEmptyTimeoutAnimator.Finished)
            {
                ShowEmptyAnimator.Start();
                Visible.Set(true);
            }

            // While sliding in, the backdrop is offset by ShowEmptyShift times 0.3 times Slow of
            // the remaining fraction, with z 0. The shake shift is not added in this branch.
            if (ShowEmptyAnimator.InProgress)
            {
                var alpha = (1.0f - ShowEmptyAnimator.Progress).Slow();
                var changeSpeed = 0.3f;
                var alphaShift = alpha*changeSpeed;

                var shiftVector = GridHelper.ToVector3Local(CellCoord.Row + ShowEmptyShift.x*alphaShift, CellCoord.Column + ShowEmptyShift.y*alphaShift, 0f);

                var emptyScale = ShowEmptyAnimator.Progress.Interpolate(0.50f, 1.0f);
                CellEmptyGameObject.transform.localPosition = shiftVector;
                CellEmptyGameObject.transform.localScale = RenderHelper.FloatToScale(emptyScale);
            }
            else
            {
                // After the slide, the backdrop sits at rest plus the shake shift; its scale is no
                // longer changed here.
                CellEmptyGameObject.transform.localPosition = CurrentPositionEmpty + shiftVector3;
            }

            // The trail is destroyed only once the timer set by DestroyTrail drops below zero, one
            // second after the flight ends.
            if (NeedDestroyTrail)
            {
                TrailDestroyTimer -= elapse;

                if ((TrailDestroyTimer < 0.0f) && (TrailGameObject != null))
                {
                    RenderHelper.DestroyGameObject(TrailGameObject);
                }
            }

            // Hiding overrides show, blast and idle handling for the same frame; the same scale
            // goes to all three state objects.
            if (HideAnimator.InProgress)
            {
                var acceleratedProgress = HideAnimator.Progress.Slow();
                var hideScale = acceleratedProgress.Interpolate(1.0f, 0.0f);
                CellColorGameObject.transform.localScale = RenderHelper.FloatToScale(hideScale);
                CellDotGameObject.transform.localScale = RenderHelper.FloatToScale(hideScale);
                CellMistakeGameObject.transform.localScale = RenderHelper.FloatToScale(hideScale);
            }
            else if (ShowAnimator.InProgress)
            {
                var acceleratedProgress = ShowAnimator.Progress.Slow();

                var showScale = acceleratedProgress.Interpolate(1.2f, 1.0f);
                // Dots grow from 0, while colors and mistakes settle from 1.2 down to 1.
                if (State == StateType.Dot)
                {
                    showScale = acceleratedProgress.Interpolate(0.0f, 1.0f);
                }

                CellColorGameObject.transform.localScale = RenderHelper.FloatToScale(showScale);
                CellDotGameObject.transform.localScale = RenderHelper.FloatToScale(showScale);
                CellMistakeGameObject.transform.localScale = RenderHelper.FloatToScale(showScale);
            }
            else if (BlastMoveAnimator.InProgress)
            {
                // Checkerboard parity picks the spin direction. Example: cell (2,3) sums to 5,
                // which is odd, so it spins +360 degrees over the flight; cell (2,2) spins -360.
                var rotationSign = (CellCoord.Column + CellCoord.Row)%2 == 1 ? 1 : -1;
                var rotationValue = BlastMoveAnimator.Progress*360*rotationSign;
                var rotation = Quaternion.Euler(0, 0, rotationValue);

                var scaleValue = BlastMoveAnimator.Progress.Impulse().Interpolate(1f, 2f);

                // The position sums the straight path from start to rest, a z offset, BlastVector
                // scaled by 7 and the Impulse curve, and the spiral. z is then forced to -4.2
                // whatever the sum gave.
                var blastPositionvalue = BlastMoveAnimator.Progress.Interpolate(BlastMoveStartPosition, CurrentPositionColor)
                                         + new Vector3(0, 0, -1)
                                         + BlastMoveAnimator.Progress.Impulse()*BlastVector*7f
                                         + Spiral(BlastMoveAnimator.Progress, 1, CellCoord);

                blastPositionvalue.z = -4.2f;
                CellColorGameObject.transform.localPosition = blastPositionvalue;
                var scale = RenderHelper.FloatToScale(scaleValue);
                CellColorGameObject.transform.localScale = scale;
                CellColorGameObject.transform.localRotation = rotation;

                CellDotGameObject.transform.localPosition = blastPositionvalue;
                CellDotGameObject.transform.localScale = scale;
                CellDotGameObject.transform.localRotation = rotation;

                // The blast backdrop follows the flying object 0.1 behind it in z, with the same
                // scale and rotation.
                CellBlastEmptyGameObject.transform.localPosition = blastPositionvalue + new Vector3(0, 0, 0.1f);
                CellBlastEmptyGameObject.transform.localScale = scale;
                CellBlastEmptyGameObject.transform.localRotation = rotation;

                // At the end of the flight the trail is scheduled for removal, the blast backdrop
                // is hidden and the shadow that BlastMoveColor turned off is shown again.
                if (BlastMoveAnimator.Finished)
                {
                    DestroyTrail();
                    CellBlastEmptyGameObject.SetActive(false);
                    CellColorShadowGameObject.SetActive(true);
                }
            }
            else
            {
                // Idle placement sets position and rotation only; scale keeps whatever the last
                // animation left.
                var shake_rotation = Quaternion.Euler(0, 0, shake ? GetShakeRotation(CellCoord, time) : 0f);

                CellColorGameObject.transform.localPosition = CurrentPositionColor + shiftVector3;
                CellDotGameObject.transform.localPosition = CurrentPositionDot + shiftVector3;
                CellMistakeGameObject.transform.localPosition = CurrentPositionMistake + shiftVector3;
                CellColorGameObject.transform.localRotation = shake_rotation;
                CellDotGameObject.transform.localRotation = shake_rotation;
                CellMistakeGameObject.transform.localRotation = shake_rotation;
            }
        }

        /// <summary>
        /// variator = ((Row*3 + Column*2 + 4) Mod 9) - 4. Example: row 1, column 2 gives 11 Mod 9 =
        /// 2, so -2, and the angle sweeps from 0 to -2π over the flight. The radius follows
        /// Impulse(progress) times amplitude, and a variator of 0 keeps a fixed direction.
        /// </summary>
        public static Vector3 Spiral(float progress, float amplitude, Index2<LevelGrid> cellCoord)
        {
            var variator = (cellCoord.Row*3 + cellCoord.Column*2 + 4).Mod(9) - 4;
            return new Vector3(Mathf.Cos(progress*variator*Mathf.PI), Mathf.Sin(progress*variator*Mathf.PI), 0)
                   *progress.Impulse()*amplitude;
        }

        /// <summary>
        /// Returns degrees: amplitude 10, 40 rad/s, phase Row*10 + Column*2 (cell (1,2) gives phase
        /// 14), so neighbouring cells wobble out of step.
        /// </summary>
        public static float GetShakeRotation(Index2<LevelGrid> cellCoord, float time)
        {
            var coordConst = cellCoord.Row*10 + cellCoord.Column*2;
            return 10 * Mathf.Sin(time*40 + coordConst);
        }

        /// <summary>
        /// x and y use different frequencies (45 and 60) and phases, with amplitude 0.03 each, so
        /// the jitter traces an irregular path.
        /// </summary>
        public static Vector2 GetShakeShift(Index2<LevelGrid> cellCoord, float time)
        {
            var coordConst1 = cellCoord.Row*10 + cellCoord.Column*2;
            var coordConst2 = cellCoord.Row*9 + cellCoord.Column*3;
            return new Vector2(0.03f*Mathf.Sin(time*45 + coordConst1), 0.03f*Mathf.Sin(time*60 + coordConst2));
        }

        /// <summary>
        /// Destroys the empty and color objects once; the Destroyed flag guards repeat calls.
        /// </summary>
        public void Destroy()
        {
            if (!Destroyed)
            {
                RenderHelper.DestroyGameObject(CellEmptyGameObject);
                RenderHelper.DestroyGameObject(CellColorGameObject);

                Destroyed = true;
            }
        }

        /// <summary>
        /// Hides every state object and resets State, leaving only the main empty backdrop visible.
        /// </summary>
        public void SetEmpty()
        {
            State = StateType.Unknown;
            CellColorGameObject.SetActive(false);
            CellDotGameObject.SetActive(false);
            CellBlastEmptyGameObject.SetActive(false);
            CellMistakeGameObject.SetActive(false);
        }

        /// <summary>
        /// Color cells are left alone; only dot and mistake cells shrink away.
        /// </summary>
        public void HideDotIfNeed()
        {
            if ((State == StateType.Dot) || (State == StateType.DotMistake))
            {
                HideAnimator.Start();
            }
        }

        /// <summary>
        /// Skipping cells already in Color state keeps repeated calls from restarting the pop-in;
        /// this path always animates and never plays a sound.
        /// </summary>
        public void ShowColorIfNeed(Index1<PaletteSlot> paletteIndex, Color color)
        {
            if (State != StateType.Color)
            {
                SetColor(paletteIndex, true, false, color);
            }
        }

        /// <summary>
        /// Sprites come from the eye controller's crystal set and the palette slot. The final
        /// OnUpdate with zero elapse places the objects without advancing any animator.
        /// </summary>
        public void SetColor(Index1<PaletteSlot> paletteSlotIndex1, bool animation, bool playSound, Color color)
        {
            Color = color;
            State = StateType.Color;

            CellColorGameObject.GetComponent<SpriteRenderer>()
                               .sprite = ResourceReferenceManager.GetCrystalSpriteName(
                MosaicEyeController.CrystalIndex,
                paletteSlotIndex1);
            CellColorSpecularSpriteRenderer.sprite = ResourceReferenceManager.GetCrystalSpecularSpriteName(MosaicEyeController.CrystalIndex, paletteSlotIndex1);

            if (animation)
            {
                ShowAnimator.Start();
            }

            if (playSound)
            {
                SoundManager.Instance.Play(SoundType.ColorCellAdd);
            }

            CellColorGameObject.SetActive(true);
            CellColorShadowGameObject.SetActive(true);
            CellDotGameObject.SetActive(false);
            CellBlastEmptyGameObject.SetActive(false);
            CellMistakeGameObject.SetActive(false);
            OnUpdate(0, 0, Vector2.zero, false);
        }

        /// <summary>
        /// The dark child gets the sprite requested with true and the bright child the one
        /// requested with false.
        /// </summary>
        public void SetDot(bool animation, bool playSound)
        {
            State = StateType.Dot;

            CellDotDark.GetComponent<SpriteRenderer>().sprite = ResourceReferenceManager.GetDotSpriteName(MosaicEyeController.DotIndex, true);
            CellDotBright.GetComponent<SpriteRenderer>().sprite = ResourceReferenceManager.GetDotSpriteName(MosaicEyeController.DotIndex, false);

            if (animation)
            {
                ShowAnimator.Start();
            }

            if (playSound)
            {
                SoundManager.Instance.Play(SoundType.DotCellAdd);
            }

            CellColorGameObject.SetActive(false);
            CellDotGameObject.SetActive(true);
            CellBlastEmptyGameObject.SetActive(false);
            CellMistakeGameObject.SetActive(false);
            OnUpdate(0, 0, Vector2.zero, false);
        }

        /// <summary>
        /// Reuses whatever sprites the mistake prefab already has; no sound is played.
        /// </summary>
        public void SetDotMistake(bool animation)
        {
            State = StateType.DotMistake;

            if (animation)
            {
                ShowAnimator.Start();
            }

            CellColorGameObject.SetActive(false);
            CellDotGameObject.SetActive(false);
            CellBlastEmptyGameObject.SetActive(false);
            CellMistakeGameObject.SetActive(true);
            OnUpdate(0, 0, Vector2.zero, false);
        }

        /// <summary>
        /// State and Color must be set before CreateTrail, because it picks the trail's parent by
        /// State and its tint by Color. The shadow stays off until the flight finishes.
        /// </summary>
        public BlastMoveFxObject BlastMoveColor(
            Index2<LevelGrid> fromCellCoord,
            Index1<PaletteSlot> paletteSlotIndex1,
            Color color,
            Vector3 blastVector)
        {
            Color = color;

            State = StateType.Color;
            BlastMoveStartPosition = GridHelper.ToVector3Local(fromCellCoord, GridHelper.LayerCellColor);
            BlastVector = blastVector;
            CellColorGameObject.GetComponent<SpriteRenderer>()
                               .sprite = ResourceReferenceManager.GetCrystalSpriteName(
                MosaicEyeController.CrystalIndex,
                paletteSlotIndex1);
            BlastMoveAnimator.Start();
            CellColorGameObject.SetActive(true);
            CellColorShadowGameObject.SetActive(false);
            CellDotGameObject.SetActive(false);
            CellBlastEmptyGameObject.SetActive(false);
            CellMistakeGameObject.SetActive(false);
            CreateTrail();
            OnUpdate(0, 0, Vector2.zero, false);

            return new BlastMoveFxObject(this);
        }

        /// <summary>
        /// A dot flight uses a white trail and shows the blast backdrop moving with the dot.
        /// </summary>
        public BlastMoveFxObject BlastMoveDot(Index2<LevelGrid> fromCellCoord, Vector3 blastVector)
        {
            Color = new Color(1f, 1f, 1f, 1f);

            State = StateType.Dot;

            CellDotDark.GetComponent<SpriteRenderer>().sprite = ResourceReferenceManager.GetDotSpriteName(MosaicEyeController.DotIndex, true);
            CellDotBright.GetComponent<SpriteRenderer>().sprite = ResourceReferenceManager.GetDotSpriteName(MosaicEyeController.DotIndex, false);

            BlastMoveStartPosition = GridHelper.ToVector3Local(fromCellCoord, GridHelper.LayerCellColor);
            BlastMoveAnimator.Start();
            BlastVector = blastVector;
            CellColorGameObject.SetActive(false);
            CellDotGameObject.SetActive(true);
            CellBlastEmptyGameObject.SetActive(true);
            CellMistakeGameObject.SetActive(false);
            CreateTrail();
            OnUpdate(0, 0, Vector2.zero, false);

            return new BlastMoveFxObject(this);
        }

        /// <summary>
        /// Because ColorSpecularAlpha only reports Changed on a new value, calling this every frame
        /// writes the sprite color only when the alpha differs.
        /// </summary>
        public void SetColorSpecularAlpha(float colorSpecularAlpha)
        {
            if (GroupCompletionAnimator.InProgress)
            {
                ColorSpecularAlpha.Set(GroupCompletionAnimator.Progress.Impulse());
            }
            else
            {
                ColorSpecularAlpha.Set(colorSpecularAlpha);
            }

            if (ColorSpecularAlpha.Changed)
            {
                CellColorSpecularSpriteRenderer.color = RenderHelper.WhiteColor(ColorSpecularAlpha.CurrnetValue);
            }
        }

        /// <summary>
        /// Detaching to the scene root keeps the trail alive if its parent moves or is destroyed;
        /// OnUpdate destroys it after the one-second timer.
        /// </summary>
        private void DestroyTrail()
        {
            TrailDestroyTimer = 1.0f;
            NeedDestroyTrail = true;
            if (TrailGameObject != null)
            {
                TrailGameObject.transform.SetParent(null);
            }
        }

        /// <summary>
        /// Reading .material gives this renderer its own material instance, so the "_TintColor"
        /// tint affects only this trail. The trail sits at local z 1.1 on the color or dot object,
        /// chosen by State.
        /// </summary>
        private void CreateTrail()
        {
            if (TrailGameObject == null)
            {
                TrailGameObject = RenderHelper.CreateGameObject("Forge3d/trail_017_instance");
                if (State == StateType.Color)
                {
                    TrailGameObject.transform.SetParent(CellColorGameObject.transform);
                }
                else
                {
                    TrailGameObject.transform.SetParent(CellDotGameObject.transform);
                }

                TrailGameObject.transform.localPosition = new Vector3(0, 0, 1.1f);
                TrailGameObject.transform.localRotation = Quaternion.identity;

                TrailGameObject.GetComponent<TrailRenderer>().material.SetColor("_TintColor", Color);
            }
        }

        public void StartGroupCompletionSpecular()
        {
            GroupCompletionAnimator.Start();
        }

        /// <summary>
        /// The empty backdrop stays hidden for timeout seconds before it slides in from shift.
        /// </summary>
        public void ShowEmptyCell(Vector2 shift, float timeout)
        {
            ShowEmptyTimeoutAnimator.Start(timeout);
            ShowEmptyShift = shift;
        }
    }
}
