/*
 * Turns game effect processes into render objects and carries out the visual and UI work those
 * renders call back into. GetFxProcessRender picks a render class from the runtime type of each
 * process, and most renders receive this controller so they can call methods such as RefreshCell,
 * SwitchColor or ShowQuestion. The methods read shared level state from LevelData, LevelProgress
 * and SettingsManager, and pass the visible work to the grid manager, the GUI panels, the light
 * and the sound manager. SetMosaicController must be called before any method that binds the
 * mosaic controller's callbacks, that is, ShowQuestionPreDialog and QuestionResultMessage. Execute
 * is not supported, so processes only take effect through their renders.
 */
using UnityEngine;

namespace GameLogic
{
    public class MosaicFxController : FxController, IMosaicFxController, IFireworkFxController
	{
        /// <summary>
        /// Shared random source used both for the fireworks spawn position and for the question
        /// answer permutation.
        /// </summary>
        private readonly System.Random Random;
        private readonly IStateMachineShowDialoguePanel StateMachine;
        private readonly PaletteData PaletteData;
        private readonly DataBaseLib.DataBase DataBase;
        private readonly SettingsManager SettingsManager;
        private readonly LevelData LevelData;
        private readonly LevelProgress LevelProgress;

        private readonly GameObjectGui FxPanel;
        private readonly MosaicRightPanelGui MosaicRightPanelGui;
        private readonly MosaicTopPanelGui MosaicTopPanelGui;
        private readonly MosaicSceneHierarchy MosaicSceneHierarchy;
        private readonly MosaicEyeController MosaicEyeController;
        private readonly MosaicGridManager MosaicGridManager;
        private readonly TargetManager TargetManager;
        private readonly LightController LightController;
        private readonly LoseResultPanelGui LoseResultPanelGui;
        private readonly WinResultPanelGui WinResultPanelGui;
        private readonly MosaicMessagePanelGui MosaicMessagePanelGui;
        private readonly QuestionPanelGui QuestionPanelGui;
        private readonly ZtmlPanelGui ZtmlPanel;

        /// <summary>
        /// Not readonly because it is supplied after construction through SetMosaicController.
        /// Until then it is null, so the question dialogue methods that bind its callbacks must not
        /// run before it is set.
        /// </summary>
        private IMosaicController MosaicController;

        public MosaicFxController(GameObjectGui fxPanel, 
            System.Random random, IStateMachineShowDialoguePanel stateMachine, 
            PaletteData paletteData, DataBaseLib.DataBase dataBase, 
            SettingsManager settingsManager, LevelData levelData, LevelProgress levelProgress,
            MosaicSceneHierarchy mosaicSceneHierarchy,
            MosaicEyeController mosaicEyeController,
            MosaicRightPanelGui mosaicRightPanelGui,
            MosaicTopPanelGui mosaicTopPanelGui,
            MosaicGridManager mosaicGridManager,
            TargetManager targetManager,
            LightController lightController,
            LoseResultPanelGui loseResultPanelGui,
            WinResultPanelGui winResultPanelGui,
            MosaicMessagePanelGui mosaicMessagePanelGui,
            QuestionPanelGui questionPanelGui,
            ZtmlPanelGui ztmlPanel)
        {
            this.Random = random;
            this.StateMachine = stateMachine;
            this.PaletteData = paletteData;
            this.DataBase = dataBase;
            this.SettingsManager = settingsManager;
            this.LevelData = levelData;
            this.LevelProgress = levelProgress;
            this.FxPanel = fxPanel;
            this.MosaicRightPanelGui = mosaicRightPanelGui;
            this.MosaicTopPanelGui = mosaicTopPanelGui;
            this.MosaicSceneHierarchy = mosaicSceneHierarchy;
            this.MosaicEyeController = mosaicEyeController;
            this.MosaicGridManager = mosaicGridManager;
            this.TargetManager = targetManager;
            this.LightController = lightController;
            this.LoseResultPanelGui = loseResultPanelGui;
            this.WinResultPanelGui = winResultPanelGui;
            this.MosaicMessagePanelGui = mosaicMessagePanelGui;
            this.QuestionPanelGui = questionPanelGui;
            this.ZtmlPanel = ztmlPanel;
        }

