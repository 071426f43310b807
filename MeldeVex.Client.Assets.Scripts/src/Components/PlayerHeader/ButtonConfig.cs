/*
 * Pairs one header button type with the state it should be in. Each static factory fixes the type
 * and defaults the state to Hidden, so ButtonConfig.Inbox() yields (Inbox, Hidden). The setters
 * are private, so a config keeps its values once built, and collections of configs are read only
 * as whole values.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public struct ButtonConfig
	{
		public ButtonConfig(ButtonType type, ButtonState state = ButtonState.Hidden)
		{
			Type = type;
			State = state;
		}

		/// <summary>
		/// Copies both properties. For a struct this gives the same result as plain assignment.
		/// </summary>
		public ButtonConfig(ButtonConfig config)
		{
			Type = config.Type;
			State = config.State;
		}

		public ButtonType Type { get; private set; }
		public ButtonState State { get; private set; } 

		#region Static Methods

		/// <summary>
		/// All factories below follow this pattern: only the type differs, and the state argument
		/// passes straight through.
		/// </summary>
		public static ButtonConfig Back(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Back, state);
		}

		public static ButtonConfig Achievements(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Achievements, state);
		}

		public static ButtonConfig Leaderboards(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Leaderboards, state);
		}

		public static ButtonConfig Tickets(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Tickets, state);
		}

		public static ButtonConfig Diamonds(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Diamonds, state);
		}

		public static ButtonConfig ProgressBar(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.ProgressBar, state);
		}

		public static ButtonConfig Inbox(ButtonState state = ButtonState.Hidden)
		{
			return new ButtonConfig(ButtonType.Inbox, state);
		}

		#endregion
	}
}
