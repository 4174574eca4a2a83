/*
 * Drives the right-hand gameplay panel: one colour button per level colour slot, four bonus
 * buttons, a life counter with three frame levels, a money chest panel, a star panel, and restart
 * and close buttons. Callers wire clicks through SetListener, push game state in through the Set
 * methods, and call OnUpdate every frame so that all child widgets animate and the panel's alpha
 * follows its own fade times the eye controller's visibility. Colour-button state depends on
 * ColorCount, Monochrome and the selected index, and the two Refresh methods apply these three
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;
using UnityEngine.Events;
using DataBaseLib;

namespace GameLogic
{
	public class MosaicRightPanelGui : GameObjectGui
	{
		public interface IListener
		{
			void OnColorButtonClick (Index1<LevelColorSlot> index);

			void OnEyeButtonClick ();

			void OnAreaButtonClick ();

			void OnFillButtonClick ();

			void OnBlastButtonClick ();

			void OnCloseButtonClick ();

			void OnRestartButtonClick ();
		}

		private readonly MosaicEyeController MosaicEyeController;
		private readonly TooltipAnimButtonGui RestartButton;
		private readonly TooltipAnimButtonGui CloseButton;
		private readonly Array1<LevelColorSlot, ColorButtonGui> ColorButton;
		/// <summary>
		/// Own fade of the panel. It starts shown, Hide only starts it moving toward hidden, and
		/// OnUpdate turns it into alpha.
		/// </summary>
		private readonly MoveableBool Visible = new MoveableBool (true);
		/// <summary>
		/// Keys are only Eye, Area, Fill and Blast, added in the constructor. Life and Crate are
		/// shown by other widgets.
		/// </summary>
		private readonly Dictionary<BonusType, BonusGui> BonusGui = new Dictionary<BonusType, BonusGui> ();
		private readonly GameObjectGui BonusLife;
		private readonly GameObjectGui BonusLifeFrame1;
		private readonly GameObjectGui BonusLifeFrame2;
		private readonly GameObjectGui BonusLifeFrame3;
		private readonly TextGui BonusLifeCount;
		private readonly MoneyPanelGui MoneyPanelGui;
		private readonly GameObjectGui ColorButtonContainer;
		private readonly StarPanelGui StarPanelGui;
		private readonly SpriteReferenceMono SpriteReferenceMono;
		/// <summary>
		/// Midpoint x of the first two colour buttons, used to centre a lone last button when the
		/// count is odd.
		/// </summary>
		private readonly float ColorButtonCenterX;

		/// <summary>
		/// Number of active colour buttons, set by SetButtonCount. Only buttons below this count
		/// are refreshed.
		/// </summary>
		private int ColorCount;
		private bool Monochrome;

		public MosaicRightPanelGui (IStateMachineShowTooltipPanel stateMachine, MosaicEyeController mosaicEyeController, ILocalizer localizer, FocusManager focusManager, GameObject gameObject) : base (gameObject)
		{
			MosaicEyeController = mosaicEyeController;
			SpriteReferenceMono = GameObject.GetComponent<SpriteReferenceMono> ();
			RestartButton = new TooltipAnimButtonGui (LocalizedTextType.TooltipMosaicRestartButton, stateMachine, GetChild ("RestartButton"));
			CloseButton = new TooltipAnimButtonGui (LocalizedTextType.TooltipMosaicCloseButton, stateMachine, GetChild ("CloseButton"));
			CloseButton.SetDrawOnTop (false);
			// Color Button

			ColorButtonContainer = new GameObjectGui (GetChild ("ColorButtonContainer"));
			// One colour button per LevelColorSlot. Each is matched to its child object by the
			// name "ColorButton_" plus its index.
			ColorButton = new Array1<LevelColorSlot, ColorButtonGui> (SetInfoHelper.LevelColorSlot);
			foreach (var index in ColorButton.TraverseIndex()) {
				var text = LocalizedTextType.TooltipMosaicColorButton;
				var child = ColorButtonContainer.GetChild ("ColorButton_" + index);
				ColorButton.Set (index, new ColorButtonGui (text, stateMachine, child));
			}
			{
				// Both positions are read once, before any button is moved, so the centre reflects
				// the buttons' layout as found in the scene.
				Vector2 vector2_0 = ColorButton [ColorButton.SetInfo.FromInternalIndex (0)].GetVirtualPosition ();
				Vector2 vector2_1 = ColorButton [ColorButton.SetInfo.FromInternalIndex (1)].GetVirtualPosition ();
				ColorButtonCenterX = (vector2_0.x + vector2_1.x) / 2f;
			}
			// Bonus Button

			BonusGui.Add (BonusType.Eye, new BonusGui (LocalizedTextType.TooltipMosaicBonusButton, stateMachine, MosaicEyeController, GetChild ("BonusButton_0")));
			BonusGui.Add (BonusType.Area, new BonusGui (LocalizedTextType.TooltipMosaicBonusButton, stateMachine, MosaicEyeController, GetChild ("BonusButton_1")));
			BonusGui.Add (BonusType.Fill, new BonusGui (LocalizedTextType.TooltipMosaicBonusButton, stateMachine, MosaicEyeController, GetChild ("BonusButton_2")));
			BonusGui.Add (BonusType.Blast, new BonusGui (LocalizedTextType.TooltipMosaicBonusButton, stateMachine, MosaicEyeController, GetChild ("BonusButton_3")));

			// BonusLife

			BonusLife = new GameObjectGui (GetChild ("BonusLife"));
			BonusLifeFrame1 = new GameObjectGui (BonusLife.GetChild ("Frame1"));
			BonusLifeFrame2 = new GameObjectGui (BonusLife.GetChild ("Frame2"));
			BonusLifeFrame3 = new GameObjectGui (BonusLife.GetChild ("Frame3"));
			BonusLifeCount = new TextGui (BonusLife.GetChild ("LifeCount"));

			// Money Panel

			MoneyPanelGui = new MoneyPanelGui (localizer, GetChild ("MoneyPanelGui"));

			// Every button starts not completed, so the first availability refresh treats all of
			// them as pickable.
			foreach (var colorIndex in ColorButton.TraverseIndex()) {
				SetColorButtonComplete (colorIndex, false);
			}

			StarPanelGui = new StarPanelGui (GetChild ("StarPanelGui"));

			// selection

			SelectedColorButtonIndex = LevelColorSlot.EmptyColor ();

			Visible.SetSpeed (1, 3);
		}

		public ClickableGui SelectedColorButton { get; private set; }

		public Index1<LevelColorSlot> SelectedColorButtonIndex { get; private set; }

		public void SetListener (IListener listener)
		{
			foreach (var pair in ColorButton.TraverseWithIndex()) {
				var index = pair.Index;
				// The slot is copied into a local variable so that each lambda captures the slot
				// of its own button.
				pair.Object.SetClickAction (() => listener.OnColorButtonClick (index));
			}
			BonusGui [BonusType.Eye].SetClickAction (listener.OnEyeButtonClick);
			BonusGui [BonusType.Area].SetClickAction (listener.OnAreaButtonClick);
			BonusGui [BonusType.Fill].SetClickAction (listener.OnFillButtonClick);
			BonusGui [BonusType.Blast].SetClickAction (listener.OnBlastButtonClick);
			RestartButton.SetClickAction (listener.OnRestartButtonClick);
			CloseButton.SetClickAction (listener.OnCloseButtonClick);
		}

		public static MosaicRightPanelGui Find (IStateMachineShowTooltipPanel stateMachine, MosaicEyeController mosaicEyeController, ILocalizer localizer, FocusManager focusManager)
		{
			var gameObject = RenderHelper.Find ("MosaicRightPanelGui");
			return new MosaicRightPanelGui (stateMachine, mosaicEyeController, localizer, focusManager, gameObject);
		}

		public static MosaicRightPanelGui Create (IStateMachineShowTooltipPanel stateMachine, MosaicEyeController mosaicEyeController, ILocalizer localizer, FocusManager focusManager, GameObject canvas)
		{
			var gameObject = RenderHelper.CreateGameObject ("Gui/MosaicRightPanelGui");
			var panel = new MosaicRightPanelGui (stateMachine, mosaicEyeController, localizer, focusManager, gameObject);
			panel.SetParent (canvas);
			return panel;
		}

		public void OnUpdate (float elapse)
		{
			Visible.OnUpdate (elapse);
			// Either factor can hide the panel. For example, a fade value of 0.5 with an eye
			// visibility of 0.5 gives an alpha of 0.25.
			SetCanvasGroupAlpha (Visible.ValueFloat * MosaicEyeController.Visible);
			RestartButton.OnUpdate (elapse);
			CloseButton.OnUpdate (elapse);
			MoneyPanelGui.OnUpdate (elapse);
			StarPanelGui.OnUpdate (elapse);
			foreach (var gui in BonusGui.Values) {
				gui.OnUpdate (elapse);
			}
			foreach (var pair in ColorButton) {
				pair.OnUpdate (elapse);
			}
		}

		public void SetChestVisible (bool visible)
		{
			MoneyPanelGui.SetActive (visible);
		}

		public void SetButtonCount (int count)
		{
			ColorCount = count;
			// Turns the plain count into a slot index, so that the buttons before it stay active
			// and the rest are turned off.
			var maxCount = ColorButton.SetInfo.FromInternalIndex (count);
			foreach (var pair in ColorButton.TraverseWithIndex()) {
				var value = pair.Index < maxCount;
				pair.Object.SetActive (value);
			}
			// With count 3, buttons 0 to 2 are active and button 2 is moved to ColorButtonCenterX,
			// below the pair above it. An even count, including 0, leaves the positions alone.
			if ((count % 2) == 1) {
				var last = maxCount.Plus (-1);
				var position = ColorButton [last].GetVirtualPosition ();
				position.x = ColorButtonCenterX;
				ColorButton [last].SetVirtualPosition (position);
			}
		}

		public void SetButtonColor (Index1<LevelColorSlot> index, Index1<PaletteSlot> colorCrystal)
		{
			// The sprite is looked up by the panel-sprite name of the palette crystal, from the
			// sprites referenced on this panel's object.
			ColorButton.Get (index).SetSprite (SpriteReferenceMono.GetSprite (PathHelper.GetPanelSpriteName (colorCrystal)));
		}

		public void SetBonus (BonusType bonusType, BonusLevelType bonusLevelType)
		{
			// Life has no BonusGui entry. Its level is shown by turning on at most one of three
			// frames, and all three frames are off for any other level value.
			if (bonusType == BonusType.Life) {
				BonusLifeFrame1.SetActive (bonusLevelType == BonusLevelType.Level1);
				BonusLifeFrame2.SetActive (bonusLevelType == BonusLevelType.Level2);
				BonusLifeFrame3.SetActive (bonusLevelType == BonusLevelType.Level3);
			} else {
				// Any type other than Life must be a dictionary key here, or the indexer throws
				// KeyNotFoundException.
				BonusGui [bonusType].SetLevelType (bonusLevelType);
			}
		}

		public void SetBonus (BonusType bonusType, BonusState bonusState)
		{
			var bonusGui = BonusGui [bonusType];
			bonusGui.Set (bonusState);
		}

		public void SetMoney (int money, bool animateChest)
		{
			MoneyPanelGui.MoveTo (money);
			if (animateChest) {
				MoneyPanelGui.AnimateChest ();
			}
		}

		public void SetLife (int life)
		{
			// Any negative life blanks the counter, while 0 still shows "0".
			if (life < 0) {
				BonusLifeCount.SetText (string.Empty);
			} else {
				BonusLifeCount.SetText (life.ToString ());
			}
		}

		public void SelectBonus (BonusType bonusType)
		{
			// Exactly one bonus button is selected when the type is one of the four keys. Life or
			// Crate deselects all of them.
			foreach (var pair in BonusGui) {
				var value = pair.Key == bonusType;
				pair.Value.SetSelected (value);
			}
		}

		/// <summary>
		/// Keeps the current selected index, so switching back to a colour later starts from a
		/// fresh SwitchColorButton call.
		/// </summary>
		public void SwitchColorMonochrome ()
		{
			Monochrome = true;
			RefreshColorButtonSelection ();
			RefreshColorButtonAvailable ();
		}

		public void SwitchColorButton (Index1<LevelColorSlot> index)
		{
			Monochrome = false;
			SelectedColorButton = ColorButton.Get (index);
			SelectedColorButtonIndex = index;
			RefreshColorButtonSelection ();
			RefreshColorButtonAvailable ();
		}

		private void RefreshColorButtonSelection ()
		{
			foreach (var pair in ColorButton.TraverseWithIndex()) {
				if (Monochrome) {
					pair.Object.SetSelection (false);
				} else {
					var value = pair.Index == SelectedColorButtonIndex;
					pair.Object.SetSelection (value);
				}
			}
		}

		/// <summary>
		/// Buttons at or beyond ColorCount are not touched and keep whatever SetButtonCount left
		/// them as. In monochrome the counted buttons are hidden. Otherwise a button is available
		/// only if it is not completed, not the selected one, and the eye controller allows
		/// buttons.
		/// </summary>
		private void RefreshColorButtonAvailable ()
		{
			var maxCount = ColorButton.SetInfo.FromInternalIndex (ColorCount);
			foreach (var pair in ColorButton.TraverseWithIndex()) {
				if (pair.Index < maxCount) {
					var isSelected = pair.Index == SelectedColorButtonIndex;
					var isCompleted = pair.Object.Completed;
					if (Monochrome) {
						pair.Object.SetActive (false);
					} else {
						pair.Object.SetAvailable (!isCompleted && !isSelected && MosaicEyeController.ButtonsAvailable);
						pair.Object.SetActive (true);
					}
				}
			}
		}

		public void SetColorButtonComplete (Index1<LevelColorSlot> colorIndex, bool value)
		{
			ColorButton [colorIndex].SetCompletion (value);
		}

		public Vector3 GetChestGuiWorldPosition ()
		{
			return MoneyPanelGui.GetChestGuiWorldPosition ();
		}

		public Vector3 GetBonusGuiWorldPosition (BonusType bonusType)
		{
			switch (bonusType) {
			// Crate bonuses fly to the chest, and Life goes to the life widget. Every other type
			// must be one of the four dictionary keys.
			case BonusType.Crate:
				return MoneyPanelGui.GetChestGuiWorldPosition ();
			case BonusType.Life: {
					return BonusLife.GetWorldPosition ();
				}
			default:
				return BonusGui [bonusType].GetWorldPosition ();
			}
		}

		public void Hide ()
		{
			Visible.Set (false);
		}

		public void RefreshButtonsAvailable ()
		{
			RefreshColorButtonAvailable ();
		}

		public void SetStarCount (int starCount)
		{
			StarPanelGui.Set (starCount);
		}

		public void SetColorButtonFlash (Maybe<Index1<LevelColorSlot>> colorIndexMaybe)
		{
			foreach (var index in ColorButton.TraverseIndex()) {
				// With an empty Maybe no button flashes. Otherwise only the matching slot flashes,
				// and all others are turned off.
				if (colorIndexMaybe.IsJust && (colorIndexMaybe.Value == index)) {
					ColorButton [index].SetFlashEnable (true);
				} else {
					ColorButton [index].SetFlashEnable (false);
				}
			}
		}
	}
}