        /// <summary>
        /// Must be called before ShowQuestionPreDialog or QuestionResultMessage, because both build
        /// callbacks from this reference.
        /// </summary>
        public void SetMosaicController(IMosaicController mosaicController)
        {
            this.MosaicController = mosaicController;
        }

		/// <summary>
		/// Processes are never executed here directly; every effect goes through the render
		/// returned by GetFxProcessRender.
		/// </summary>
		public override void Execute(FxProcess fxProcess)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// The type checks run in order and the first match wins, so a subclass placed after its
		/// base type would be caught by the base branch. A type with no branch throws. A null
		/// process matches no branch and fails at the GetType call in the final throw.
		/// </summary>
		public override FxProcessRender GetFxProcessRender(FxProcess fxProcess)
		{
            if (fxProcess is EmptyFxProcess)
            {
                return new EmptyFxProcessRender(this, fxProcess as EmptyFxProcess);
            }
            else if (fxProcess is QuestionResultMessageFxProcess)
            {
                var state = fxProcess as QuestionResultMessageFxProcess;
                return new QuestionResultMessageFxProcessRender(this, state);
            }
            else if (fxProcess is QuestionResultFxProcess)
            {
                var state = fxProcess as QuestionResultFxProcess;
                return new QuestionResultFxProcessRender(this, state);
            }
            else if (fxProcess is QuestionSetButtonSelectedFxProcess)
            {
                var state = fxProcess as QuestionSetButtonSelectedFxProcess;
                return new QuestionSetButtonSelectedFxProcessRender(this, state);
            }
            else if (fxProcess is QuestionSetButtonStateFxProcess)
            {
                var state = fxProcess as QuestionSetButtonStateFxProcess;
                return new QuestionSetButtonStateFxProcessRender(this, state);
            }
            else if (fxProcess is ShowQuestionFxProcess)
            {
                var state = fxProcess as ShowQuestionFxProcess;
                return new ShowQuestionFxProcessRender(this, state);
            }
            else if (fxProcess is ShowQuestionPreDialogFxProcess)
            {
                var state = fxProcess as ShowQuestionPreDialogFxProcess;
                return new ShowQuestionPreDialogFxProcessRender(this, state);
            }
            else if (fxProcess is HideQuestionFxProcess)
            {
                var state = fxProcess as HideQuestionFxProcess;
                return new HideQuestionFxProcessRender(this, state);
            }
            else if (fxProcess is MosaicSetStarCountFxProcess)
            {
                var state = fxProcess as MosaicSetStarCountFxProcess;
                return new MosaicSetStarCountFxProcessRender(this, state);
            }
            else if (fxProcess is MosaicSetStateFxProcess)
            {
                var state = fxProcess as MosaicSetStateFxProcess;
                return new MosaicSetStateFxProcessRender(this, state);
            }
            else if (fxProcess is RestartMosaicFxProcess)
            {
                var state = fxProcess as RestartMosaicFxProcess;
                return new RestartMosaicFxProcessRender(this, state);
            }
            else if (fxProcess is StartMosaicFxProcess)
            {
                var state = fxProcess as StartMosaicFxProcess;
                return new StartMosaicFxProcessRender(this, state);
            }
            else if (fxProcess is ShowMessageFxProcess)
            {
                var state = fxProcess as ShowMessageFxProcess;
                return new ShowMessageFxProcessRender(this, state);
            }
            else if (fxProcess is FireworksFxProcess)
            {
                var state = fxProcess as FireworksFxProcess;
                return new FireworksFxProcessRender(this, state);
            }
            else if (fxProcess is PlayMusicFxProcess)
            {
                var state = fxProcess as PlayMusicFxProcess;
                return new PlayMusicFxProcessRender(this, state);
            }
            else if (fxProcess is ShowGridResultFxProcess)
            {
                var state = fxProcess as ShowGridResultFxProcess;
                return new ShowGridResultFxProcessRender(this, state);
            }
            else if (fxProcess is FigureCompleteFxProcess)
            {
                var state = fxProcess as FigureCompleteFxProcess;
                return new FigureCompleteFxProcessRender(this, state);
            }
            else if (fxProcess is GroupCompleteFxProcess)
            {
                var state = fxProcess as GroupCompleteFxProcess;
                return new GroupCompleteFxProcessRender(this, state);
            }
            else if (fxProcess is GameWinFxProcess)
            {
                var state = fxProcess as GameWinFxProcess;
                return new GameWinFxProcessRender(this, state);
            }
            else if (fxProcess is GameLoseFxProcess)
            {
                var state = fxProcess as GameLoseFxProcess;
                return new GameLoseFxProcessRender(this, state);
            }
            else if (fxProcess is ShowCellFxProcess)
            {
                var state = fxProcess as ShowCellFxProcess;
                
                // Reads the variant for this cell before advancing the stored setting, so
                // consecutive cells cycle through four variants. For example, a stored 3 gives
                // this render 3 and stores Mod(4, 4), which is 0, for the next cell. The counter
                // lives in settings, so it carries on between calls.
                int renderTileShowGridVariantIndex = this.SettingsManager.ShowGridVariantIndex.Value;
                this.SettingsManager.ShowGridVariantIndex.Value = Utils.Helper.Mod(this.SettingsManager.ShowGridVariantIndex.Value + 1, 4);

                return new ShowCellFxProcessRender(renderTileShowGridVariantIndex, this.LevelData.LevelGrid, this, state);
            }
            else if (fxProcess is ShowGridFxProcess)
            {
                var state = fxProcess as ShowGridFxProcess;
                return new ShowGridFxProcessRender(this, state);
            }
            else if (fxProcess is RefreshCellFxProcess)
            {
                var state = fxProcess as RefreshCellFxProcess;
                return new RefreshCellFxProcessRender(this, state);
            }
            else if (fxProcess is RefreshPanelFxProcess)
            {
                var state = fxProcess as RefreshPanelFxProcess;
                return new RefreshPanelFxProcessRender(this, state);
            }
            else if (fxProcess is RefreshBonusFxProcess)
            {
                var state = fxProcess as RefreshBonusFxProcess;
                return new RefreshBonusFxProcessRender(this, state);
            }
            else if (fxProcess is PickBonusFxProcess)
            {
                var state = fxProcess as PickBonusFxProcess;

                // The cell position in the bonus layer is one end of the flight. The other end is
                // the chest GUI for chests or the matching bonus button otherwise, converted from
                // world space into the grid's local space so that both points share one frame.
                var dstPos = GridHelper.ToVector3Local(state.CellCoord, GridHelper.LayerBonus);
                Vector3 position;
                if (state.BonusType == DataBaseLib.BonusType.Chest)
                {
                    position = this.MosaicSceneHierarchy.WorldPositionToLocalPosition(this.MosaicRightPanelGui.GetChestGuiWorldPosition());
                    return new PickBonusFxProcessRender(this.MosaicSceneHierarchy.GridGameObject, dstPos, position, state);
                }
                else
                {
                    position = this.MosaicSceneHierarchy.WorldPositionToLocalPosition(this.MosaicRightPanelGui.GetBonusGuiWorldPosition(state.BonusType));
                    return new PickBonusFxProcessRender(this.MosaicSceneHierarchy.GridGameObject, dstPos, position, state);
                }
            }
            else if (fxProcess is TimeoutFxProcess)
            {
                var state = fxProcess as TimeoutFxProcess;
                // This is the only render built without a reference to this controller; it gets
                // only the process.
                return new TimeoutFxProcessRender(state);
            }
            else if (fxProcess is UseEyeBonusFxProcess)
            {
                var state = fxProcess as UseEyeBonusFxProcess;

                // The source is the Eye bonus button, converted into grid-local space. The
                // destination is the target cell in the bonus layer, so the effect travels from
                // the panel to the grid.
                var srcPos = this.MosaicSceneHierarchy.WorldPositionToLocalPosition(this.MosaicRightPanelGui.GetBonusGuiWorldPosition(DataBaseLib.BonusType.Eye));
                var dstPos = GridHelper.ToVector3Local(state.CellCoord, GridHelper.LayerBonus);

                return new UseEyeBonusFxProcessRender(this.MosaicSceneHierarchy.GridGameObject, srcPos, dstPos, state);
            }
            else if (fxProcess is BlastMoveFxProcess)
            {
                var state = fxProcess as BlastMoveFxProcess;
                return new BlastMoveFxProcessRender(this, state);
            }
            else if (fxProcess is RefreshBonusSelectionFxProcess)
            {
                var state = fxProcess as RefreshBonusSelectionFxProcess;
                return new RefreshBonusSelectionFxProcessRender(this, state);
            }
            else if (fxProcess is ColorCompleteFxProcess)
            {
                var state = fxProcess as ColorCompleteFxProcess;
                return new ColorCompleteFxProcessRender(this, state);
            }
            else if (fxProcess is SwitchColorFxProcess)
            {
                var state = fxProcess as SwitchColorFxProcess;
                return new SwitchColorFxProcessRender(this, state);
            }
            else if (fxProcess is AddWaveFxProcess)
            {
                var state = fxProcess as AddWaveFxProcess;
                return new AddWaveFxProcessRender(this, state);
            }
            else if (fxProcess is AddGridShakeFxProcess)
            {
                var state = fxProcess as AddGridShakeFxProcess;
                return new AddGridShakeFxProcessRender(this, state);
            }
            else if (fxProcess is AddExplosionFxProcess)
            {
                var state = fxProcess as AddExplosionFxProcess;
                return new AddExplosionFxProcessRender(this, state);
            }
            else if (fxProcess is AddElectroFxProcess)
            {
                var state = fxProcess as AddElectroFxProcess;
                return new AddElectroFxProcessRender(this, state);
            }
            else if (fxProcess is SetColorButtonFlashFxProcess)
            {
                var state = fxProcess as SetColorButtonFlashFxProcess;
                return new SetColorButtonFlashFxProcessRender(this, state);
            }
            else
            {
                // Any process type without a branch above ends up here. Adding a new process type
                // needs a new branch.
                throw new System.Exception(string.Format("Unknown stateFxProcess type '{0}'", fxProcess.GetType()));
            }
		}

