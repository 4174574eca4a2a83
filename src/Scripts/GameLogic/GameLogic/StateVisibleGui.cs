namespace GameLogic
{
	/// <summary>
	/// Selects which navigation buttons a state shows. Each flag defaults to hidden.
	/// </summary>
	public struct StateVisibleGui
	{
		public readonly bool CloseButton;
		public readonly bool LeftArrowButton;
		public readonly bool RightArrowButton;

		public StateVisibleGui(bool closeButton = false, bool leftArrowButton = false, bool rightArrowButton = false)
		{
			CloseButton = closeButton;
			LeftArrowButton = leftArrowButton;
			RightArrowButton = rightArrowButton;
		}
	}
}
