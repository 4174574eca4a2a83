namespace GameLogic
{
	public struct StateVisibleGui
	{
		public readonly bool CloseButton;
		public readonly bool LeftArrowButton;
		public readonly bool RightArrowButton;

		public StateVisibleGui(bool closeButton, bool leftArrowButton, bool rightArrowButton)
		{
			CloseButton = closeButton;
			LeftArrowButton = leftArrowButton;
			RightArrowButton = rightArrowButton;
		}
	}
}
