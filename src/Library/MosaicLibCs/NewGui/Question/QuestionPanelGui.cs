/*
 * Drives the question window: a question text, a close button, and one answer widget per display
 * slot. Answers appear in a shuffled order held by a bijection between display slots and answer
 * indices. GeneratePermutation must run before SetText for the shuffle to change the layout. Every
 * call that names an answer index translates it back to its slot. The close button fades in and
 * out through a moveable flag updated each frame.
 */
using Utils;
using System;

namespace GameLogic {
public class QuestionPanelGui : WindowPanelGui {
    readonly TextGui QuestionText;
    readonly AnimButtonGui CloseButton;
    readonly Array1<MixedAnswerSet, AnswerGui> AnswerGui;

    /// <summary>
    /// FrontMap takes a display slot to an answer index, and BackMap does the reverse. If slot 0
    /// holds answer 2, clicking Answer0 reports answer 2, and SetButtonState for answer 2 updates
    /// slot 0.
    /// </summary>
    readonly Bijection1<MixedAnswerSet, AnswerSet> AnswerPermutation;

    public QuestionPanelGui(DataBaseLib.ILocalizer localizer, UnityEngine.GameObject gameObject) : base(gameObject) {
        this.QuestionText = new TextGui(GetChild("QuestionText"));
        this.CloseButton = new AnimButtonGui(GetChild("CloseButton"));
        this.AnswerPermutation = new Bijection1<MixedAnswerSet, AnswerSet>(SetInfoHelper.MixedAnswerSet, SetInfoHelper.AnswerSet);
        this.AnswerGui = new Array1<MixedAnswerSet, AnswerGui>(SetInfoHelper.MixedAnswerSet);
        foreach (var i in this.AnswerGui.TraverseIndex()) {
            // Child objects must be named Answer followed by the slot index.
            this.AnswerGui[i] = new AnswerGui(GetChild("Answer" + i));
        }
        SetActive(false);
    }

    public static QuestionPanelGui Find(DataBaseLib.ILocalizer localizer) {
        var gameObject = RenderHelper.Find("QuestionPanelGui");
        return new QuestionPanelGui(localizer, gameObject);
    }

    public static QuestionPanelGui Create(DataBaseLib.ILocalizer localizer, UnityEngine.GameObject canvas) {
        var gameObject = RenderHelper.CreateGameObject("Gui/QuestionPanelGui");
        var questionPanelGui = new QuestionPanelGui(localizer, gameObject);
        questionPanelGui.SetParent(canvas);
        return questionPanelGui;
    }

    public void SetListener(IListener listener) {
        foreach (var i in this.AnswerGui.TraverseIndex()) {
            // Copied into a local so each click closure keeps its own slot; the listener receives
            // the answer index, not the slot.
            var index = i;
            this.AnswerGui[index].SetClickAction(() => listener.OnAnswerClick(AnswerPermutation.FrontMap[index]), DataBaseLib.SoundType.ChoiceAnswerButton);
        }
        CloseButton.SetClickAction(listener.OnQuestionOkButtonClick, DataBaseLib.SoundType.ChoiceAnswerButton);
    }

    readonly MoveableBool CloseButtonVisible = new MoveableBool(false);

    public override void OnUpdate(float elapse) {
        base.OnUpdate(elapse);
        CloseButton.OnUpdate(elapse);
        this.CloseButtonVisible.OnUpdate(elapse);
        foreach (var answerGui in this.AnswerGui) {
            answerGui.OnUpdate(elapse);
        }
        // The button is switched active only when the flag's zero state changes, while its alpha
        // follows the flag's value every frame.
        if (CloseButtonVisible.IsZeroVersion.Changed) {
            CloseButton.SetActive(CloseButtonVisible.NoZero());
        }
        CloseButton.SetCanvasGroupAlpha(CloseButtonVisible.ValueFloat);
    }

    public void Show() {
        SetVisible(true);
        CloseButtonVisible.Set(false, true);
        // Each answer is reset to no state, unselected and clickable, ready for the new question.
        foreach (var answerGui in this.AnswerGui) {
            answerGui.SetState(GameLogic.AnswerGui.StateType.None);
            answerGui.SetSelected(false);
            answerGui.SetInteractable(true);
        }
    }

    public void Hide() {
        SetVisible(false);
    }

    public void SetOkButtonVisible() {
        CloseButtonVisible.Set(true);
    }

    public void GeneratePermutation(System.Random random) {
        ArrayHelper.Shuffle<Index1<MixedAnswerSet>, Index1<AnswerSet>>(this.AnswerPermutation, random);
    }

    public void SetText(DataBaseLib.QuestionTable questionTable) {
        QuestionText.SetText(questionTable.GetQuestion());
        foreach (var mixedAnswerSetIndex in this.AnswerGui.TraverseIndex()) {
            var answerSetIndex = AnswerPermutation.FrontMap[mixedAnswerSetIndex];
            this.AnswerGui[mixedAnswerSetIndex].SetAnswer(DataBaseHelper.GetAnswer(questionTable, answerSetIndex));
        }
    }

    public void SetButtonState(Index1<AnswerSet> answerIndex, AnswerGui.StateType answerStateType) {
        this.AnswerGui[this.AnswerPermutation.BackMap[answerIndex]].SetState(answerStateType);
    }

    public void SetButtonSelected(Index1<AnswerSet> answerIndex, bool selected) {
        foreach (var answerGui in this.AnswerGui) {
            // Selecting any answer locks every answer against further clicks before the chosen
            // slot is marked.
            answerGui.SetInteractable(false);
        }
        this.AnswerGui[this.AnswerPermutation.BackMap[answerIndex]].SetSelected(selected);
    }

    public interface IListener {
        void OnAnswerClick(Index1<AnswerSet> index);

        void OnQuestionOkButtonClick();
    }
}
}
