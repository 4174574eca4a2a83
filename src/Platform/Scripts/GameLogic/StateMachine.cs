/*
 * Runs the game's screens as a phase machine that OnUpdate advances. A Set...State call stores a
 * deferred state constructor and the GUI visibility, shows the current state's black panel and
 * calls its OnExit. Afterwards, UpdatePhase waits for the panel to finish showing, loads the
 * target scene plus an optional additive background scene, waits until Unity reports the scene
 * active, and only then constructs and enters the new state. A phase that returns true lets the
 * next phase run in the same frame. The class also owns at most one dialogue, message and tooltip
 * panel; each is updated every frame and released once it is hidden or no longer exists.
 */
#region CommonUsings

using System;
using DataBaseLib;
using UnityEngine;

#endregion

namespace GameLogic
{
    public class StateMachine: IStateMachine, IStateMachineShowDialoguePanel, IStateMachineShowTooltipPanel, IStateMachineSwitcher, IStateMachineLocalization
    {
        public enum StateMachinePhase
        {
            NotInited,
            NeedConstructAndEnterState,
            ProcessState,
            WaitingForBlackZtm,
            NeedLoadScene,
            WaitingForLoadScene
        }

        /// <summary>
        /// Construction is deferred through this delegate so the new state is only built after its
        /// scene is active.
        /// </summary>
        private delegate State StateConstructor();

        public string ErrorLog;
        public StateMachineData StateMachineData;

        /// <summary>
        /// ProcessState only updates the state while this is true.
        /// </summary>
        private bool ExecuteUpdate = true;

        private string SceneToLoad;
        private string SceneToMerge;

        /// <summary>
        /// Phases run in the order WaitingForBlackZtm, NeedLoadScene, WaitingForLoadScene,
        /// NeedConstructAndEnterState, ProcessState; InitState skips straight to construction.
        /// </summary>
        public StateMachinePhase Phase;
        private State State;
        private StateVisibleGui StateVisibleGui;

        /// <summary>
        /// Holds a pending transition until ConstructAndEnterState consumes it and clears it.
        /// </summary>
        private StateConstructor NextStateConstructor;
        private StateVisibleGui NextStateVisibleGui;

        private DialoguePanelGui DialoguePanelGui;
        private MessagePanelGui MessagePanelGui;
        private TooltipPanelGui TooltipPanelGui;

        public StateMachine()
        {
            StateMachineData = new StateMachineData();
        }

        public bool Inited => Phase != StateMachinePhase.NotInited;

        public void LoadOtherDataBase()
        {
            StateMachineData.DataBase.LoadOther(StateMachineData.ApplicationConfig.DataBasePath, StateMachineData.ResourceLoader);
        }


        /// <summary>
        /// Queues the first state without any scene load, so it is built on the next UpdatePhase.
        /// Calling this twice throws.
        /// </summary>
        public void InitState()
        {
            if (Phase != StateMachinePhase.NotInited)
            {
                throw new Exception("StateMachine already inited");
            }
            StateMachineData.LogMessager.LogFrame(LogMessageType.StateMachine, "Init nextStateConstructor");
            Phase = StateMachinePhase.NeedConstructAndEnterState;
            NextStateConstructor = () => new InitState(StateMachineData, this);
            NextStateVisibleGui = new StateVisibleGui();
        }

        public void SetTestMenuState()
        {
            SetState(() => new TestMenuState(StateMachineData, this), new StateVisibleGui(), "testMenuState");
        }

        public void SetEditorState()
        {
            SetState(() => new EditorState(StateMachineData, this), new StateVisibleGui(), "editorState");
        }

        public void SetEditorState(LevelPair levelPair)
        {
            SetState(() => new EditorState(levelPair, StateMachineData, this), new StateVisibleGui(), "editorState");
        }

        /// <summary>
        /// The mosaic scene is loaded with a background scene merged into it additively.
        /// </summary>
        public void SetMosaicState(LevelPair levelPair, string backgroundScene, bool autoComplete, bool fromEditor)
        {
            SetState(() => new MosaicState(levelPair, autoComplete, fromEditor, StateMachineData, this), new StateVisibleGui(), "mosaicState", backgroundScene);
        }

        /// <summary>
        /// Desktop builds show the close button on the main menu, and mobile builds hide it.
        /// </summary>
        public void SetMainMenuState(string backgroundScene)
        {
            if (PlatformHelper.IsMobile())
            {
                SetState(() => new MainMenuState(StateMachineData, this), new StateVisibleGui(), "mainMenuState", backgroundScene);
            }
            else
            {
                SetState(() => new MainMenuState(StateMachineData, this), new StateVisibleGui(closeButton: true), "mainMenuState", backgroundScene);
            }
        }

