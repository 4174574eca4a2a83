/*
 * Enumerations shared across the game logic: request methods, sublevel kinds and states, move
 * outcomes, music and position modifiers.
 */
namespace GameLogic {
	public enum WebRequestType {
		Get,
		Post,
	}

	public enum SublevelType {
		Main,
		Bonus,
		Puzzle,
	}

	public enum SublevelStateType {
		Locked,
		Unlocked,
		Completed,
		Hidden,
	}

	public enum MoveResultType {
		/// <summary>
		/// Explicit values keep integer casts stable even if members are reordered.
		/// </summary>
		Unable = 0,
		Ok = 1,
		Mistake = 2,
	}

	public enum MusicType {
		None,
		Menu,
		Gameplay,
	}

	public enum PositionModificatorType {
		Wave,
		Impact,
	}

} // namespace GameLogic
