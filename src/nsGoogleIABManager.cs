using UnityEngine;
using System;
using LitJson;

namespace GALVETIX
{
	/// <summary>
	/// @brief Google IAB에서 인앱구매를 관리
	/// </summary>
	public class nsGoogleIABManager : nsMonoSingleton<nsGoogleIABManager>
	{
		private AndroidJavaObject curActivity;

		private int buyItemCode = 0;
		private int consumeItemCode = 0;

		public VoidParameterInt1 BuySuccess;

		private int buySuccessNum = 1;

		/// <summary>
		/// @brief 로그를 체크하기 위한 문자열
		/// </summary>
		public string strLog = "Belmetra Google IAB";

		private void Awake()
		{
			// curActivity is set only on Android. On every other platform it stays null.
			if(Application.platform.Equals(RuntimePlatform.Android))
			{
				// 자바의 UnityPlayer 클래스 가져옴
				AndroidJavaClass playerClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );

				// Activity의 정적 변수값을 가져옴
				curActivity = playerClass.GetStatic<AndroidJavaObject>( "currentActivity" );
			}
		}

		protected void SetLog( string _strLog )
		{
			strLog = _strLog;
		}

		/// <summary>
		/// @brief Google IAB init
		/// </summary>
		public void InAppInit( bool bDebug = false )
		{
			string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

			if( object.Equals( curActivity, null ) )
			{
				SetLog( "curActivity is null" );
			}
			else
			{
				SetLog( "curActivity Set" );
			}

			curActivity.Call( "InAppInit_U", base64EncodedPublicKey, bDebug );
		}

		/// <summary>
		/// @brief Google IAB init 결과
		/// </summary>
		private void InAppInitResult_J( string strResult )
		{
			SetLog( "InApp Init " + strResult );
		}

		/// <summary>
		/// @brief Google IAB 아이템을 구매
		/// </summary>
		public void InAppBuyItem( string strItemId )
		{
			curActivity.Call( "InAppBuyItem_U", strItemId );
		}

		/// <summary>
		/// @brief Google IAB 아이템 구매 결과
		/// </summary>
		private void InAppBuyItemResult_J( string strResult )
		{
			JsonData JsonResult = JsonMapper.ToObject( strResult );
			
			// Convert.ToInt32 throws if "Result" is not numeric text.
			buyItemCode = Convert.ToInt32(JsonResult["Result"].ToString());

			SetLog (buyItemCode.ToString());

			// Only -1005 is logged as a cancel. Every other code takes the failure log. Items are
			// granted only from InAppConsumeResult_J.
			switch( buyItemCode )
			{
				case -1005: // cancel
					SetLog( "InAppBuyItem Cancel" );
					break;

				default: // fail
					SetLog( "InAppBuyItem Failed. Error Code : " + buyItemCode );
					break;
			}
		}

		private void InAppBuySuccess_J( string strResult )
		{
			buySuccessNum = Convert.ToInt32( strResult );
		}

		/// <summary>
		/// @brief Google IAB 아이템 소모 결과
		/// </summary>
		private void InAppConsumeResult_J( string strResult )
		{
			JsonData JsonResult = JsonMapper.ToObject( strResult );

			consumeItemCode = Convert.ToInt32(JsonResult["Result"].ToString());

			switch( consumeItemCode )
			{
				// Result 0 is the only code that reads OrderId and Sku and goes on to grant.
				case 0: // success
					// 원하는 문자열로 파싱하여 사용해도 되고, Json의 key(OrderId, Sku 등)로 접근해도 됨

					string strOrderId = JsonResult["OrderId"].ToString();
					string strSKU = JsonResult["Sku"].ToString(); // 구매했던 아이템 구분자 문자열 등

					SetLog( "InAppConsume Success." + strOrderId + strSKU );

					ConsumeSuccess( strSKU );
					break;
				default: // fail
					SetLog( "InAppConsume Failed" );
					break;
			}
		}

		/// <summary>
		/// Maps a consumed SKU to its kShop code. An unmatched SKU, or no BuySuccess subscriber,
		/// grants nothing.
		/// </summary>
		private void ConsumeSuccess( string _strResult )
		{
			if( _strResult.Equals( kIAB.jewel_10 ) )
			{
				if( BuySuccess != null )
				{
					BuySuccess( kShop.jewel_10 );
				}
			}
			else if( _strResult.Equals( kIAB.jewel_20 ) )
			{
				if( BuySuccess != null )
				{
					BuySuccess( kShop.jewel_20 );
				}
			}
			else if( _strResult.Equals( kIAB.jewel_50 ) )
			{
				if( BuySuccess != null )
				{
					BuySuccess( kShop.jewel_50 );
				}
			}
			else if( _strResult.Equals( kIAB.jewel_100 ) )
			{
				if( BuySuccess != null )
				{
					BuySuccess( kShop.jewel_100 );
				}
			}
			else if( _strResult.Equals( kIAB.jewel_500 ) )
			{
				if( BuySuccess != null )
				{
					BuySuccess( kShop.jewel_500 );
				}
			}
		}
	}
}