        /// <summary>
        /// Arrow visibility is evaluated when the transition is requested, not when the state is
        /// entered.
        /// </summary>
        public void SetLevelMenuState(string backgroundScene)
        {
            SetState(() => new LevelMenuState(StateMachineData, this)
                    , new StateVisibleGui(
                            closeButton: true,
                            leftArrowButton: GameplayHelper.LevelMenuLeftArrowButtonVisible(StateMachineData.ProfileManager),
                            rightArrowButton: GameplayHelper.LevelMenuRightArrowButtonVisible(StateMachineData.ProfileManager))
                    , "levelMenuState", backgroundScene);
        }

        public void SetPuzzleState(LevelNumber levelNumber, StartSettings startSettings, string backgroundScene)
        {
            SetState(() => new PuzzleState(levelNumber, startSettings, StateMachineData, this), new StateVisibleGui(closeButton: true), "puzzleState", backgroundScene);
        }

        public void SetStoreState()
        {
            // The store and the paywall each use a fixed background scene.
            SetState(() => new StoreState(StateMachineData, this), new StateVisibleGui(closeButton: true), "storeState", "mosaicBackground_prizes");
        }

        public void SetSplashScreenState()
        {
            SetState(() => new SplashScreenState(StateMachineData, this), new StateVisibleGui(), "splashScreenState");
        }

        public void SetPaywallState()
        {
            SetState(() => new PaywallState(StateMachineData, this), new StateVisibleGui(closeButton: true), "paywallState", "mosaicBackground00");
        }

        /// <summary>
        /// Reuses the splash screen scene for asset bundle loading.
        /// </summary>
        public void SetAssetBundleLoadingState()
        {
            SetState(() => new AssetBundleLoadingState(StateMachineData, this), new StateVisibleGui(), "splashScreenState");
        }

        /// <summary>
        /// Calling this again before the transition finishes overwrites the pending constructor and
        /// scenes. The method dereferences State, so it only works after the first state has been
        /// constructed.
        /// </summary>
        private void SetState(
            StateConstructor nextStateConstructor,
            StateVisibleGui nextStateVisibleGui,
            string sceneToLoad,
            string sceneToMerge = null)
        {
            StateMachineData.LogMessager.Log(LogMessageType.StateMachine, "SetState with sceneToLoad");
            NextStateConstructor = nextStateConstructor;
            NextStateVisibleGui = nextStateVisibleGui;
            SceneToLoad = sceneToLoad;
            SceneToMerge = sceneToMerge;

            Phase = StateMachinePhase.WaitingForBlackZtm;

            // Without a black panel, WaitingForBlackZtm moves on in the same frame.
            BlackZtmlPanelGui blackZtmlPanelGui = State.GetBlackZtmlPanelGui();
            if (blackZtmlPanelGui != null)
            {
                blackZtmlPanelGui.Show();
            }

            // A flag is true only for a button that is visible now and absent in the next state,
            // so OnExit hides just the buttons that go away. For example, leaving the level menu
            // for a puzzle keeps the close button, and only the arrows hide.
            bool newCloseButton = StateVisibleGui.CloseButton && !nextStateVisibleGui.CloseButton;
            bool newLeftArrowButton = StateVisibleGui.LeftArrowButton && !nextStateVisibleGui.LeftArrowButton;
            bool newRightArrowButton = StateVisibleGui.RightArrowButton && !nextStateVisibleGui.RightArrowButton;
            State.OnExit(newCloseButton, newLeftArrowButton, newRightArrowButton);
        }

        /// <summary>
        /// GUI drawing and cheats run only while a state is being processed, not during a
        /// transition.
        /// </summary>
        public void OnGui()
        {
            if (Phase == StateMachinePhase.ProcessState)
            {
                State.OnGui();
                StateMachineData.CheatManager.OnGui(State);
            }
        }

        /// <summary>
        /// Panels are updated before phases, and the frame-end hook runs after any state entered
        /// during this frame.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            StateMachineData.OnFrameStart();
            StateMachineData.OnUpdate(elapse);

            UpdateGui(elapse);
            UpdatePhase(elapse);
            StateMachineData.OnFrameEnd();
            if (State != null)
            {
                StateMachineData.LogMessager.LogFrame(LogMessageType.StateMachine, "Unlocked nextStateConstructor", State.Name);
            }
        }

        /// <summary>
        /// Keeps stepping while a phase returns true. For example, a finished fade runs LoadScene
        /// in the same frame, and a detected active scene constructs the new state at once.
        /// </summary>
        private void UpdatePhase(float elapse)
        {
            bool repeat = false;
            do
            {
                switch (Phase)
                {
                    case StateMachinePhase.NeedConstructAndEnterState:
                        repeat = ConstructAndEnterState();
                        break;
                    case StateMachinePhase.ProcessState:
                        repeat = ProcessState(elapse);
                        break;
                    case StateMachinePhase.WaitingForBlackZtm:
                        repeat = WaitingForBlackZtm(elapse);
                        break;
                    case StateMachinePhase.NeedLoadScene:
                        repeat = LoadScene();
                        break;
                    case StateMachinePhase.WaitingForLoadScene:
                        repeat = WaitingForLoadScene();
                        break;
                    default:
                        throw new Utils.ImpossibleHappenException();
                }
            }
            while (repeat);
        }

