/*
 * Settings panel that wires its child widgets to an external IListener and keeps them in step with
 * SettingsManager. The constructor finds every child by name and shows only the buttons for the
 * given state type. SetListener must be called before the panel is used, because the slider
 * release handlers report through the stored listener. While a slider is dragged, the volume goes
 * straight to SoundManager. Only on release is the final value passed to the listener, which is
 * left to persist it. The Refresh methods copy current settings, language and theme into the
 * visuals, and OnUpdate forwards the frame time to each interactive child.
 */
using System.Diagnostics.CodeAnalysis;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public class SettingsWindowPanelGui : WindowPanelGui
	{
		public interface IListener
		{
			void OnSettingsOkButtonClick();
			void OnSettingsSetSoundVolume(float volume);
			void OnSettingsSetMusicVolume(float volume);
			void OnChangeFullscreen(bool fullscreen);
			void OnChangeCustomCursor(bool customCursor);
			void OnChangeDarkTheme(bool darkTheme);
			void OnSettingsDifficultyButtonClick();
			void OnSettingsInstructionButtonClick();
			void OnSettingsSkipButtonClick();
			void OnSettingsMainMenuButtonClick();
			void OnSettingsBackButtonClick();

			void OnLanguageButtonClick();
			void OnCrystallButtonClick();
			void OnDotButtonClick();
		}

		public enum StateType
		{
			MainMenu,
			Mosaic,
		}

		/// <summary>
		/// Virtual-coordinate range of the slider button track, mapped onto the 0..1 slide
		/// position; for example, a slide position of 0.5 puts the button at 500.
		/// </summary>
		private const int SliderMinValue = 90;
		private const int SliderMaxValue = 910;
		private readonly ApplicationConfig ApplicationConfig;

		private readonly AssetBundleManager AssetBundleManager;
		private readonly SettingsManager SettingsManager;
		private readonly SoundManager SoundManager;

		private readonly ResourceReferenceManager ResourceReferenceManager;
		private readonly TooltipAnimButtonGui OkButton;
		private readonly SliderGui SoundSliderGui;
		private readonly SliderGui MusicSliderGui;
		private readonly TextGui SoundCaption;
		private readonly TextGui MusicCaption;
		private readonly CheckboxGui FullscreenCheckbox;
		private readonly CheckboxGui CustomCursorCheckbox;
		private readonly CheckboxGui DarkThemeCheckbox;
		private readonly GameObjectGui CaptionFrame;
		private readonly TextGui Caption;
		private readonly TooltipAnimButtonGui DifficultyButton;
		private readonly TooltipAnimButtonGui InstructionButton;
		private readonly TooltipAnimButtonGui SkipButton;
		private readonly TooltipAnimButtonGui MainMenuButton;
		private readonly TooltipAnimButtonGui BackButton;
		private readonly AnimButtonGui LanguageButton;
		private readonly AnimButtonGui CrystalButton;
		private readonly AnimButtonGui DotButton;
		private readonly ImageGui LanguageFlag; 
		private readonly ImageGui CrystalImage;
		private readonly ImageGui CellImage;
		private readonly ImageGui DotImage;

		private readonly ILocalizer Localizer;
		private IListener Listener;
		/// <summary>
		/// Preview sound playing while the sound slider is dragged; null when none is playing.
		/// </summary>
		private AudioSourceInfo Sound;

		public SettingsWindowPanelGui(StateType stateType,
		                              IStateMachineShowTooltipPanel stateMachine,
		                              AssetBundleManager assetBundleManager,
		                              ApplicationConfig applicationConfig,
		                              SettingsManager settingsManager,
		                              ILocalizer localizer,
		                              ResourceReferenceManager resourceReferenceManager,
		                              GameObject gameObject)
			: base(gameObject)
		{
			ApplicationConfig = applicationConfig;
			AssetBundleManager = assetBundleManager;
			SettingsManager = settingsManager;
			Localizer = localizer;
			SoundManager = SoundManager.Instance;
			ResourceReferenceManager = resourceReferenceManager;

			OkButton = new TooltipAnimButtonGui(LocalizedTextType.Ok, stateMachine, GetChild("OkButton"));
			SoundSliderGui = new SliderGui(SliderMinValue, SliderMaxValue, SliderController.SliderControllerType.Horisontal, GetChild("SoundSlider"));
			MusicSliderGui = new SliderGui(SliderMinValue, SliderMaxValue, SliderController.SliderControllerType.Horisontal, GetChild("MusicSlider"));
			SoundCaption = new TextGui(GetChild("SoundCaption"));
			MusicCaption = new TextGui(GetChild("MusicCaption"));
			FullscreenCheckbox = new CheckboxGui(GetChild("FullscreenCheckbox"), localizer, LocalizedTextType.Fullscreen);
			CustomCursorCheckbox = new CheckboxGui(GetChild("CustomCursorCheckbox"), localizer, LocalizedTextType.CustomCursor);
			DarkThemeCheckbox = new CheckboxGui(GetChild("DarkThemeCheckbox"), localizer, LocalizedTextType.DarkTheme);
			CaptionFrame = new GameObjectGui(GetChild("CaptionFrame"));
			Caption = new TextGui(CaptionFrame.GetChild("Caption"));
			DifficultyButton = new TooltipAnimButtonGui(LocalizedTextType.DifficultyTooltip, stateMachine, GetChild("DifficultyButton"));
			InstructionButton = new TooltipAnimButtonGui(LocalizedTextType.InstructionTooltip, stateMachine, GetChild("InstructionButton"));
			SkipButton = new TooltipAnimButtonGui(LocalizedTextType.SkipTooltip, stateMachine, GetChild("SkipButton"));
			MainMenuButton= new TooltipAnimButtonGui(LocalizedTextType.MainMenuTooltip, stateMachine, GetChild("MainMenuButton"));
			BackButton = new TooltipAnimButtonGui(LocalizedTextType.Ok, stateMachine, GetChild("BackButton"));
			LanguageButton = new AnimButtonGui(GetChild("LanguageButton"));
			CrystalButton = new AnimButtonGui(GetChild("CrystalButton"));
			DotButton = new AnimButtonGui(GetChild("DotButton"));
			LanguageFlag = new ImageGui(LanguageButton.GetChild("LanguageFlag"));
			CrystalImage = new ImageGui(CrystalButton.GetChild("CrystalImage"));
			CellImage = new ImageGui(DotButton.GetChild("CellImage"));
			DotImage = new ImageGui(DotButton.GetChild("DotImage"));

			// On mobile the fullscreen and cursor checkboxes are hidden and the panel height is
			// set to 1050 virtual units.
			if (PlatformHelper.IsMobile())
			{
				FullscreenCheckbox.SetActive(false);
				CustomCursorCheckbox.SetActive(false);

				var size = GetVirtualSize2();
				size.Y = 1050;
				SetSize(size);
			}

			// The main menu shows Ok and Instruction, and the mosaic state shows MainMenu, Back
			// and Skip; the Difficulty button stays in every state.
			SetActive(false);
			OkButton.SetActive(stateType == StateType.MainMenu);
			MainMenuButton.SetActive(stateType == StateType.Mosaic);
			BackButton.SetActive(stateType == StateType.Mosaic);
			SkipButton.SetActive(stateType == StateType.Mosaic);
			InstructionButton.SetActive(stateType == StateType.MainMenu);
		}

		public void RefreshLocalization()
		{
			Caption.SetText(Localizer.GetLocalizedText(LocalizedTextType.Settings));
			DifficultyButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.Difficulty));
			InstructionButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.Instruction));
			SkipButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.Skip));
			MainMenuButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.MainMenu));
			BackButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.Back));

			// Captions are fitted to a width of 80 so that long translations don't overflow.
			RenderHelper.SetTextFitWidth(SoundCaption, Localizer.GetLocalizedText(LocalizedTextType.SoundVolume), 80);
			RenderHelper.SetTextFitWidth(MusicCaption, Localizer.GetLocalizedText(LocalizedTextType.MusicVolume), 80);
			FullscreenCheckbox.RefreshLocalization();
			CustomCursorCheckbox.RefreshLocalization();
			DarkThemeCheckbox.RefreshLocalization();

			// Also reloads the flag, so a language change updates text and flag together.
			RefreshSelectedLanguage();
		}

		public void RefreshSelectedLanguage()
		{
			// The flag sprite is loaded from the asset bundle under the current language id.
			var sprite = AssetBundleManager.Load<Sprite>(AssetBundleManager.AssetType.LocalizationFlag, SettingsManager.LanguageId.Value, "flag");
			LanguageFlag.SetSprite(sprite);
			// The language button is hidden when only one language is configured, since there is
			// nothing to switch to.
			LanguageButton.SetActive(ApplicationConfig.UsedLanguageList.Count > 1);
		}

		public void RefreshSelectedCrystal()
		{
			var sprite = ResourceReferenceManager.GetCrystalSpriteName(SettingsManager.CurrentCrystalIndex,
				GameplayHelper.SettingsPaletIndex);
			CrystalImage.SetSprite(sprite);
		}

		public void RefreshSelectedDot()
		{
			// The dot sprite depends on the theme as well as the chosen dot index, so call this
			// again after a theme change.
			var sprite = ResourceReferenceManager.GetDotSpriteName(SettingsManager.CurrentDotIndex, SettingsManager.DarkTheme.Value);
			DotImage.SetSprite(sprite);
		}

		public void RefreshTheme()
		{
			var sprite = ResourceReferenceManager.GetCellEmptySpriteName(SettingsManager.DarkTheme.Value);
			CellImage.SetSprite(sprite);
		}

		/// <summary>
		/// Uses the passed managers rather than the stored fields; the fullscreen state is read
		/// from Unity's Screen, not from saved settings.
		/// </summary>
		public void RefreshButtonState(SettingsManager settingsManager, CursorManager cursorManager)
		{
			FullscreenCheckbox.SetSelected(Screen.fullScreen);
			CustomCursorCheckbox.SetSelected(cursorManager.UseCustomCursor);
			DarkThemeCheckbox.SetSelected(settingsManager.DarkTheme.Value);
		}

		public void SetListener(IListener listener)
		{
			// Stored for the slider release handlers, which call it directly.
			Listener = listener;

			LanguageButton.SetClickAction(listener.OnLanguageButtonClick, SoundType.Ok);
			CrystalButton.SetClickAction(listener.OnCrystallButtonClick, SoundType.Ok);
			DotButton.SetClickAction(listener.OnDotButtonClick, SoundType.Ok);
			OkButton.SetClickAction(listener.OnSettingsOkButtonClick, SoundType.Ok);
			// Sliders go through private handlers, which apply the volume live and notify the
			// listener only at the end of the drag.
			SoundSliderGui.SetDragAction(OnSoundStart, OnSoundProcess, OnSoundEnd);
			MusicSliderGui.SetDragAction(OnMusicStart, OnMusicProcess, OnMusicEnd);
			FullscreenCheckbox.SetListener(listener.OnChangeFullscreen);
			CustomCursorCheckbox.SetListener(listener.OnChangeCustomCursor);
			DarkThemeCheckbox.SetListener(listener.OnChangeDarkTheme);
			DifficultyButton.SetClickAction(listener.OnSettingsDifficultyButtonClick, SoundType.Ok);
			InstructionButton.SetClickAction(listener.OnSettingsInstructionButtonClick, SoundType.Ok);
			SkipButton.SetClickAction(listener.OnSettingsSkipButtonClick, SoundType.Ok);
			MainMenuButton.SetClickAction(listener.OnSettingsMainMenuButtonClick, SoundType.Ok);
			BackButton.SetClickAction(listener.OnSettingsBackButtonClick, SoundType.Ok);
		}

		private void OnMusicStart(float volume)
		{

		}

		private void OnMusicProcess(float volume)
		{
			SoundManager.SetMusicVolume(volume);
		}

		private void OnMusicEnd(float volume)
		{
			Listener.OnSettingsSetMusicVolume(volume);
		}

		private void OnSoundStart(float volume)
		{
			// The null check keeps a repeated drag start from playing a second overlapping
			// preview.
			if (Sound == null)
				Sound = SoundManager.Play(SoundType.SliderSound);
		}

		private void OnSoundProcess(float volume)
		{
			SoundManager.SetSoundVolume(volume);
		}

		private void OnSoundEnd(float volume)
		{
			// The listener receives only the final volume, while the sound manager already holds
			// each intermediate value.
			Listener.OnSettingsSetSoundVolume(volume);
			if (Sound != null)
				SoundManager.StopAndDespawn(Sound);
			
			// Cleared so that the next drag start can play a fresh preview.
			Sound = null;
		}

		public override void OnUpdate(float elapse)
		{
			// Only interactive children are updated; the captions and images need no per-frame
			// work.
			base.OnUpdate(elapse);

			LanguageButton.OnUpdate(elapse);
			CrystalButton.OnUpdate(elapse);
			DotButton.OnUpdate(elapse);
			FullscreenCheckbox.OnUpdate(elapse);
			CustomCursorCheckbox.OnUpdate(elapse);
			DarkThemeCheckbox.OnUpdate(elapse);
			OkButton.OnUpdate(elapse);
			SoundSliderGui.OnUpdate(elapse);
			MusicSliderGui.OnUpdate(elapse);
			DifficultyButton.OnUpdate(elapse);
			InstructionButton.OnUpdate(elapse);
			SkipButton.OnUpdate(elapse);
			MainMenuButton.OnUpdate(elapse);
			BackButton.OnUpdate(elapse);
		}

		public void RefreshSliderPosition()
		{
			// The slider setter clamps to 0..1 and moves the button, so stored volumes outside
			// that range are shown at the track ends.
			SoundSliderGui.SlidePosition = SettingsManager.SoundVolume.Value;
			MusicSliderGui.SlidePosition = SettingsManager.MusicVolume.Value;
		}
	}
}
