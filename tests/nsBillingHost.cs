// Test helper: the player with the test's own billing answer. "bill <sku>" reports a paid pack
// of that sku the way the billing bridge answers a consumed purchase; the billing stand-in itself
// never does.
using System;
using UnityEngine;

namespace GALVETIX.Tests
{
	public static class nsBillingHost
	{
		public static int Main(string[] _args)
		{
			nsPlayer player = new nsPlayer( _args[0], Console.Out );
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.StartsWith( "bill " ))
				{
					GameObject.Find( "nsGoogleIABManager" ).SendMessage( "InAppConsumeResult_J",
						"{\"Result\":0,\"OrderId\":\"test-order\",\"Sku\":\"" + line.Substring( 5 ).Trim() + "\"}" );
					continue;
				}
				if (player.Do( line ).Equals( false ))
					break;
			}
			return 0;
		}
	}
}