        /// <summary>
        /// A panel that no longer exists is dropped before being updated. A panel that has finished
        /// hiding is destroyed and cleared so that a new one can be shown later.
        /// </summary>
        private void UpdateGui(float elapse)
        {
            if (DialoguePanelGui != null && DialoguePanelGui.DoesNotExist())
            {
                DialoguePanelGui = null;
            }
            if (DialoguePanelGui != null)
            {
                DialoguePanelGui.OnUpdate(elapse);
                if (DialoguePanelGui.Hided())
                {
                    DialoguePanelGui.Destroy();
                    DialoguePanelGui = null;
                }
            }

            if (MessagePanelGui != null && MessagePanelGui.DoesNotExist())
            {
                MessagePanelGui = null;
            }
            if (MessagePanelGui != null)
            {
                MessagePanelGui.OnUpdate(elapse);
                if (MessagePanelGui.Hided())
                {
                    MessagePanelGui.Destroy();
                    MessagePanelGui = null;
                }
            }

            if (TooltipPanelGui != null && TooltipPanelGui.DoesNotExist())
            {
                TooltipPanelGui = null;
            }
            if (TooltipPanelGui != null)
            {
                TooltipPanelGui.OnUpdate(elapse);
                if (TooltipPanelGui.Hidden())
                {
                    TooltipPanelGui.Destroy();
                    TooltipPanelGui = null;
                }
            }
        }

        /// <summary>
        /// The pending constructor is cleared before it is invoked, and the old visibility is
        /// captured before it is replaced, so the button animations compare old with new.
        /// </summary>
        private bool ConstructAndEnterState()
        {
            StateMachineData.LogMessager.Log(LogMessageType.StateMachine, "Construct nextStateConstructor");
            StateConstructor nextStateConstructor = NextStateConstructor;
            StateVisibleGui oldStateVisibleGui = StateVisibleGui;
            NextStateConstructor = null;
            State = nextStateConstructor();
            StateVisibleGui = NextStateVisibleGui;
            StateMachineData.LogMessager.Log(LogMessageType.StateMachine, "Enter nextStateConstructor", State.Name);
            Phase = StateMachinePhase.ProcessState;
            AnimationTriggerType closeButtonAnimation = GetButtonAnimation(oldStateVisibleGui.CloseButton, StateVisibleGui.CloseButton);
            AnimationTriggerType leftArrowButtonAnimation = GetButtonAnimation(oldStateVisibleGui.LeftArrowButton, StateVisibleGui.LeftArrowButton);
            AnimationTriggerType rightArrowButtonAnimation = GetButtonAnimation(oldStateVisibleGui.RightArrowButton, StateVisibleGui.RightArrowButton);

            State.RefreshLocalization();
            State.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
            StateMachineData.CursorManager.OnEnter();
            StateMachineData.SoundManagerPlayMusic(State.GetMusicType());

            // The state and its black panel receive a zero-length update in the entry frame,
            // because returning false defers the first real ProcessState to the next frame.
            State.OnUpdate(0.0f);
            BlackZtmlPanelGui blackZtmlPanelGui = State.GetBlackZtmlPanelGui();
            if (blackZtmlPanelGui != null)
            {
                blackZtmlPanelGui.OnUpdate(0.0f);
            }
            return false;
        }

        /// <summary>
        /// A button visible in both states shows instantly, one that newly appears animates in, and
        /// any button absent from the new state hides, whatever it was before.
        /// </summary>
        private static AnimationTriggerType GetButtonAnimation(bool oldVisible, bool newVisible)
        {
            return newVisible
                ? oldVisible
                    ? AnimationTriggerType.ShowInstantly
                    : AnimationTriggerType.Show
                : AnimationTriggerType.Hide;
        }

        private bool ProcessState(float elapse)
        {
            if (State == null)
            {
                throw new Exception("State == null");
            }
            if (ExecuteUpdate)
            {
                State.OnUpdate(elapse);
                BlackZtmlPanelGui blackZtmlPanelGui = State.GetBlackZtmlPanelGui();
                if (blackZtmlPanelGui != null)
                {
                    blackZtmlPanelGui.OnUpdate(elapse);
                }
            }
            return false;
        }

