using System.Linq;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Jobs 10 and 11: the collection book, and the buffs that completed ranks turn on.
	/// </summary>
	public class CollectionTests
	{
		const string icons = "UI Canvas/Collection Popup/Mask/List/List_Child";
		const string tabs = "UI Canvas/Collection Popup/Collection Popup_Child";
		const string black = "RGBA(0.000, 0.000, 0.000, 1.000)";

		[Fact]
		public void BookLightsWhatIsCollectedAndDescribesIt()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				data.collected[kCollection.d_Rank][0] = true;
				data.collected[kCollection.c_Rank][2] = true;
			} ))
			{
				game.Tap( "UI Canvas/Menu Buttons/Collection" );
				string screen = game.Show();
				Assert.Equal( icons + "  sprite=D_001  [tap]", nsGame.Line( screen, icons ) );
				Assert.Contains( black, nsGame.Line( screen, icons + "#2" ) );
				Assert.Contains( "sprite=D_060", nsGame.Line( screen, icons + "#60" ) );

				game.Tap( icons + "#2" );
				Assert.Null( nsGame.Line( game.Show(), "UI Canvas/Msg Collection/Content" ) );
				game.Tap( icons );
				Assert.StartsWith( "Rank D No.001 ", nsGame.Text( game.Show(), "UI Canvas/Msg Collection/Content" ) );
				game.Tap( "UI Canvas/Close Msg" );

				game.Tap( tabs + "#2" );
				screen = game.Show();
				Assert.Contains( "sprite=Rank_01", nsGame.Line( screen, tabs + "#2" ) );
				Assert.Contains( "sprite=Rank_06", nsGame.Line( screen, tabs ) );
				Assert.Equal( icons + "#3  sprite=C_003  [tap]", nsGame.Line( screen, icons + "#3" ) );
				Assert.Contains( black, nsGame.Line( screen, icons ) );
				Assert.Null( nsGame.Line( screen, icons + "#41" ) );
				game.Tap( icons + "#3" );
				Assert.StartsWith( "Rank C No.003 ", nsGame.Text( game.Show(), "UI Canvas/Msg Collection/Content" ) );
			}
		}

		/// <summary>
		/// A rank complete in the save turns its buff on silently; completing one in play shows it.
		/// </summary>
		[Fact]
		public void CompletedRanksTurnTheirBuffsOn()
		{
			using (nsGame game = nsGame.Start( data =>
			{
				data.killCount = 99;
				data.collectionRankCounts[kCollection.a_Rank] = data.collected[kCollection.a_Rank].Length;
				// One D collectible short of D, C and B complete: the next new D completes them.
				data.collectionRankCounts[kCollection.d_Rank] = data.collected[kCollection.d_Rank].Length - 1;
				data.collectionRankCounts[kCollection.c_Rank] = data.collected[kCollection.c_Rank].Length;
				data.collectionRankCounts[kCollection.b_Rank] = data.collected[kCollection.b_Rank].Length;
			} ))
			{
				string screen = game.Show();
				Assert.Equal( "UI Canvas/Info Bar/Buff Gold  sprite=Buff_1_Gold  [tap]", nsGame.Line( screen, "UI Canvas/Info Bar/Buff Gold" ) );
				Assert.Contains( "color=", nsGame.Line( screen, "UI Canvas/Info Bar/Buff Mining" ) );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Msg Buff/Effect" ) );

				// The boss at kill 100 drops collectibles, most of them D.
				string d = "^Gold Canvas/.*  sprite=D_\\d+  \\[tap\\]";
				screen = game.WaitFor( s => nsGame.Handles( s, d ).Length > 0, 300 );
				game.Tap( nsGame.Handles( screen, d ).First() );
				game.Wait( 1 );
				screen = game.Show();
				Assert.Equal( kMsgBox.content_Buff[kCollectionBuff.mining_001].Replace( "\n", "\\n" ), nsGame.Text( screen, "UI Canvas/Msg Buff/Effect" ) );
				Assert.Equal( "UI Canvas/Info Bar/Buff Mining  sprite=Buff_0_Mining  [tap]", nsGame.Line( screen, "UI Canvas/Info Bar/Buff Mining" ) );
				game.Tap( "UI Canvas/Close Msg" );

				// Mining pays double, and the gold buff doubles all gold again: 12 * 2 * 2.
				long gold = nsGame.Count( game.Show(), "UI Canvas/Info Bar/Gold" );
				game.Tap( "UI Canvas/Mining" );
				game.Wait( 1 );
				Assert.Equal( gold + 48, nsGame.Count( game.Show(), "UI Canvas/Info Bar/Gold" ) );

				// An icon tells its buff's effect.
				game.Tap( "UI Canvas/Info Bar/Buff Gold" );
				Assert.Equal( kMsgBox.content_Buff[kCollectionBuff.gold_001], nsGame.Text( game.Show(), "UI Canvas/Msg Buff/Effect" ) );
			}
		}
	}
}