		/// <summary>
		/// Sets the button count first, then colors each button from its crystal index and applies
		/// the completion flag from the progress entry with the same index. This relies on
		/// ColorProgressList having an entry for every index of ColorCrystalArray. Bonuses are
		/// refreshed last.
		/// </summary>
		public void RefreshAll()
		{
            this.MosaicRightPanelGui.SetButtonCount(this.LevelData.ColorUsedCount);

            foreach (var index in this.LevelData.ColorCrystalArray.TraverseIndex())
            {
                var colorIndex = this.LevelData.ColorCrystalArray.Get(index);
                this.MosaicRightPanelGui.SetButtonColor(index, colorIndex);
                var completion = this.LevelProgress.ColorProgressList[index].Completed;
                this.SetColorCompletion(index, completion);
            }

            RefreshAllBonus();
        }

		/// <summary>
		/// Pushes each stored bonus state and its level type to the right panel. The life bonus
		/// level, the money count and the life count are then set with animate false, so a full
		/// refresh jumps straight to the values.
		/// </summary>
		public void RefreshAllBonus()
		{
            foreach (var state in this.LevelProgress.BonusState)
            {
                this.RefreshBonus(state.Key, state.Value);
                this.MosaicRightPanelGui.SetBonus(state.Key, state.Value.BonusLevelType);
            }
            this.MosaicRightPanelGui.SetBonus(DataBaseLib.BonusType.Full, this.LevelProgress.LifeBonusLevelType);
            RefreshPanel(DataBaseLib.BonusType.Chest, this.LevelProgress.Money, false);
            RefreshPanel(DataBaseLib.BonusType.Full, this.LevelProgress.Life, false);
        }

