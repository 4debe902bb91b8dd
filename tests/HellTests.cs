/*
 * Plays hell mode through nsGame: each test starts the game from a save edited in place, taps
 * screen paths, waits game seconds and reads the text dump of the screen. The tests cover the
 * gate's help pages with the jewel check and repair-kit purchase, a full run to the score and back
 * to normal play, a score held back by an open message, and a save made in hell resuming there. Hp
 * reads a wall's hit points out of a dump, and Strong raises every weapon level so the walls kill
 * quickly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Hell mode, from the gate to the score and back.
	/// </summary>
	public class HellTests
	{
		const string help = "UI Canvas/Hell Help";
		/// <summary>
		/// With "#2" appended, the path names the second unit, which stands for wall 2 below.
		/// </summary>
		const string unit = "UI Canvas/Right Unit Parent/Right Unit Parent_Child";

		/// <summary>
		/// Captures the number after "hp" on the given wall's line; the colon after the number
		/// keeps wall 1 from matching wall 12. For "wall 1: lv 50, Wall_09_Hell, hp 500," it
		/// returns 500. No match gives an empty group and int.Parse throws.
		/// </summary>
		static int Hp(string _screen, int _wall)
		{
			return int.Parse( Regex.Match( _screen, "wall " + _wall + ": [^\\n]*, hp (-?\\d+)," ).Groups[1].Value );
		}

		static void Strong(nsSNewData _data)
		{
			// Each level set to 49 shows on screen as lv 50 in the asserts below.
			for (int i = 0; i < _data.weaponLevel.Length; ++i)
				_data.weaponLevel[i] = 49;
		}

		[Fact]
		public void GateRefusesEntryBelowThreeJewelsAndSellsRepairKits()
		{
			// Two jewels, one below what entry needs.
			using (nsGame game = nsGame.Start( data => data.jewel = 2 ))
			{
				game.Tap( "UI Canvas/Hell Gate" );
				string screen = game.Show();
				Assert.Contains( help + "  sprite=Hell_0", screen );
				// While the help is open the gate is hidden.
				Assert.Null( nsGame.Line( screen, "UI Canvas/Hell Gate" ) );
				game.Tap( help + "/Next" );
				Assert.Contains( help + "  sprite=Hell_1", game.Show() );
				game.Tap( help + "/Next" );
				screen = game.Show();
				Assert.Contains( help + "  sprite=Hell_2", screen );
				Assert.Equal( "보석이 3개 이상 있어야 입장할 수 있습니다.", nsGame.Text( screen, help + "/Refusal" ) );
				Assert.Null( nsGame.Line( screen, help + "/Enter" ) );

				// Buying leaves 10 repair kits and no jewels.
				game.Tap( help + "/Buy" );
				screen = game.Show();
				Assert.Equal( "x 10", nsGame.Text( screen, help + "/Repair Kits" ) );
				Assert.Equal( "x 0", nsGame.Text( screen, help + "/Jewels" ) );
				game.Tap( help + "/Close" );
				screen = game.Show();
				Assert.Null( nsGame.Line( screen, help ) );
				Assert.NotNull( nsGame.Line( screen, "UI Canvas/Hell Gate" ) );
			}
		}

		[Fact]
		public void HellRunEndsWithItsScoreAndGoesBackToNormal()
		{
			using (nsGame game = nsGame.Start( data => { data.jewel = 3; Strong( data ); } ))
			{
				game.Tap( "UI Canvas/Hell Gate" );
				game.Tap( help + "/Next" );
				game.Tap( help + "/Next" );
				game.Tap( help + "/Enter" );
				string screen = game.Show();
				// Entry costs the three jewels, and the hell flag is written to the save at once.
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Hell Gate" ) );
				Assert.True( nsGame.ReadSave( game.SaveFolder ).hellMode );

				screen = game.WaitFor( s => s.Contains( "bgm: BGM_Hell" ), 20 );
				Assert.Contains( "field: hell", screen );
				Assert.Equal( 500, Hp( screen, 1 ) );
				Assert.Contains( "wall 1: lv 50, Wall_09_Hell,", screen );
				// A falling hp shows zombies reaching the wall.
				screen = game.WaitFor( s => Hp( s, 1 ) < 500, 60 );

				screen = game.WaitFor( s => nsGame.Line( s, "UI Canvas/Msg Hell Score/Score" ) != null, 90 );
				// The score appears only once all twelve walls are down at hp 0.
				Assert.All( Enumerable.Range( 1, 12 ), wall => Assert.Contains( "wall " + wall + ": lv 50, Wall_10_HellDestroy, hp 0,", screen ) );
				long score = nsGame.Count( screen, "UI Canvas/Msg Hell Score/Score" );
				long kills = nsGame.Count( screen, "UI Canvas/Msg Hell Score/Kills" );
				// The n-th kill scores n.
				Assert.Equal( kills * (kills + 1) / 2, score );
				Assert.Equal( score.ToString(), nsGame.Text( screen, "UI Canvas/Info Bar/Hell/Hell Score" ) );

				game.Tap( "UI Canvas/Close Msg" );
				screen = game.WaitFor( s => s.Contains( "bgm: BGM_Main" ), 20 );
				game.Wait( 2 );
				screen = game.Show();
				Assert.DoesNotContain( "field: hell", screen );
				Assert.Contains( "wall 1: lv 50, Wall_08_Default,", screen );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Info Bar/Hell/Hell Score" ) );
				Assert.NotNull( nsGame.Line( screen, "UI Canvas/Hell Gate" ) );
				Assert.False( nsGame.ReadSave( game.SaveFolder ).hellMode );

				// The first run opens the hell drone in the shop, and the leaderboard has the score.
				game.Tap( "UI Canvas/Menu Buttons/Shop" );
				Assert.NotNull( nsGame.Line( game.Show(), "UI Canvas/Shop Popup/Mask/List/List_Child#6/Buy" ) );
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				game.Tap( "UI Canvas/Menu Popup/Leaderboard" );
				// The normal board stays 0 and the hell board holds this run's score.
				Assert.Contains( "received: leaderboard all: LEADERBOARD_ID_NORMAL=0, LEADERBOARD_ID_HELL=" + score, game.Show() );
				Assert.Equal( "", game.Errors );
			}
		}

		/// <summary>
		/// A message open when the last wall falls holds the score back until it is closed.
		/// </summary>
		[Fact]
		public void ScoreComesOnceTheMessageOpenAtTheLastFallIsClosed()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				// Every wall at 1 hp falls at the first hit.
				data.hellMode = true;
				for (int i = 0; i < data.wallHp.Length; ++i)
					data.wallHp[i] = 1;
			} ))
			{
				// Tapping the buff icon opens its message before the walls fall.
				game.Tap( "UI Canvas/Info Bar/Buff Mining" );
				game.WaitFor( s => Regex.Matches( s, "Wall_10_HellDestroy" ).Count.Equals( 12 ), 120 );
				game.Wait( 3 );
				// Three seconds after the last fall the score is still held.
				Assert.Null( nsGame.Line( game.Show(), "UI Canvas/Msg Hell Score/Score" ) );
				game.Tap( "UI Canvas/Close Msg" );
				game.Wait( 1 );
				Assert.NotNull( nsGame.Line( game.Show(), "UI Canvas/Msg Hell Score/Score" ) );
			}
		}

		[Fact]
		public void SaveMadeInHellResumesInHellWhereWallsAreRepaired()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				Strong( data );
				data.hellMode = true;
				data.hellKillCount = 3;
				// Six is the score three kills give: 1 + 2 + 3.
				data.hellScore = 6;
				data.repairKit = 2;
				for (int i = 0; i < data.wallHp.Length; ++i)
					data.wallHp[i] = 100;
				// Wall 2 is stored already fallen.
				data.wallHp[1] = 0;
			} ))
			{
				game.Wait( 3 );
				string screen = game.Show();
				Assert.Contains( "bgm: BGM_Hell", screen );
				Assert.Contains( "field: hell", screen );
				Assert.Equal( "6", nsGame.Text( screen, "UI Canvas/Info Bar/Hell/Hell Score" ) );
				Assert.Equal( "2", nsGame.Text( screen, "UI Canvas/Info Bar/Hell/Repair Kit" ) );
				Assert.Equal( 100, Hp( screen, 1 ) );
				Assert.Contains( "wall 2: lv 50, Wall_10_HellDestroy, hp 0,", screen );

				// A wall that stands is repaired by 40% of its 500 hp; a fallen one opens no menu. The
				// menu's shop button, closed in hell, only closes the menu.
				game.Tap( "UI Canvas/Menu Buttons/Menu" );
				game.Tap( "UI Canvas/Menu Popup/Shop" );
				game.Tap( unit );
				game.Tap( "UI Canvas/Select Unit Menu/Repair" );
				screen = game.Show();
				// 100 + 40% of 500 = 100 + 200 = 300, and one kit is used.
				Assert.Equal( 300, Hp( screen, 1 ) );
				Assert.Equal( "1", nsGame.Text( screen, "UI Canvas/Info Bar/Hell/Repair Kit" ) );
				game.Tap( unit + "#2" );
				Assert.Null( nsGame.Line( game.Show(), "UI Canvas/Select Unit Menu/Repair" ) );
			}
		}
	}
}
