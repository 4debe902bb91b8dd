/*
 * Checks wall charms bought with jewels from the Charm menu of a wall unit. Each test taps through
 * the menu and its message boxes, reads the text dump from Show, and compares the jewel count, the
 * unit's Time and Charm nodes and the wall sprite. A "#n" suffix on a path picks another of the
 * nodes that share that name.
 */
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Wall charms bought with jewels per wall.
	/// </summary>
	public class CharmTests
	{
		/// <summary>
		/// The unit node of wall 1; the suffix "#2" on this path targets wall 2.
		/// </summary>
		const string unit = "UI Canvas/Right Unit Parent/Right Unit Parent_Child";
		const string list = "UI Canvas/Effect Popup/Mask/List/List_Child";

		/// <summary>
		/// Reads the Content text of the named message box under UI Canvas.
		/// </summary>
		static string Content(string _screen, string _box)
		{
			return nsGame.Text( _screen, "UI Canvas/" + _box + "/Content" );
		}

		[Fact]
		public void ChargesExtendsReplacesAndRefuses()
		{
			using (nsGame game = nsGame.Start( data => data.jewel = 10 ))
			{
				game.Tap( unit );
				game.Tap( "UI Canvas/Select Unit Menu/Charm" );
				string screen = game.Show();
				// The first charm costs 3, so with 10 jewels the first purchase leaves 7 and the
				// second leaves 4.
				Assert.Equal( "3", nsGame.Text( screen, list + "/Buy/Price" ) );

				game.Tap( list + "/Buy" );
				Assert.Equal( kMsgBox.content_WallEffect[0], Content( game.Show(), "Msg Apply Cancel" ) );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				screen = game.Show();
				Assert.StartsWith( "'무기 공격력 강화' 부적을 붙였습니다.\\n남은 시간: 0시간 30분 0초", Content( screen, "Msg Apply" ) );
				Assert.Equal( "7", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Equal( "00:30:00", nsGame.Text( screen, unit + "/Time" ) );
				Assert.Contains( "sprite=Icon_0", nsGame.Line( screen, unit + "/Charm" ) );
				Assert.Contains( "wall 1: lv 1, Wall_00,", screen );
				game.Tap( "UI Canvas/Msg Apply/Apply" );

				// The same charm adds its time.
				game.Tap( list + "/Buy" );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				game.Tap( "UI Canvas/Msg Apply/Apply" );
				screen = game.Show();
				// Buying the same charm again charges 3 more and adds 30 minutes, taking the time
				// from 00:30:00 to 01:00:00.
				Assert.Equal( "4", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Equal( "01:00:00", nsGame.Text( screen, unit + "/Time" ) );

				// Another charm warns, then replaces it.
				game.Tap( list + "#3/Buy" );
				Assert.Equal( kMsgBox.content_DifferentWallEffect.Replace( "\n", "\\n" ), Content( game.Show(), "Msg Apply Cancel" ) );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				game.Tap( "UI Canvas/Msg Apply/Apply" );
				screen = game.Show();
				// The third charm costs 2, taking the jewels from 4 to 2, and it resets the time
				// to 00:30:00 and changes the wall sprite to Wall_02.
				Assert.Equal( "2", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Equal( "00:30:00", nsGame.Text( screen, unit + "/Time" ) );
				Assert.Contains( "wall 1: lv 1, Wall_02,", screen );

				// Too few jewels is refused.
				game.Tap( list + "#4/Buy" );
				screen = game.Show();
				Assert.Equal( kMsgBox.content_NotEnoughJewel, Content( screen, "Msg Apply" ) );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Msg Apply Cancel/Content" ) );
				game.Tap( "UI Canvas/Msg Apply/Apply" );
				Assert.Equal( "2", nsGame.Text( game.Show(), "UI Canvas/Info Bar/Jewel" ) );
				Assert.Equal( "", game.Errors );
			}
		}

		[Fact]
		public void StopsAtItsLimitAndExpires()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				data.jewel = 10;
				data.wallType[0] = kWallEffects.wall001;
				// Wall 1's time starts above kInt.timeLimit, so adding the charm's time is refused
				// without taking any jewels.
				data.wallRemainTime[0] = kInt.timeLimit + 1;
				data.wallType[1] = kWallEffects.wall005;
				data.wallRemainTime[1] = 2;
			} ))
			{
				game.Tap( unit );
				game.Tap( "UI Canvas/Select Unit Menu/Charm" );
				game.Tap( list + "/Buy" );
				string screen = game.Show();
				Assert.Equal( kMsgBox.content_LimitTimeOver.Replace( "\n", "\\n" ), Content( screen, "Msg Apply" ) );
				Assert.Equal( "10", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				// Wall 2's charm wall005 shows as sprite Wall_04, with 2 seconds left.
				Assert.Contains( "wall 2: lv 1, Wall_04,", screen );
				Assert.Equal( "00:00:02", nsGame.Text( screen, unit + "#2/Time" ) );

				// After 3 more the charm on wall 2 has run out: the wall goes back to its default
				// sprite, and its Time and Charm nodes are removed.
				game.Wait( 3 );
				screen = game.Show();
				Assert.Contains( "wall 2: lv 1, Wall_08_Default,", screen );
				Assert.Null( nsGame.Line( screen, unit + "#2/Time" ) );
				Assert.Null( nsGame.Line( screen, unit + "#2/Charm" ) );
			}
		}
	}
}