        /// <summary>
        /// EndsWith lets SceneToLoad be a bare name or a path. For example,
        /// "Scenes/puzzleState.unity" matches an active scene named "puzzleState". On a match, the
        /// state is constructed in the same frame.
        /// </summary>
        private bool WaitingForLoadScene()
        {
            if (SceneToLoad.EndsWith(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) || SceneToLoad.EndsWith(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ".unity"))
            {
                Phase = StateMachinePhase.NeedConstructAndEnterState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The panel keeps animating while the phase waits, and a missing panel counts as already
        /// shown.
        /// </summary>
        private bool WaitingForBlackZtm(float elapse)
        {
            BlackZtmlPanelGui blackZtmlPanelGui = State.GetBlackZtmlPanelGui();
            if (blackZtmlPanelGui != null)
            {
                blackZtmlPanelGui.OnUpdate(elapse);
            }

            if (blackZtmlPanelGui == null || blackZtmlPanelGui.Showed())
            {
                Phase = StateMachinePhase.NeedLoadScene;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Single mode replaces the loaded scenes, so only objects kept with DontDestroyOnLoad
        /// survive. Unity completes LoadScene on a later frame, which is why this returns false and
        /// WaitingForLoadScene polls the active scene.
        /// </summary>
        private bool LoadScene()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneToLoad, UnityEngine.SceneManagement.LoadSceneMode.Single);
            if (SceneToMerge != null)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(SceneToMerge, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
            Phase = StateMachinePhase.WaitingForLoadScene;

            return false;
        }


        public void OnDestroy()
        {
        }

        /// <summary>
        /// The state is only notified when one exists; the logger is always notified.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (State != null)
            {
                State.OnApplicationQuit();
            }
            StateMachineData.LogMessager.OnApplicationQuit();
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        /// <summary>
        /// Only one dialogue can be open at a time; a second request throws until UpdateGui
        /// releases the first. The panel goes onto "Canvas", or onto "MosaicCanvasPref" when
        /// "Canvas" is missing.
        /// </summary>
        public void ShowDialoguePanel(string text, Action onOk, Action onCancel)
        {
            if (DialoguePanelGui != null)
            {
                throw new Exception("DialoguePanelGui already exist");
            }

            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                canvas = GameObject.Find("MosaicCanvasPref");
            }

            DialoguePanelGui = DialoguePanelGui.Create(this, canvas);
            DialoguePanelGui.SetListener(onOk, onCancel);
            DialoguePanelGui.SetText(text);
        }

        public void ShowDialoguePanel(string text, Action onOk)
        {
            ShowDialoguePanel(text, onOk, null);
        }

        /// <summary>
        /// The same single-instance rule and canvas lookup apply here as for the dialogue panel.
        /// </summary>
        public void ShowMessagePanel(string text, MessagePanelGui.PanelSize size, Action onClose)
        {
            if (MessagePanelGui != null)
            {
                throw new Exception("MessagePanelGui already exist");
            }

            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                canvas = GameObject.Find("MosaicCanvasPref");
            }

            MessagePanelGui = MessagePanelGui.Create(size, canvas);
            MessagePanelGui.SetText(text);
            MessagePanelGui.SetOnCloseAction(onClose);
        }

        public void ShowMessagePanel(string text, MessagePanelGui.PanelSize size)
        {
            ShowMessagePanel(text, size, null);
        }

        public void ShowTooltipPanel(LocalizedTextType text, XVector2<RealScreenSpace> position)
        {
            ShowTooltipPanel(StateMachineData.GetLocalizedText(text), position);
        }

        /// <summary>
        /// Unlike the modal panels, an existing tooltip is reused and just moved to the new text
        /// and position.
        /// </summary>
        public void ShowTooltipPanel(string text, XVector2<RealScreenSpace> position)
        {
            if (TooltipPanelGui == null)
            {
                GameObject canvas = GameObject.Find("Canvas");
                if (canvas == null)
                {
                    canvas = GameObject.Find("MosaicCanvasPref");
                }
                TooltipPanelGui = TooltipPanelGui.Create(canvas);
            }
            TooltipPanelGui.Show(text, position);
        }

        /// <summary>
        /// Only starts hiding the tooltip; UpdateGui destroys it once it reports Hidden.
        /// </summary>
        public void HideTooltipPanel()
        {
            if (TooltipPanelGui != null)
            {
                TooltipPanelGui.Hide();
            }
        }

        /// <summary>
        /// The tooltip is ignored here, so only the dialogue and message panels take focus away
        /// from the state.
        /// </summary>
        public bool IsStateFocused()
        {
            return DialoguePanelGui == null && MessagePanelGui == null;
        }


        /// <summary>
        /// Requires a constructed state, since the new language is applied to it at once.
        /// </summary>
        public void SwitchLanguage(string languageId)
        {
            StateMachineData.Data.SwitchLanguage(languageId);
            State.RefreshLocalization();
        }
    }
}
