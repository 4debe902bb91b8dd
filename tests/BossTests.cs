/*
 * Drives a started game through the boss fight by seeding the save data with killCount 99, so the
 * next kill brings the boss. Each test reads the text dump of the scene that Show and WaitFor
 * return, one line per node. Handles picks out the nodes whose lines match a regex, and its
 * results feed Tap and Line. The game is disposed through using, and the tests check the final
 * state against the dump, mostly with Errors expected to be empty.
 */
using System.Linq;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Jobs 12, 3 and 13: the boss at its kill count, the drops it leaves, and the drone that
	/// collects them.
	/// </summary>
	public class BossTests
	{
		/// <summary>
		/// Matches a Gold Canvas node line that has a sprite and the [tap] marker, which makes it a
		/// drop; the tests narrow it by replacing \S+ with a sprite pattern.
		/// </summary>
		const string drops = "^Gold Canvas/.*  sprite=\\S+  \\[tap\\]";
		/// <summary>
		/// Matches the arrow nodes, and the tests expect one arrow for each waiting drop.
		/// </summary>
		const string arrows = "^Gold Canvas/.*  sprite=ItemArrow$";

		[Fact]
		public void BossComesAtItsKillCountAndDropsWhenItDies()
		{
			using (nsGame game = nsGame.Start( data => data.killCount = 99 ))
			{
				// From 99 kills the boss appears with the kill count at 100, the boss music and
				// the boss gauge.
				string screen = game.WaitFor( s => s.Contains( "boss: hp" ), 60 );
				Assert.Contains( "bgm: BGM_Boss", screen );
				Assert.Equal( 100, nsGame.Count( screen, "UI Canvas/Info Bar/Kill" ) );
				Assert.Contains( "UI Canvas/Boss Hp Gauge  sprite=Gauge", screen );
				game.Wait( 3 );
				// While the boss is up, wall 1 has no zombies coming and none at the wall.
				Assert.Contains( "wall 1: lv 1, Wall_08_Default, zombies 0 coming, 0 at the wall, 5 away", game.Show() );

				screen = game.WaitFor( s => s.Contains( "fill=" ), 30 );
				Assert.Contains( "boss: hp", screen );
				// Waits until no line shows the boss's hp, which means the boss has died.
				screen = game.WaitFor( s => s.Contains( "boss: hp" ).Equals( false ), 60 );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Boss Hp Gauge" ) );
				Assert.Contains( "bgm: BGM_Main", screen );
				// The boss kill raises the count from 100 to 101, and it leaves at least five
				// drops behind.
				Assert.Equal( 101, nsGame.Count( screen, "UI Canvas/Info Bar/Kill" ) );
				Assert.True( nsGame.Handles( screen, drops ).Length >= 5, screen );
				game.Wait( 3 );
				// Once the boss is gone, zombies come to wall 1 again.
				Assert.Matches( "wall 1: lv 1, Wall_08_Default, zombies [1-5] coming", game.Show() );
				Assert.Equal( "", game.Errors );
			}
		}

		/// <summary>
		/// A tapped drop flies to its counter; a drop left alone vanishes after 60 s. Each waiting
		/// drop has its arrow.
		/// </summary>
		[Fact]
		public void TappedDropsCountAndUntouchedOnesVanish()
		{
			using (nsGame game = nsGame.Start( data => data.killCount = 99 ))
			{
				// Narrows the drops to collectibles, whose sprites are a rank letter, an
				// underscore and digits.
				string collectibles = drops.Replace( "\\S+", "[DCBA]_\\d+" );
				string screen = game.WaitFor( s => nsGame.Handles( s, collectibles ).Length > 0, 300 );
				// Keeps the full line of every drop, so that after the wait each one can be
				// checked as gone.
				string[] left = nsGame.Handles( screen, drops ).Select( handle => nsGame.Line( screen, handle ) ).ToArray();
				Assert.Equal( left.Length, nsGame.Handles( screen, arrows ).Length );
				string collectible = nsGame.Handles( screen, collectibles ).First();
				game.Tap( collectible );
				game.Wait( 1 );
				screen = game.Show();
				// The first collectible tapped in a fresh save raises Collection to 1, and its
				// node disappears.
				Assert.Equal( "1", nsGame.Text( screen, "UI Canvas/Info Bar/Collection" ) );
				Assert.Null( nsGame.Line( screen, collectible ) );
				Assert.Equal( nsGame.Handles( screen, drops ).Length, nsGame.Handles( screen, arrows ).Length );

				// The drop's 60 s are counted in the item manager's ticks, which run a little slower
				// than the frames.
				game.Wait( 75 );
				screen = game.Show();
				foreach (string drop in left)
					Assert.DoesNotContain( drop, screen );
				Assert.Equal( nsGame.Handles( screen, drops ).Length, nsGame.Handles( screen, arrows ).Length );
			}
		}

		[Fact]
		public void RepeatCollectiblePaysItsRankGold()
		{
			// The gold paid for a repeat drop, indexed by rank in the order D, C, B, the same
			// order as "DCB" below.
			long[] rankGold = { 1000, 3000, 5000 };
			using (nsGame game = nsGame.Start( data =>
			{
				data.killCount = 99;
				// Marks every item of ranks D through B as collected, so any drop of those ranks
				// is a repeat.
				for (int rank = kCollection.d_Rank; rank <= kCollection.b_Rank; ++rank)
				{
					data.collected[rank] = Enumerable.Repeat( true, data.collected[rank].Length ).ToArray();
					data.collectionRankCounts[rank] = data.collected[rank].Length;
				}
				data.collection = 125;
			} ))
			{
				string collectibles = drops.Replace( "\\S+", "[DCB]_\\d+" );
				// Waits until a collectible is on screen and the boss is gone, then works on a
				// fresh dump taken one step later.
				string screen = game.WaitFor( s => nsGame.Handles( s, collectibles ).Length > 0 && s.Contains( "boss: hp" ).Equals( false ), 300 );
				game.Wait( 1 );
				screen = game.Show();
				string collectible = nsGame.Handles( screen, collectibles ).First();
				// Takes the rank from the first letter of the sprite; for example, a sprite C_7
				// gives index 1 and expects 3000 more gold.
				int rank = "DCB".IndexOf( nsGame.Line( screen, collectible ).Split( "sprite=" )[1][0] );
				long gold = nsGame.Count( screen, "UI Canvas/Info Bar/Gold" );
				game.Tap( collectible );
				game.Wait( 1 );
				screen = game.Show();
				Assert.Equal( gold + rankGold[rank], nsGame.Count( screen, "UI Canvas/Info Bar/Gold" ) );
				// A repeat pays gold but leaves Collection at its seeded 125.
				Assert.Equal( "125", nsGame.Text( screen, "UI Canvas/Info Bar/Collection" ) );
			}
		}

		[Fact]
		public void DroneCollectsDropsByItselfUntilItsTimeIsUp()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				data.killCount = 99;
				data.droneType = kDrone.type_001;
				// Gives the drone 100 of remaining time, which the Time node shows as 00:01:40.
				data.droneRemainTime = 100;
			} ))
			{
				Assert.Equal( "00:01:40", nsGame.Text( game.Show(), "Gold Canvas/Drone/Time" ) );
				game.WaitFor( s => nsGame.Handles( s, drops ).Length > 0, 90 );
				// The drone picks the drop up; it counts once it has flown to its counter.
				game.WaitFor( s => nsGame.Count( s, "UI Canvas/Info Bar/Collection" ) + nsGame.Count( s, "UI Canvas/Info Bar/Jewel" ) > 0, 30 );

				// The drone's expiry message box appears within 110 of waiting, and the drone's
				// Time node is removed.
				string screen = game.WaitFor( s => nsGame.Line( s, "UI Canvas/Msg Apply/Content" ) != null, 110 );
				Assert.Equal( "'전술 드론'의 사용 시간이 끝났습니다.", nsGame.Text( screen, "UI Canvas/Msg Apply/Content" ) );
				Assert.Null( nsGame.Line( screen, "Gold Canvas/Drone/Time" ) );
				Assert.Equal( "", game.Errors );
			}
		}
	}
}
