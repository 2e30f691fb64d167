/*
 * Fixed placement names exposed as read-only strings, so every caller passes the same spelling.
 * Each property returns the same literal every time; a new placement needs a new property.
 */
namespace Zenmetor.ChartBoost
{
	public class Location
	{
		public static string Startup
		{
			get
			{
				// Property names and values differ in form: MainMenu returns "Main Menu" with a
				// space. Compare or store the returned string, not the property name.
				return "Startup";
			}
		}

		public static string HomeScreen
		{
			get
			{
				return "Home Screen";
			}
		}

		public static string MainMenu
		{
			get
			{
				return "Main Menu";
			}
		}

		public static string GameScreen
		{
			get
			{
				return "Game Screen";
			}
		}

		public static string Achievements
		{
			get
			{
				return "Achievements";
			}
		}

		public static string Quests
		{
			get
			{
				return "Quests";
			}
		}

		public static string Pause
		{
			get
			{
				return "Pause";
			}
		}

		public static string LevelStart
		{
			get
			{
				return "Level Start";
			}
		}

		public static string LevelComplete
		{
			get
			{
				return "Level Complete";
			}
		}

		public static string TurnComplete
		{
			get
			{
				return "Turn Complete";
			}
		}

		public static string IAPStore
		{
			get
			{
				return "IAP Store";
			}
		}

		public static string ItemStore
		{
			get
			{
				return "Item Store";
			}
		}

		public static string GameOver
		{
			get
			{
				return "Game Over";
			}
		}

		public static string LeaderBoard
		{
			get
			{
				return "Leader Board";
			}
		}

		public static string Settings
		{
			get
			{
				return "Settings";
			}
		}

		public static string Quit
		{
			get
			{
				return "Quit";
			}
		}
	}
}