        /// <summary>
        /// Only Chest, which means money, and Full, which means life, have counters. Any other
        /// bonus type throws ImpossibleCaseException.
        /// </summary>
        public void RefreshPanel(DataBaseLib.BonusType bonusType, int value, bool animate)
        {
            switch (bonusType)
            {
                case DataBaseLib.BonusType.Chest:
                    {
                        this.MosaicRightPanelGui.SetMoney(value, animate);
                        break;
                    }
                case DataBaseLib.BonusType.Full:
                    {
                        this.MosaicRightPanelGui.SetLife(value);
                        break;
                    }
                default:
                    {
                        throw new Utils.ImpossibleCaseException();
                    }
            }
        }

        public void RefreshBonus(DataBaseLib.BonusType bonusType, BonusState bonusState)
        {
            this.MosaicRightPanelGui.SetBonus(bonusType, bonusState);
        }

		public void RefreshCell(Index2<LevelGrid> cell, bool animation, bool playSound)
		{
            this.MosaicGridManager.RefreshCell(cell, animation, playSound);
		}

		public BlastMoveFxObject BlastMove(Index2<LevelGrid> oldCellCoord, Index2<LevelGrid> newCellCoord, bool dot, Vector3 blastVector)
		{
			return this.MosaicGridManager.BlastMove(oldCellCoord, newCellCoord, dot, blastVector);
		}

