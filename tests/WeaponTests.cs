/*
 * Upgrades unit weapons through the unit menu and the weapon popup, then checks levels, gold,
 * prices and price colour on the printed screen. Gold is seeded so one upgrade is affordable and
 * the next is not. The weapon level is seeded at the top so the next upgrade asks for a rank-up.
 */
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Jobs 5 to 7: upgrading a unit's weapon from its menu and from the armoury, and its rank-up.
	/// </summary>
	public class WeaponTests
	{
		const string unit = "UI Canvas/Right Unit Parent/Right Unit Parent_Child";
		const string price = "UI Canvas/Select Unit Menu/Upgrade/Price";
		/// <summary>
		/// The colour a price line carries when the gold held is below that price.
		/// </summary>
		const string red = "RGBA(1.000, 0.000, 0.000, 1.000)";

		[Fact]
		public void UpgradeSpendsGoldUntilTooLittleIsLeft()
		{
			using (nsGame game = nsGame.Start( data => data.gold = 150 ))
			{
				game.Tap( unit );
				string screen = game.Show();
				Assert.Equal( "100", nsGame.Text( screen, price ) );
				Assert.DoesNotContain( red, nsGame.Line( screen, price ) );

				game.Tap( "UI Canvas/Select Unit Menu/Upgrade" );
				screen = game.Show();
				Assert.Equal( "2", nsGame.Text( screen, unit + "/Level" ) );
				Assert.Equal( "50", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Contains( "sprite=Weapon_001", nsGame.Line( screen, unit + "/Weapon" ) );
				Assert.Equal( "200", nsGame.Text( screen, price ) );
				// The 50 gold left is below the new price of 200, so the price turns red and the
				// next tap changes nothing.
				Assert.Contains( red, nsGame.Line( screen, price ) );

				game.Tap( "UI Canvas/Select Unit Menu/Upgrade" );
				screen = game.Show();
				Assert.Equal( "2", nsGame.Text( screen, unit + "/Level" ) );
				Assert.Equal( "50", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "", game.Errors );
			}
		}

		[Fact]
		public void RankUpAtTheTopLevelOnlyAfterConfirming()
		{
			using (nsGame game = nsGame.Start( data => data.weaponLevel[0] = kInt.maxWeaponLv ))
			{
				game.Tap( unit );
				Assert.Equal( "100", nsGame.Text( game.Show(), unit + "/Level" ) );

				game.Tap( "UI Canvas/Select Unit Menu/Upgrade" );
				Assert.Equal( kMsgBox.content_CheckRankUp.Replace( "\n", "\\n" ), nsGame.Text( game.Show(), "UI Canvas/Msg Apply Cancel/Content" ) );
				// Cancel leaves the level at 100; a later Upgrade tap asks again.
				game.Tap( "UI Canvas/Msg Apply Cancel/Cancel" );
				Assert.Equal( "100", nsGame.Text( game.Show(), unit + "/Level" ) );

				game.Tap( "UI Canvas/Select Unit Menu/Upgrade" );
				game.Tap( "UI Canvas/Msg Apply Cancel/Apply" );
				string screen = game.Show();
				// Confirming turns level 100 into 1A, and the first unit is the one reported as
				// wall 1.
				Assert.Equal( "1A", nsGame.Text( screen, unit + "/Level" ) );
				Assert.Null( nsGame.Line( screen, "UI Canvas/Msg Apply Cancel/Content" ) );
				Assert.Contains( "wall 1: lv 1A,", screen );
			}
		}

		[Fact]
		public void ArmouryBuyButtonUpgradesTheSelectedUnit()
		{
			using (nsGame game = nsGame.Start( data => data.gold = 1000 ))
			{
				// #2 selects the second unit, so the first staying at level 1 shows the popup
				// upgrades only the selected one.
				game.Tap( unit + "#2" );
				game.Tap( "UI Canvas/Select Unit Menu/Weapon" );
				string screen = game.Show();
				Assert.Equal( "100", nsGame.Text( screen, "UI Canvas/Weapon Popup/Mask/List/Buy Button/Price" ) );

				game.Tap( "UI Canvas/Weapon Popup/Mask/List/Buy Button" );
				screen = game.Show();
				Assert.Equal( "2", nsGame.Text( screen, unit + "#2/Level" ) );
				Assert.Equal( "1", nsGame.Text( screen, unit + "/Level" ) );
				Assert.Equal( "900", nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) );
				Assert.Equal( "200", nsGame.Text( screen, "UI Canvas/Weapon Popup/Mask/List/Buy Button/Price" ) );
			}
		}
	}
}
