/*
 * Selectable answer button whose dot icon shows the selection and hover state, and whose green or
 * red background marks a checked answer. The icon is fully shown when selected, half shown when
 * hovered while interactable, and hidden otherwise.
 */
using UnityEngine;

namespace GameLogic
{
	public class AnswerGui : ButtonGui
	{
		public enum StateType
		{
			None,
			Correct,
			Incorrect,
		}
		private readonly GameObjectGui GreenFon;
		private readonly GameObjectGui RedFon;
		private readonly GameObjectGui DotImage;
		private readonly GameObjectGui DotIcon;
		private readonly TextGui AnswerText;
		private bool Selected;

		public AnswerGui(GameObject gameObject)
			: base(gameObject)
		{
			GreenFon = new GameObjectGui(GetChild("GreenFon"));
			RedFon = new GameObjectGui(GetChild("RedFon"));
			DotImage = new GameObjectGui(GetChild("DotImage"));
			DotIcon = new GameObjectGui(DotImage.GetChild("DotIcon"));
			AnswerText = new TextGui(GetChild("AnswerText"));
		}

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);

			if (Selected)
				DotIcon.SetCanvasGroupAlpha(1f);
			else if (Over && InteractableVersion.CurrnetValue)
				DotIcon.SetCanvasGroupAlpha(0.5f);
			else
				DotIcon.SetCanvasGroupAlpha(0f);
		}

		public void SetAnswer(string answer)
		{
			AnswerText.SetText(answer);
		}

		public void SetSelected(bool selected)
		{
			Selected = selected;
		}

		/// <summary>
		/// None hides both backgrounds, and each other state shows exactly one.
		/// </summary>
		public void SetState(StateType stateType)
		{
			GreenFon.SetActive(stateType == StateType.Correct);
			RedFon.SetActive(stateType == StateType.Incorrect);
		}
	}
}
