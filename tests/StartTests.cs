/*
 * Starts the player as a user would, on empty, reused and hand-built save folders, and checks what
 * the screen shows and what the save file holds. A restart is tested by letting one process exit
 * through the menu and starting a second on the same folder. The old format is tested by writing a
 * version-0 file with nsSaveLoad and reading back the version-1 file the game leaves.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// A new game, a restart, an old save.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void NewGameWritesEncryptedSaveAndShowsItsStart()
		{
			using (nsGame game = new nsGame())
			{
				string screen = game.Show();
				Assert.Contains( "UI Canvas/Title  sprite=Title", screen );
				Assert.Contains( "bgm: BGM_Main", screen );
				foreach (string counter in new string[] { "Gold", "Jewel", "Collection", "Kill" })
					Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/" + counter ) );
				// The raw file must not name the save type, though ReadSave below still loads it
				// through nsSaveLoad.
				string file = File.ReadAllText( Path.Combine( game.SaveFolder, "Data", kSave.path_Ver001 ) );
				Assert.DoesNotContain( "nsSNewData", file );
				Assert.Equal( 0, nsGame.ReadSave( game.SaveFolder ).killCount );
				Assert.Equal( "", game.Errors );
			}
		}

		[Fact]
		public void RestartShowsWhatTheLastGameSaved()
		{
			string folder = nsGame.NewSaveFolder();
			string before;
			using (nsGame game = new nsGame( folder ))
			{
				// Forty seconds of play must raise the kill count above 0, checked after exit, or
				// the comparison on restart would prove nothing.
				game.Wait( 40 );
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				game.Tap( "UI Canvas/Menu Popup/Exit" );
				before = game.Show();
				// The Apply tap ends the process, so DoUntilExit reads to the end instead of
				// waiting for a wait 0 echo.
				game.DoUntilExit( "tap UI Canvas/Msg Apply Cancel/Apply" );
			}
			Assert.True( nsGame.Count( before, "UI Canvas/Info Bar/Kill" ) > 0 );
			using (nsGame game = new nsGame( folder ))
			{
				string after = game.Show();
				Assert.Equal( nsGame.Text( before, "UI Canvas/Info Bar/Kill" ), nsGame.Text( after, "UI Canvas/Info Bar/Kill" ) );
				Assert.Equal( nsGame.Text( before, "UI Canvas/Info Bar/Gold" ), nsGame.Text( after, "UI Canvas/Info Bar/Gold" ) );
			}
		}

		[Fact]
		public void OldSaveIsConvertedAndPlayed()
		{
			string folder = nsGame.NewSaveFolder();
			nsSNewData fresh = nsGame.NewSave( nsGame.NewSaveFolder() );
			nsSData old = new nsSData();
			// Fills every nsSData field from the same-named nsSNewData field of a fresh save; a
			// field missing from the new type makes GetField return null and this line throw.
			foreach (FieldInfo field in typeof( nsSData ).GetFields())
				field.SetValue( old, typeof( nsSNewData ).GetField( field.Name ).GetValue( fresh ) );
			old.gold = 777;
			old.killCount = 42;
			old.weaponLevel[3] = 9;
			nsGame.WriteSave( folder, old, kSave.path_Ver000 );
			using (nsGame game = new nsGame( folder ))
			{
				string screen = game.Show();
				Assert.Equal( "777", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "42", nsGame.Text( screen, "UI Canvas/Info Bar/Kill" ) );
				// The value 9 at index 3 appears as wall 4 at lv 10.
				Assert.Contains( "wall 4: lv 10,", screen );
				Assert.Equal( "", game.Errors );
			}
			// Reads the version-1 file, so the game must have written the converted save itself.
			nsSNewData converted = nsGame.ReadSave( folder );
			Assert.Equal( 777, converted.gold );
			Assert.Equal( new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, converted.wallHp );
			Assert.False( converted.hellMode );
			Assert.Equal( fresh.collectionRankCounts.Length, converted.completeAchievements.Length );
		}

		/// <summary>
		/// Every restart rests on this: each field of the save survives nsSaveLoad.
		/// </summary>
		[Fact]
		public void SaveKeepsEveryField()
		{
			string folder = nsGame.NewSaveFolder();
			nsSNewData data = nsGame.NewSave( folder );
			// Each field gets its own value, so a field lost or swapped with another fails the
			// comparison below.
			data.dataVersion = 7; data.gold = 11; data.jewel = 12; data.collection = 13; data.killCount = 14;
			data.collectionRankCounts[2] = 15; data.collected[1][3] = true; data.completeAchievements[4] = true;
			data.droneType = 2; data.droneRemainTime = 16; data.weaponLevel[5] = 17; data.weaponRankLevelCutline[6][1] = 18;
			data.wallType[7] = 3; data.wallRemainTime[8] = 19; data.hellMode = true; data.hellKillCount = 20;
			data.hellScore = 21; data.hellHighScore = 22; data.wallHp[9] = 23; data.repairKit = 24; data.openDrone = true;
			nsGame.WriteSave( folder, data );
			nsSNewData read = nsGame.ReadSave( folder );
			foreach (FieldInfo field in typeof( nsSNewData ).GetFields())
				Assert.Equal( field.GetValue( data ), field.GetValue( read ) );
		}
	}
}
