using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Jobs 2 and 4: the walls kill zombies for gold, and the pick mines gold.
	/// </summary>
	public class DefenceTests
	{
		[Fact]
		public void WallsKillComingZombiesForGold()
		{
			using (nsGame game = new nsGame())
			{
				string screen = game.Show();
				Assert.Contains( "wall 1: lv 1, Wall_08_Default, zombies 1 coming", screen );
				game.Wait( 41 );
				screen = game.Show();
				long kills = nsGame.Count( screen, "UI Canvas/Info Bar/Kill" );
				Assert.True( kills >= 12, screen );
				// Killed zombies come back from outside the screen.
				Assert.Matches( "zombies [1-9] coming", screen );
				// Each kill's gold flies to the counter: 10 a kill at level 1.
				game.Wait( 1 );
				Assert.True( nsGame.Count( game.Show(), "UI Canvas/Info Bar/Gold" ) >= kills * 10 );
				Assert.Equal( "", game.Errors );
			}
		}

		[Fact]
		public void PickPaysMiningGold()
		{
			using (nsGame game = new nsGame())
			{
				// Rarely the pick finds a jewel instead.
				game.Tap( "UI Canvas/Mining" );
				game.Wait( 1 );
				string screen = game.Show();
				Assert.True( nsGame.Text( screen, "UI Canvas/Info Bar/Gold" ) == "12" || nsGame.Text( screen, "UI Canvas/Info Bar/Jewel" ) == "1" );
			}
		}
	}
}