        /// <summary>
        /// In monochrome levels the button is always shown as not complete, whatever the progress
        /// value.
        /// </summary>
        public void SetColorCompletion(Index1<LevelColorSlot> colorIndex, bool value)
        {
            if (this.LevelProgress.IsMonochrome())
            {
                this.MosaicRightPanelGui.SetColorButtonComplete(colorIndex, false);
            }
            else
            {
                this.MosaicRightPanelGui.SetColorButtonComplete(colorIndex, value);
            }
        }

        /// <param name="colorIndex">The button index that just selected. For example 0, 1, 2, ... 5</param>
		public void SwitchColor(Index1<LevelColorSlot> colorIndex, bool clearGrid)
		{
            // Monochrome levels use a single switch visual instead of highlighting the button by
            // index. clearGrid chooses between clearing the grid render and only refreshing the
            // color progress. The light is then tinted with the palette color of the crystal
            // behind the selected button; for example, button 2 maps through ColorCrystalArray to
            // a palette index, and that color goes to the light.
            if (this.LevelProgress.IsMonochrome())
            {
                this.MosaicRightPanelGui.SwitchColorMonochrome();
            }
            else
            {
                this.MosaicRightPanelGui.SwitchColorButton(colorIndex);
            }
            
            if (clearGrid)
            {
                this.MosaicGridManager.RefreshClear();
            }
            else
            {
                this.MosaicGridManager.RefreshColorProgressRender();
            }
            
            var colorCrystalIndex = this.LevelData.ColorCrystalArray.Get(colorIndex); // from button index determine the crystal color index
            var color = PaletteData.GetColor(colorCrystalIndex);
            this.LightController.SetColor(color);
        }

        public void AddWave(Index2<LevelGrid> cellCoord, float amplitude, PositionModificatorType positionModificatorType)
        {
            this.MosaicGridManager.AddWave(cellCoord, amplitude, positionModificatorType);
        }

		public void AddGridShake()
		{
            this.MosaicGridManager.AddGridShake();
        }

		public void ShowGrid()
		{
            this.MosaicGridManager.ShowGrid();
        }

		public void ShowText(DataBaseLib.LocalizedTextType localizedTextType)
		{
            // The theme is read from settings on each call, so a theme change takes effect the
            // next time a message is shown.
            this.MosaicMessagePanelGui.SetTheme(this.SettingsManager.DarkTheme.Value);

			this.MosaicMessagePanelGui.Show(localizedTextType);
            
            this.MosaicGridManager.ShowLineSpecular(); // необходимо для компенсации затенения grid-а
        }

