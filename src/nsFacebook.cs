using UnityEngine;
using System;

namespace GALVETIX
{
	/// <summary>
	/// Shares the kill count through Facebook's share page, opened like the store pages of the
	/// menu's other-game buttons; there is no Facebook SDK.
	/// </summary>
	public class nsFacebook : nsMonoSingleton<nsFacebook>
	{
		private static readonly string shareUrl = "https://www.facebook.com/sharer/sharer.php?u={0}&quote={1}";
		private static readonly string storeUrl = "https://play.google.com/store";
		private static readonly string shareText = "좀비를 {0}마리 처치했습니다!";

		private nsFacebook()
		{
		}

		public void Connect(long _killCount)
		{
			Application.OpenURL( string.Format( shareUrl, Uri.EscapeDataString( storeUrl ),
				Uri.EscapeDataString( string.Format( shareText, _killCount ) ) ) );
		}
	}
}
