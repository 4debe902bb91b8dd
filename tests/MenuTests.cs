/*
 * Drives the menu and the back key through nsGame, checking what each button shows or sends out,
 * what the save keeps and when achievements are recorded. Each test starts its own game; the sound
 * test runs two games on one save folder, and the autosave and achievement tests read the save and
 * PlayerPrefs.txt from the game's folder while it runs. Escape is checked as a stack: each press
 * closes the topmost open layer, and with nothing open it opens the menu.
 */
using System.IO;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Jobs 15 to 18: the menu, the back key, the autosave and the achievements.
	/// </summary>
	public class MenuTests
	{
		const string menu = "UI Canvas/Menu Popup";

		[Fact]
		public void SoundOffIsKeptAcrossARestart()
		{
			// One folder for both games, so the second one starts from what the first saved.
			string folder = nsGame.NewSaveFolder();
			using (nsGame game = new nsGame( folder ))
			{
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				Assert.Contains( "sprite=Menu_SoundOn", nsGame.Line( game.Show(), menu + "/Sound" ) );
				game.Tap( menu + "/Sound" );
				string screen = game.Show();
				Assert.Contains( "sprite=Menu_SoundOff", nsGame.Line( screen, menu + "/Sound" ) );
				Assert.Contains( "bgm: BGM_Main (muted)", screen );
			}
			using (nsGame game = new nsGame( folder ))
			{
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				string screen = game.Show();
				Assert.Contains( "sprite=Menu_SoundOff", nsGame.Line( screen, menu + "/Sound" ) );
				Assert.Contains( "bgm: BGM_Main (muted)", screen );
				game.Tap( menu + "/Sound" );
				// The line ending right after the track name shows it is no longer muted.
				Assert.Contains( "bgm: BGM_Main\n", game.Show() );
			}
		}

		[Fact]
		public void ButtonsReachTheirPagesAndServices()
		{
			using (nsGame game = new nsGame())
			{
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				game.Tap( menu + "/Facebook" );
				game.Tap( menu + "/Game AD 1" );
				game.Tap( menu + "/Game AD 2" );
				game.Tap( menu + "/Game AD 3" );
				game.Tap( menu + "/Leaderboard" );
				game.Tap( menu + "/Achievements" );
				string screen = game.Show();
				// Each button's request shows up in the screen dump as a received line.
				Assert.Contains( "received: url https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore&quote=", screen );
				Assert.Contains( "received: url https://play.google.com/store/apps/details?id=com.example.gameone", screen );
				Assert.Contains( "received: url https://play.google.com/store/apps/details?id=com.example.gametwo", screen );
				Assert.Contains( "received: url https://play.google.com/store/apps/details?id=com.example.gamethree", screen );
				// A new game reports both boards at 0 and no achievements.
				Assert.Contains( "received: leaderboard all: LEADERBOARD_ID_NORMAL=0, LEADERBOARD_ID_HELL=0", screen );
				Assert.Contains( "received: achievements: none", screen );

				game.Tap( menu + "/Help" );
				Assert.Equal( "1.0.0", nsGame.Text( game.Show(), "UI Canvas/Help/Version" ) );
				game.Tap( "UI Canvas/Help/Close Help" );
				Assert.Null( nsGame.Line( game.Show(), "UI Canvas/Help/Version" ) );

				// Exit asks first; cancelling keeps the game going.
				game.Tap( menu + "/Exit" );
				Assert.Equal( kMsgBox.content_QuitGame, nsGame.Text( game.Show(), "UI Canvas/Msg Apply Cancel/Content" ) );
				game.Tap( "UI Canvas/Msg Apply Cancel/Cancel" );
				// A second passes so a quit request, if sent, would have shown up.
				game.Wait( 1 );
				Assert.DoesNotContain( "received: quit", game.Show() );
				game.Tap( menu + "/Exit" );
				// Applying ends the game; the text returned up to the exit holds the quit request.
				Assert.Contains( "received: quit", game.DoUntilExit( "tap UI Canvas/Msg Apply Cancel/Apply" ) );
			}
		}

		/// <summary>
		/// Escape closes the topmost layer: the message first, then help or the popup under it; with
		/// nothing open it opens the menu.
		/// </summary>
		[Fact]
		public void EscapeClosesTheTopmostLayer()
		{
			using (nsGame game = new nsGame())
			{
				game.Key( "Escape" );
				Assert.NotNull( nsGame.Line( game.Show(), menu + "/Close" ) );
				// Shop, then Buy, stacks a message over the shop popup, which replaced the menu.
				game.Tap( menu + "/Shop" );
				game.Tap( "UI Canvas/Shop Popup/Mask/List/List_Child/Buy" );
				string screen = game.Show();
				Assert.NotNull( nsGame.Line( screen, "UI Canvas/Msg Apply/Content" ) );
				Assert.Null( nsGame.Line( screen, menu + "/Close" ) );

				game.Key( "Escape" );
				screen = game.Show();
				Assert.Null( nsGame.Line( screen, "UI Canvas/Msg Apply/Content" ) );
				Assert.NotNull( nsGame.Line( screen, "UI Canvas/Shop Popup/Close" ) );
				game.Key( "Escape" );
				Assert.Null( nsGame.Line( game.Show(), "UI Canvas/Shop Popup/Close" ) );
				game.Key( "Escape" );
				Assert.NotNull( nsGame.Line( game.Show(), menu + "/Close" ) );
				game.Key( "Escape" );
				Assert.Null( nsGame.Line( game.Show(), menu + "/Close" ) );

				// Open the menu again, then open Help over it; Escape closes only Help.
				game.Key( "Escape" );
				game.Tap( menu + "/Help" );
				game.Key( "Escape" );
				screen = game.Show();
				Assert.Null( nsGame.Line( screen, "UI Canvas/Help/Version" ) );
				Assert.NotNull( nsGame.Line( screen, menu + "/Close" ) );
			}
		}

		[Fact]
		public void AutosaveEvery180Seconds()
		{
			using (nsGame game = new nsGame())
			{
				game.Wait( 170 );
				// At 170 s nothing has been saved, so the save still has a new game's zero kills.
				Assert.Equal( 0, nsGame.ReadSave( game.SaveFolder ).killCount );
				game.Wait( 11 );
				nsSNewData data = nsGame.ReadSave( game.SaveFolder );
				Assert.True( data.killCount > 0 );
				// The saved count can trail the screen, which keeps counting after the save.
				Assert.True( data.killCount <= nsGame.Count( game.Show(), "UI Canvas/Info Bar/Kill" ) );
				Assert.True( data.gold > 0 );
			}
		}

		/// <summary>
		/// Achievements are reported as they are reached: 500 kills, a weapon at level 20.
		/// </summary>
		[Fact]
		public void AchievementsAreReportedWhenReached()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				// One kill from 500, a stored weapon level of 18 and enough gold to upgrade it.
				data.killCount = 499;
				data.weaponLevel[0] = 18;
				data.gold = 100000;
			} ))
			{
				string prefs = Path.Combine( game.SaveFolder, "PlayerPrefs.txt" );
				game.WaitFor( s => nsGame.Count( s, "UI Canvas/Info Bar/Kill" ) >= 500, 60 );
				Assert.Contains( nsGoogleServices.IDs.A_500Kill, File.ReadAllText( prefs ) );
				// 500 kills alone do not record the level achievement.
				Assert.DoesNotContain( nsGoogleServices.IDs.A_Lv20, File.ReadAllText( prefs ) );

				game.Tap( "UI Canvas/Right Unit Parent/Right Unit Parent_Child" );
				game.Tap( "UI Canvas/Select Unit Menu/Upgrade" );
				// One upgrade from the stored 18 records the level-20 achievement, and 1000 kills
				// is not yet reached.
				Assert.Contains( nsGoogleServices.IDs.A_Lv20, File.ReadAllText( prefs ) );
				Assert.DoesNotContain( nsGoogleServices.IDs.A_1000Kill, File.ReadAllText( prefs ) );
			}
		}
	}
}