        /// <summary>
        /// The text is looked up by key in the database and shown in the state machine's small
        /// message panel, with no close callback.
        /// </summary>
        public void ShowMessage(DataBaseLib.LocalizedTextType localizedTextType)
        {
            StateMachine.ShowMessagePanel(DataBase.GetLocalizedText(localizedTextType), MessagePanelGui.PanelSize.Small);
        }

        /// <summary>
        /// The overload without arguments does nothing.
        /// </summary>
        public void ShowMessage()
        {
        }

        /// <summary>
        /// The lose panel appears together with the Ztml overlay; Restart hides both again.
        /// </summary>
        public void ShowGameLose()
        {
            this.LoseResultPanelGui.SetVisible(true);
            this.ZtmlPanel.SetVisible(true, false);
        }

        public void ShowGameWin(int star, int moneyStart, int moneyEnd, bool showMoney)
        {
            this.WinResultPanelGui.Show(star, moneyStart, moneyEnd, showMoney);
        }

		/// <summary>
		/// The right panel is hidden before the grid shows its result for the given phase.
		/// </summary>
		public void ShowGridResult(int phase)
		{
            this.MosaicRightPanelGui.Hide();
			this.MosaicGridManager.ShowResult(phase);
        }

		public void ShowCell(Index2<LevelGrid> cellCoord, Vector2 shift, float timeout)
		{
            this.MosaicGridManager.ShowEmptyCell(cellCoord, shift, timeout);
        }

		public FigureFxObject SetFigureCompletion(FigureProgress figureProgress)
		{
			return this.MosaicGridManager.SetFigureCompletion(figureProgress);
        }

		public IFxObject SetGroupCompletion(GroupProgress groupProgress)
		{
			return this.MosaicGridManager.SetGroupCompletion(groupProgress);
        }

		public void RemoveGroupCompletion(GroupProgress groupProgress)
		{
            this.MosaicGridManager.RemoveGroupCompletion(groupProgress);
        }

		public IFxObject AddExplosion(Index2<LevelGrid> cellCoord, ExplosionType explosionType)
		{
            // The explosion is placed at the cell in the explosion layer and parented to the grid
            // object, so it moves with the grid.
            var position = GridHelper.ToVector3Local(cellCoord, GridHelper.LayerExplosion);
            return F3DHelper.CreateExplosion(explosionType, position, this.MosaicSceneHierarchy.GridGameObject);
        }

		public IFxObject AddElectro(Index2<LevelGrid> cellCoord1, Index2<LevelGrid> cellCoord2)
		{
            // The beam instance is parented to the grid and placed at the first cell. Each line
            // renderer in it runs from zero to the offset between the two cells, and the flare
            // child is moved to that offset, so the beam ends on the second cell. For example,
            // cell positions (1, 2, 4.2) and (3, 2, 4.2) give an offset of (2, 0, 0).
            var f3dFxObject = new F3DFxObject("Forge3d/lightning_gun_beam_instance");
            f3dFxObject.GameObject.transform.SetParent(this.MosaicSceneHierarchy.GridGameObject.transform);

            var position1 = GridHelper.ToVector3Local(cellCoord1, 4.2f);
			var position2 = GridHelper.ToVector3Local(cellCoord2, 4.2f);

            var position12 = position2 - position1;

            f3dFxObject.GameObject.transform.localPosition = position1;

            f3dFxObject.GameObject.transform.localScale = RenderHelper.FloatToScale(1f);

            foreach (var lineRenderer in f3dFxObject.GameObject.GetComponentsInChildren<LineRenderer>())
            {
                lineRenderer.SetPosition(0, Vector3.zero);
                lineRenderer.SetPosition(1, position12);
            }

            RenderHelper.GetChild(f3dFxObject.GameObject, "lightning_gun_flare").transform.localPosition = position12;

            return f3dFxObject;
        }

