/*
 * Defines the small enumerations shared across the game logic; several members are aliases that
 * share another member's value.
 */
namespace GameLogic
{
	public enum AnimationTriggerType
	{
		Click = 0,
		Show = 1,
		ShowInstantly = 2,
		Hide = 3,
		Over = 4,
		Selected = 5,
		IdleJimJim = 6,
	}

	public enum BonusLevelType
	{
		/// <summary>
		/// Numbering starts at 1, so a default-initialized field holds 0, which names no member.
		/// </summary>
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
	}

	public enum ClickMode
	{
		SetColor = 0,
		SetDot = 1,
	}

	public enum ExplosionType
	{
		Explosion1 = 1,
		PuzleWaveRed = 2,
		Sparcle = 3,
	}

	public enum FontType
	{
		TextSmall = 1,
		TextMedium = 2,
		Number = 3,
	}

	public enum GameplayMode
	{
		Unsellected = 0,
		Normal = 1,
		Expert = 2,
		Easy = 3,
		/// <summary>
		/// Undef and Story share the values of Unsellected and Normal, so they compare equal and a
		/// switch cannot list both.
		/// </summary>
		Undef = Unsellected,
		Story = Normal,
	}

	public enum LineType
	{
		Row = 0,
		Column = 1,
	}

	public enum LockStatus
	{
		None = 0,
		LockedByLevel = 1,
		LockedByPurchase = 2,
		LockedTemporary = 3,
		Unlocked = None,
		Locked = LockedByLevel,
	}

	public enum LogMessageType
	{
		Test = 0,
		StateMachine = 1,
		GameplayCore = 2,
		WebManager = 3,
		Profile = 4,
	}
}
