/*
 * Drives the shop through a running player. Each test seeds a new save with just the currency a
 * purchase needs, opens the shop, and taps rows and dialog buttons. It then reads counters and
 * messages from the printed screen and, once, from the save file. Rows are addressed by handle:
 * the first has no suffix and later ones add #n, so reordering the shop list changes which
 * purchase a test makes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// The shop's random boxes, drones, jewel packs and exchanges, and the rules they rest on.
	/// </summary>
	public class ShopTests
	{
		const string list = "UI Canvas/Shop Popup/Mask/List/List_Child";

		/// <summary>
		/// Each shop test starts here from a fresh save folder, altered only by _change, with the
		/// shop popup already open.
		/// </summary>
		static nsGame OpenShop(System.Action<nsSNewData> _change, bool _billingHost = false)
		{
			nsGame game = nsGame.Start( _change, _billingHost );
			game.Tap( "UI Canvas/Menu Buttons/Shop" );
			return game;
		}

		[Fact]
		public void RandomBoxGivesACollectibleWithItsMessage()
		{
			using (nsGame game = OpenShop( data => data.gold = kPrice.shop[kShop.randomBox_N] ))
			{
				game.Tap( list + "/Buy" );
				// The screen prints each text on one line, with newlines written as a backslash
				// and n, hence the Replace.
				Assert.Equal( kMsgBox.content_Randombox[0].Replace( "\n", "\\n" ), nsGame.Text( game.Show(), "UI Canvas/Msg Apply Cancel/Content" ) );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				string screen = game.Show();
				Assert.Equal( kMsgBox.title_BuyComplete, nsGame.Text( screen, "UI Canvas/Msg Collection/Title" ) );
				Assert.Matches( "^Rank [DCBA] No\\.", nsGame.Text( screen, "UI Canvas/Msg Collection/Content" ) );
				Assert.Matches( "sprite=[DCBA]_0", nsGame.Line( screen, "UI Canvas/Msg Collection/Icon" ) );
				// Gold was seeded to exactly one box's price, so 0 shows the price was taken once
				// and in full.
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "1", nsGame.Text( screen, "UI Canvas/Info Bar/Collection" ) );
				// Read from disk while the game still runs, so the purchase is already saved, not
				// only shown.
				Assert.Equal( 1, nsGame.ReadSave( game.SaveFolder ).collectionRankCounts.Sum() );
			}
		}

		/// <summary>
		/// A cancelled purchase is not made by the OK of a later message.
		/// </summary>
		[Fact]
		public void CancelledBoxIsNotBoughtByALaterOk()
		{
			using (nsGame game = OpenShop( data => data.gold = kPrice.shop[kShop.randomBox_N] ))
			{
				game.Tap( list + "/Buy" );
				game.Tap( "UI Canvas/Msg Apply Cancel/Cancel" );
				// Row #2 is paid in jewels and this save has none. Afterwards, gold still at the
				// box price and no collectible show that the later OK did not complete the
				// cancelled box.
				game.Tap( list + "#2/Buy" );
				game.Tap( "UI Canvas/Msg Apply/Apply" );
				string screen = game.Show();
				Assert.Equal( kPrice.shop[kShop.randomBox_N], nsGame.Count( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Collection" ) );
			}
		}

		/// <summary>
		/// The normal box offers D to A ranks, the premium one C to S.
		/// </summary>
		[Fact]
		public void BoxesDrawTheRanksTheyOffer()
		{
			int boxes = 150;
			using (nsGame game = OpenShop( data =>
			{
				// Currencies cover exactly 150 boxes of each kind, so the final jewel count of 0
				// proves every premium draw was paid.
				data.gold = kPrice.shop[kShop.randomBox_N] * boxes;
				data.jewel = kPrice.shop[kShop.randomBox_P] * boxes;
			} ))
			{
				string normal = string.Concat( Draw( game, list, boxes ) );
				Assert.Contains( "D", normal );
				Assert.DoesNotContain( "S", normal );
				string premium = string.Concat( Draw( game, list + "#2", boxes ) );
				Assert.DoesNotContain( "D", premium );
				Assert.Contains( "C", premium );
				Assert.Equal( "0", nsGame.Text( game.Show(), "UI Canvas/Info Bar/Jewel" ) );
			}
		}

		/// <summary>
		/// The ranks drawn, in the order D, C, B, A, S.
		/// </summary>
		static SortedSet<string> Draw(nsGame _game, string _row, int _boxes)
		{
			// Keeps distinct ranks ordered by their place in DCBAS, so concatenating a run that
			// met every normal rank gives DCBA.
			SortedSet<string> ranks = new SortedSet<string>( Comparer<string>.Create( (a, b) => "DCBAS".IndexOf( a ).CompareTo( "DCBAS".IndexOf( b ) ) ) );
			for (int i = 0; i < _boxes; ++i)
			{
				_game.Tap( _row + "/Buy" );
				_game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				string content = nsGame.Text( _game.Show(), "UI Canvas/Msg Collection/Content" );
				ranks.Add( Regex.Match( content, "^Rank (.)" ).Groups[1].Value );
				_game.Tap( "UI Canvas/Close Msg" );
			}
			return ranks;
		}

		[Fact]
		public void DroneStartsWithItsTimer()
		{
			using (nsGame game = OpenShop( data => data.jewel = 3 ))
			{
				Assert.Null( nsGame.Line( game.Show(), list + "#6/Buy" ) );
				game.Tap( list + "#3/Buy" );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				string screen = game.Show();
				Assert.Equal( "'전술 드론'을 구매했습니다.\\n남은 시간: 0시간 30분 0초", nsGame.Text( screen, "UI Canvas/Msg Apply/Content" ) );
				Assert.Equal( "00:30:00", nsGame.Text( screen, "Gold Canvas/Drone/Time" ) );
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				// 2.2 seconds move the display from 00:30:00 to 00:29:58, so a partial third
				// second is not yet counted.
				game.Wait( 2.2f );
				Assert.Equal( "00:29:58", nsGame.Text( game.Show(), "Gold Canvas/Drone/Time" ) );
			}
		}

		[Fact]
		public void ExchangeTurnsJewelsIntoGold()
		{
			using (nsGame game = OpenShop( data => data.jewel = 30 ))
			{
				game.Tap( list + "#12/Buy" );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				string screen = game.Show();
				Assert.Equal( "'보석 30개'를 골드로 교환했습니다.\\n골드: 0 → 30000000 (+30000000)", nsGame.Text( screen, "UI Canvas/Msg Apply/Content" ) );
				Assert.Equal( "30000000", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
			}
		}

		/// <summary>
		/// The billing stand-in answers unpaid; only the billing answer itself credits a pack, by the
		/// pack's own size.
		/// </summary>
		[Fact]
		public void OnlyAPaidPackCreditsItsJewels()
		{
			// True starts nsBillingHost, which is the player plus a bill command, instead of the
			// plain player.
			using (nsGame game = OpenShop( data => { }, true ))
			{
				game.Tap( list + "#7/Buy" );
				string screen = game.Show();
				Assert.Equal( "0", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Msg Apply/Content" ) );

				// The host handles bill itself without passing it to the player; Do still returns
				// once its trailing wait 0 has been answered.
				game.Do( "bill " + kIAB.jewel_10 );
				screen = game.Show();
				Assert.Equal( "10", nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) );
				Assert.Equal( "'보석 10개'를 구매했습니다.\\n보석: 0 → 10 (+10)", nsGame.Text( screen, "UI Canvas/Msg Apply/Content" ) );
				game.Tap( "UI Canvas/Msg Apply/Apply" );

				game.Do( "bill " + kIAB.jewel_500 );
				// The 10 already held plus the 500 pack give 510, so the credit follows the billed
				// sku, not the row tapped earlier.
				Assert.Equal( "510", nsGame.Text( game.Show(), "UI Canvas/Info Bar/Jewel" ) );
			}
		}
	}
}