        /// <summary>
        /// First-time setup: refreshes the panel, builds the group render, then selects the stored
        /// color with clearGrid true so the grid starts cleared.
        /// </summary>
        public void Start()
        {
            this.RefreshAll();
            this.MosaicGridManager.GenerateGroupRender();
            this.SwitchColor(this.LevelProgress.SelectedColorIndex, true);
        }

        /// <summary>
        /// Unlike Start, also refreshes every cell and switches color without clearing. It then
        /// hides the lose panel and overlay that ShowGameLose opened.
        /// </summary>
        public void Restart()
        {
            this.RefreshAll();
            this.MosaicGridManager.GenerateGroupRender();
            this.MosaicGridManager.RefreshCells();
            this.SwitchColor(this.LevelProgress.SelectedColorIndex, false);
            this.LoseResultPanelGui.SetVisible(false);
            this.ZtmlPanel.SetVisible(false, false);
        }

        public IFxObject Fireworks(int type)
        {
            // Each coordinate is a random fraction mapped onto a range: x spans -10 to 10 and y
            // spans -7 to 7, with z at 0, relative to the center object. A fraction of 0.5 on both
            // axes gives the center.
            var position = new Vector3(Utils.Helper.Interpolate(this.Random.NextDouble(), -10f, 10f), Utils.Helper.Interpolate(this.Random.NextDouble(), -7f, 7f), 0f);
            return F3DHelper.CreateFireworks(type, this.MosaicSceneHierarchy.CenterGameObject, position);
        }

        public void SetState(LevelProgress.StateType state)
        {
            // The eye controller's state is set first because the availability refreshes that
            // follow read it; the grid canvas, for example, takes its mode button availability
            // from MosaicEyeController.ButtonsAvailable.
            this.MosaicEyeController.SetState(state);

            this.MosaicRightPanelGui.RefreshButtonsAvailable();

            this.MosaicGridManager.MosaicGridCanvas.RefreshButtonAvaibale();
        }

        public void ShowQuestionPreDialog()
        {
            // Binds the OK and Cancel callbacks of the mosaic controller, so SetMosaicController
            // must have run before this.
            this.StateMachine.ShowDialoguePanel(DataBase.GetLocalizedText(DataBaseLib.LocalizedTextType.Tip_QuestionPreDialog)
                , new System.Action(this.MosaicController.OnQuestionPreDialogOk)
                , new System.Action(this.MosaicController.OnQuestionPreDialogCancel));
        }

        public void ShowQuestion(QuestionNumber questionNumber)
        {
            // The question is found by its level index and question index in the database. The
            // answer permutation is generated from the shared random source before the text is set
            // and the panel is shown with the overlay.
            var levelTable = DataBaseHelper.GetLevel(this.DataBase, questionNumber.LevelIndex);
            var questionTable = DataBaseHelper.GetQuestion(levelTable, questionNumber.QuestionIndex);
            this.QuestionPanelGui.GeneratePermutation(this.Random);
            this.QuestionPanelGui.SetText(questionTable);
            this.QuestionPanelGui.Show();
            this.ZtmlPanel.SetVisible(true, false);
        }

