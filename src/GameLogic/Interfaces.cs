/*
 * Declares the contracts that keep game logic apart from rendering, state switching, profile
 * storage and input: indexed arrays and bijections over typed index sets, linear maps between
 * typed 2D spaces, Fx controllers that visual processes call into, and state-machine services for
 * dialogs, tooltips and state changes. Within this document, StoreFxController implements
 * IStoreFxController and the store Fx renders call it through that interface,
 * StoreTopRightPanelGui and StoreSlotGui take the tooltip service, and TestMenuState reaches
 * IStateMachineSwitcher by casting its state machine.
 */
using System;
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
	public interface IActor
	{
		bool IsIdle();
	}

	/// <summary>
	/// Associates a subobject value with each index of a category object, read and written through
	/// GetSubobject and SetSubobject; GetArrayLength reports how many slots there are.
	/// </summary>
	public interface IArrayMorphism<TCategoryObject1, TSubobject>
	{
		IndexCategoryObject<TCategoryObject1> IndexCategoryObject { get; }
		TSubobject GetSubobject(CIndex<TCategoryObject1> obj);
		void SetSubobject(CIndex<TCategoryObject1> obj, TSubobject value);
		int GetArrayLength();
	}

	/// <summary>
	/// Generic indexed storage; TraverseIndex enumerates indices of the same type that Get and Set
	/// take, so callers can visit every slot without knowing how indices are laid out.
	/// </summary>
	public interface IArray<TIndex, TValue>
	{
		TValue Get(TIndex index);
		void Set(TIndex index, TValue value);
		IEnumerable<TIndex> TraverseIndex();
	}

	/// <summary>
	/// A bijection between two index sets held as two arrays: FrontMap gives, for each index of the
	/// first set, an index of the second, and BackMap gives the reverse, so the two arrays have to
	/// stay inverse to each other.
	/// </summary>
	public interface IBijection1<TSetInfo1, TSetInfo2>
		where TSetInfo1 : SetInfo1<TSetInfo1>
		where TSetInfo2 : SetInfo1<TSetInfo2>
	{
		TSetInfo1 SetInfo1 { get; }
		TSetInfo2 SetInfo2 { get; }
		Array1<TSetInfo1, Index1<TSetInfo2>> FrontMap { get; }
		Array1<TSetInfo2, Index1<TSetInfo1>> BackMap { get; }
	}

	/// <summary>
	/// MapBack is the reverse of MapFront, so for a bijection MapBack(MapFront(i)) gives back i.
	/// </summary>
	public interface IBijection<TIndex1, TIndex2>
	{
		TIndex2 MapFront(TIndex1 i);
		TIndex1 MapBack(TIndex2 i);
	}

	/// <summary>
	/// Adds BackMap, which maps vectors from the target space back to the source space, to the
	/// one-way linear map it extends.
	/// </summary>
	public interface IBilinearMap2<T1, T2> : ILinearMap2<T1, T2>
		where T1 : LinearSpace2
		where T2 : LinearSpace2
	{
		XVector2<T1> BackMap(XVector2<T2> value);
	}

	/// <summary>
	/// The in and out variance lets a morph that accepts a base subobject type stand in where a
	/// more derived input is expected, and one that returns a derived subobject stand in where a
	/// base result is expected.
	/// </summary>
	public interface ICategoryMorph<TCategoryObj1, TCategoryObj2, in TSubobj1, out TSubobj2>
		where TSubobj1 : ICategorySubobject<TCategoryObj1>
		where TSubobj2 : ICategorySubobject<TCategoryObj2>
	{
		TSubobj2 MapFront(TSubobj1 obj);
	}

	public interface IDragListener
	{
		void OnStartDrag();
		void OnEndDrag();
	}

	public interface IElement<T1>
	{
		Vector2 Vector2 { get; }
	}

	/// <summary>
	/// The created effect is returned as an IFxObject so the caller can remove it later through
	/// Destroy.
	/// </summary>
	public interface IFireworkFxController
	{
		IFxObject Fireworks(int type);
	}

	public interface IFxObject
	{
		void Destroy();
	}

	/// <summary>
	/// Declared covariant, so an IInvertable of a derived type can be used where one of a base type
	/// is expected.
	/// </summary>
	public interface IInvertable<out T>
	{
		T Invert { get; }
	}

	/// <summary>
	/// Keeps the color a cell counts as for game logic apart from the color it is drawn with;
	/// InRange reports whether a coordinate belongs to the grid.
	/// </summary>
	public interface ILevelDataFilter
	{
		Index1<LevelColorSlot> GetColorLogic(Index2<LevelGrid> coord);
		Index1<LevelColorSlot> GetColorVisual(Index2<LevelGrid> coord);
		IEnumerable<Index2<LevelGrid>> TraverseIndex();
		bool InRange(Index2<LevelGrid> coord);
	}

	public interface ILevelMenuFxController
	{
		LevelPanelGui LevelPanelGui { get; set; }
		LevelBoxContainerGui LevelBoxContainerGui { get; }
		LevelArrowPanelGui LevelArrowPanelGui { get; }
		AchievementPanelGui AchievementPanelGui { get; }
		void RefreshPageDot(bool skipProcess);
		void ShowMessage(LocalizedTextType text, MessagePanelGui.PanelSize size);
		void StoreStats();
	}

	public interface ILinearMap2<T1, T2>
		where T1 : LinearSpace2
		where T2 : LinearSpace2
	{
		XVector2<T2> Map(XVector2<T1> value);
	}

	public interface IMosaicController
	{
		void OnQuestionPreDialogCancel();
		void OnQuestionPreDialogOk();
		void OnQuestionGoodResultClose();
		void OnQuestionBadResultClose();
	}

	/// <summary>
	/// Extends IFireworkFxController, so a mosaic controller also creates fireworks; methods that
	/// return an Fx object hand the created effect back to the caller.
	/// </summary>
	public interface IMosaicFxController : IFireworkFxController
	{
		void RefreshPanel(BonusType bonusType, int value, bool animate);
		void RefreshBonus(BonusType bonusType, BonusState bonusState);
		void SelectBonus(BonusType selectedBonusType);
		void RefreshCell(Index2<LevelGrid> cell, bool animation, bool playSound);
		BlastMoveFxObject BlastMove(Index2<LevelGrid> oldCellCoord, Index2<LevelGrid> newCellCoord, bool dot, Vector3 blastVector);
		void SetColorCompletion(Index1<LevelColorSlot> colorIndex, bool value);
		void SwitchColor(Index1<LevelColorSlot> colorIndex, bool clearGrid);
		void AddWave(Index2<LevelGrid> cellCoord, float amplitude, PositionModificatorType positionModificatorType);
		void AddGridShake();
		void ShowGrid();
		void ShowText(LocalizedTextType localizedTextType);
		void ShowMessage(LocalizedTextType localizedTextType);
		void ShowGameLose();
		void ShowGameWin(int star, int moneyStart, int moneyEnd, bool showMoney);
		void ShowGridResult(int phase);
		void ShowCell(Index2<LevelGrid> cellCoord, Vector2 shift, float timeout);
		FigureFxObject SetFigureCompletion(FigureProgress figureProgress);
		IFxObject SetGroupCompletion(GroupProgress groupProgress);
		void RemoveGroupCompletion(GroupProgress groupProgress);
		IFxObject AddExplosion(Index2<LevelGrid> cellCoord, ExplosionType explosionType);
		IFxObject AddElectro(Index2<LevelGrid> cellCoord1, Index2<LevelGrid> cellCoord2);
		void Start();
		void Restart();
		void SetState(LevelProgress.StateType state);
		void ShowQuestionPreDialog();
		void ShowQuestion(QuestionNumber questionNumber);
		void HideQuestion();
		void QuestionSetButtonSelected(Index1<AnswerSet> answerIndex, bool selected);
		void QuestionSetButtonState(Index1<AnswerSet> answerIndex, AnswerGui.StateType answerStateType);
		void QuestionResult(bool ok);
		void QuestionResultMessage(bool ok);
		void SetStarCount(int starCount);
		/// <summary>
		/// Takes a Maybe so a caller can pass no color index at all.
		/// </summary>
		void SetColorButtonFlash(Maybe<Index1<LevelColorSlot>> colorIndexMaybe);
	}

	public interface IMosaicProfileManager
	{
		QuestionNumber GetRandomQuestion(Index1<LevelSet> currentLevelIndex);
		void SetQuestionShowed(QuestionNumber questionNumber);
		void CompleteSublevel(LevelNumber levelNumber, int star);
		bool ExistMoneyReward(LevelNumber levelNumber);
		int GetCurrentProfileMoney();
	}

	public interface IOverListener
	{
		void OnStartOver();
		void OnEndOver();
	}

	/// <summary>
	/// Pairs two projectors that take a 2D index of T1 to an index of T2 and of T3, which GetIndex
	/// names row and column; GetIndex combines a row and a column back into one 2D index.
	/// </summary>
	public interface IProjectorSetInfo2<T1, T2, T3>
		where T2 : SetInfo1<T2>
		where T3 : SetInfo1<T3>
	{
		Projector1<T1, T2> Projector1 { get; }
		Projector2<T1, T3> Projector2 { get; }
		Index2<T1> GetIndex(Index1<T2> row, Index1<T3> column);
	}

	/// <summary>
	/// GetProj reads one coordinate of a 2D index or index delta; SetProj writes that coordinate
	/// into the index passed by ref, and CopyProj copies it from index2 into index1.
	/// </summary>
	public interface IProjector<T1, T2>
		where T2 : SetInfo1<T2>
	{
		T2 SetInfo { get; }
		Index1<T2> GetProj(Index2<T1> index);
		IndexDelta1<T2> GetProj(IndexDelta2<T1> index);
		void SetProj(ref Index2<T1> index, Index1<T2> proj1);
		void CopyProj(ref Index2<T1> index1, Index2<T1> index2);
	}

	/// <summary>
	/// Combines the listener interfaces of five puzzle panels, so one controller object can be
	/// registered as the listener of every panel.
	/// </summary>
	public interface IPuzzleController :
		PuzzleHelpPanelGui.IListener,
		PuzzleWinPanelGui.IListener,
		PuzzleTopRightPanelGui.IListener,
		PuzzleTopLeftPanelGui.IListener,
		PuzzleCompletedPanelGui.IListener
	{
		void OnUpdate(float elapse);
		void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation);
		void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton);
		bool OnCheatGui();
	}

	public interface IPuzzleGridManager
	{
		void OnUpdate(float elapse);
		GameObject GetCenterGameObject();
	}

	public interface IPuzzleProgress
	{
		int Row { get; }
		int Column { get; }
		bool Complete { get; }
		MoveResult OnCompletePanelClick();
	}

	public interface IPuzzleTileRender
	{
		GameObject GameObject { get; }
		Vector3 CurrentPosition { get; }
		Quaternion CurrentRotation { get; }
		Vector3 CurrentScale { get; }
	}

	public interface IRender
	{
		bool Destroyed { get; }
		void Destroy();
	}

	public interface IStateMachineLocalization
	{
		void SwitchLanguage(string languageId);
	}

	/// <summary>
	/// The overloads without onCancel or onClose serve callers that need no callback for that
	/// outcome.
	/// </summary>
	public interface IStateMachineShowDialoguePanel
	{
		void ShowDialoguePanel(string text, Action onOk, Action onCancel);
		void ShowDialoguePanel(string text, Action onOk);
		void ShowMessagePanel(string text, MessagePanelGui.PanelSize size, Action onClose);
		void ShowMessagePanel(string text, MessagePanelGui.PanelSize size);
		bool IsStateFocused();
	}

	public interface IStateMachineShowTooltipPanel
	{
		void ShowTooltipPanel(LocalizedTextType text, XVector2<RealScreenSpace> position);
		void ShowTooltipPanel(string text, XVector2<RealScreenSpace> position);
		void HideTooltipPanel();
	}

	/// <summary>
	/// TestMenuState reaches these methods by casting its state machine to this interface.
	/// </summary>
	public interface IStateMachineSwitcher
	{
		void SetTestMenuState();
		void SetEditorState();
		void SetEditorState(LevelPair levelPair);
		void SetMosaicState(LevelPair levelPair, string backgroundScene, bool autoComplete, bool fromEditor);
		void SetMainMenuState(string backgroundScene);
		void SetLevelMenuState(string backgroundScene);
		void SetPuzzleState(LevelNumber levelNumber, StartSettings startSettings, string backgroundScene);
		void SetStoreState();
		void SetSplashScreenState();
		void SetPaywallState();
		void SetAssetBundleLoadingState();
	}

	/// <summary>
	/// Implemented by StoreFxController; the store Fx process renders call these methods through
	/// this interface.
	/// </summary>
	public interface IStoreFxController
	{
		void RemoveItemFromShop(Index1<ItemSet> itemIndex);
		void RemoveBonusFromShop(BonusType bonusType);
		void ShowBonusInShop(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType);
		void HideShopPanel();
		void ShowItem(Index1<ItemSet> itemIndex);
		void ShowAchievement(Index1<AchievementSet> achievementIndex);
	}

	public interface ITooltipable
	{
		bool GetInteractable();
		bool GetOver();
	}

	/// <summary>
	/// Traverse enumerates the subobjects of this category object, each constrained to belong to
	/// the same object type.
	/// </summary>
	public interface ITraversableCategoryObject<TThis, TSubobj> : ICategoryObject<TThis>
		where TSubobj : ICategorySubobject<TThis>
	{
		IEnumerable<TSubobj> Traverse();
	}

	/// <summary>
	/// Lets generic code blend values with only these two operations, for example a.Multiply(1 -
	/// t).Plus(b.Multiply(t)); with t = 0.25 that gives three quarters of a plus one quarter of b.
	/// </summary>
	public interface IVectorSpace<T>
	{
		T Multiply(float a);
		T Plus(T other);
	}
}