        public void HideQuestion()
        {
            // Hides the panel and overlay, and stops all four question sounds so none of them
            // keeps playing after the question closes.
            this.QuestionPanelGui.Hide();
            this.ZtmlPanel.SetVisible(false, false);
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_push_circle);
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_choose_answer);
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_question_good);
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_question_bad);
        }

        public void QuestionSetButtonSelected(Index1<AnswerSet> answerIndex, bool selected)
        {
            this.QuestionPanelGui.SetButtonSelected(answerIndex, selected);
            // Stops the choose-answer sound whenever a button's selection changes.
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_choose_answer);
        }

        public void QuestionSetButtonState(Index1<AnswerSet> answerIndex, AnswerGui.StateType answerStateType)
        {
            this.QuestionPanelGui.SetButtonState(answerIndex, answerStateType);
        }

        public void QuestionResult(bool ok)
        {
            // The push and choose sounds are stopped before the good or bad result sound starts,
            // so the result sound does not overlap them.
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_push_circle);
            SoundManager.Instance.StopAndDespawn(DataBaseLib.SoundType.Sound_choose_answer);

            if (ok)
            {
                SoundManager.Instance.Play(DataBaseLib.SoundType.Sound_question_good);
            }
            else
            {
                SoundManager.Instance.Play(DataBaseLib.SoundType.Sound_question_bad);
            }
        }

        public void QuestionResultMessage(bool ok)
        {
            // The message text and the close callback both depend on the result, so closing the
            // panel reports a good or a bad outcome to the mosaic controller.
            if (ok)
            {
                this.StateMachine.ShowMessagePanel(this.DataBase.GetLocalizedText(DataBaseLib.LocalizedTextType.Tip_QuestionResultOk), MessagePanelGui.PanelSize.Small, this.MosaicController.OnQuestionGoodResultClose);
            }
            else
            {
                this.StateMachine.ShowMessagePanel(this.DataBase.GetLocalizedText(DataBaseLib.LocalizedTextType.Tip_QuestionResultBad), MessagePanelGui.PanelSize.Small, this.MosaicController.OnQuestionBadResultClose);
            }
        }

        public void SetStarCount(int starCount)
        {
            this.MosaicRightPanelGui.SetStarCount(starCount);
        }

        public void SetColorButtonFlash(Maybe<Index1<LevelColorSlot>> colorIndexMaybe)
        {
            this.MosaicRightPanelGui.SetColorButtonFlash(colorIndexMaybe);
        }

        public void SelectBonus(DataBaseLib.BonusType selectedBonusType)
        {
            // Empty hides the top tip panel. Compass shows the compass tip, and any other bonus
            // type shows the trowel tip. The right panel's selection is updated in every case.
            if (selectedBonusType == DataBaseLib.BonusType.Empty)
            {
                this.MosaicTopPanelGui.Hide();
            }
            else
            {
                var textType = (selectedBonusType == DataBaseLib.BonusType.Compass) ? (DataBaseLib.LocalizedTextType.Tip_CompassText) : (DataBaseLib.LocalizedTextType.Tip_TrowelText);
                this.MosaicTopPanelGui.Show(textType);
            }

            this.MosaicRightPanelGui.SelectBonus(selectedBonusType);
        }

        public void HideAllExectPicture()
        {
            // Hiding only happens while the eye controller is in the Gameplay state; in any other
            // state the call does nothing.
            if (this.MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay)
            {
                this.MosaicEyeController.SetVisible(false);
                this.MosaicGridManager.HideAllExectPicture();
            }
        }

        public void ShowAll()
        {
            this.MosaicEyeController.SetVisible(true);
            this.MosaicGridManager.ShowAll();
        }

        public void RefreshMosaicMode()
        {
            this.MosaicGridManager.MosaicGridCanvas.SetMode(this.LevelProgress.ClickMode);
        }

        /// <summary>
        /// Looks up the stored state of the selected bonus, so LevelProgress.BonusState must hold
        /// an entry for that type. The target markers and the grid shake both get the same cell
        /// list, built from the bonus type and its level. Empty instead hides the markers and
        /// resets the shake.
        /// </summary>
        public void SetShakedCell(DataBaseLib.BonusType selectedBonusType, Index2<LevelGrid> cellCoord)
        {
            if (selectedBonusType != DataBaseLib.BonusType.Empty)
            {
                this.TargetManager.Show(cellCoord, GameplayHelper.GetBonusCellList(selectedBonusType, this.LevelProgress.BonusState[selectedBonusType].BonusLevelType));
                this.MosaicGridManager.SetShakedCell(cellCoord, GameplayHelper.GetBonusCellList(selectedBonusType, this.LevelProgress.BonusState[selectedBonusType].BonusLevelType));
            }
            else
            {
                this.TargetManager.Hide();
                this.MosaicGridManager.ResetShakedCell();
            }
        }
    }
}
