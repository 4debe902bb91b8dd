/*
 * Connects the game to Google Play Games on Android: it signs the player in, reports leaderboard
 * scores, unlocks achievements and opens the built-in leaderboard and achievement screens. Each
 * public entry point checks isLogin. When it is false, the method activates PlayGamesPlatform,
 * authenticates, and does the requested work inside the success callback; otherwise it does the
 * work at once. Scores come from the shared nsItemManager instance, which is fetched lazily into
 * iItem. Achievement ids double as PlayerPrefs keys, so an id that was reported successfully is
 * not sent again. On other platforms the Android checks turn every call into a no-op.
 */
using UnityEngine;
using GooglePlayGames;

namespace GALVETIX
{
	public class nsGoogleServices : nsMonoSingleton<nsGoogleServices>
	{
        /// <summary>
        /// Two-state enum with LOCK = 0 and UNLOCK = 1.
        /// </summary>
        public enum AchievementState
		{
            LOCK,
            UNLOCK
        }
       
		/// <summary>
		/// Rank keys for OnAchievementWithRank. H has no case there, so passing it posts nothing.
		/// </summary>
		public enum kRank
		{
			D,
			C,
			B,
			A,
			S,
			H,
			All
		}

		/// <summary>
		/// Weapon level milestones, which CheckAchievementWithWeaponLv maps one-to-one to the A_Lv
		/// ids.
		/// </summary>
		public enum kLv
		{
			Lv20,
			Lv40,
			Lv60,
			Lv80,
			Lv100
		}

		/// <summary>
		/// Leaderboard and achievement id strings passed to the Social API. PostAchievement also
		/// uses each achievement id as its PlayerPrefs key.
		/// </summary>
		public struct IDs
		{
			public static readonly string normal_LB = "LEADERBOARD_ID_NORMAL";
			public static readonly string hell_LB = "LEADERBOARD_ID_HELL";

			public static readonly string A_RankD = "ACHIEVEMENT_ID_RANK_D";
			public static readonly string A_RankC = "ACHIEVEMENT_ID_RANK_C";
			public static readonly string A_RankB = "ACHIEVEMENT_ID_RANK_B";
			public static readonly string A_RankA = "ACHIEVEMENT_ID_RANK_A";
			public static readonly string A_RankS = "ACHIEVEMENT_ID_RANK_S";
			public static readonly string A_RankAll = "ACHIEVEMENT_ID_RANK_ALL";

			public static readonly string A_500Kill = "ACHIEVEMENT_ID_500_KILL";
			public static readonly string A_1000Kill = "ACHIEVEMENT_ID_1000_KILL";
			public static readonly string A_5000Kill = "ACHIEVEMENT_ID_5000_KILL";
			public static readonly string A_10000Kill = "ACHIEVEMENT_ID_10000_KILL";
			public static readonly string A_20000Kill = "ACHIEVEMENT_ID_20000_KILL";
			public static readonly string A_30000Kill = "ACHIEVEMENT_ID_30000_KILL";
			public static readonly string A_40000Kill = "ACHIEVEMENT_ID_40000_KILL";

			public static readonly string A_Lv20 = "ACHIEVEMENT_ID_LV20";
			public static readonly string A_Lv40 = "ACHIEVEMENT_ID_LV40";
			public static readonly string A_Lv60 = "ACHIEVEMENT_ID_LV60";
			public static readonly string A_Lv80 = "ACHIEVEMENT_ID_LV80";
			public static readonly string A_Lv100 = "ACHIEVEMENT_ID_LV100";
		}

		/// <summary>
		/// true면 Google Play 로그인 성공 상태
		/// </summary>
		private bool isLogin = false;

		/// <summary>
		/// 아이템 목록
		/// </summary>
		private nsItemManager iItem;

		/// <summary>
		/// Google Play Games 서비스와 로그인 및 리더보드를 사용함.
		/// </summary>
		/// <param name="_showBoard">리더 보드 출력 여부</param>
		/// <param name="_sendScore">점수 전송 여부</param>
		public void LoginWithLeaderBoard( bool _showBoard = false, bool _sendScore = false )
		{
			// On any platform other than Android the call is dropped, including any requested
			// score send or board display.
			if( Application.platform != RuntimePlatform.Android )
				return;
			
			if( object.Equals( iItem, null ) )
			{
				// Fetched on first use and kept. SendBoardScore reads KillCount and HellHighScore
				// from it.
				iItem = nsItemManager.Instance;
			}

			// Authenticate is asynchronous, so the score send and the board display wait in the
			// callback until sign-in succeeds. If sign-in fails, neither runs and isLogin stays
			// false, so the next call tries again.
			if( isLogin.Equals( false ) )
			{
				PlayGamesPlatform.DebugLogEnabled = true;
				
				// Activate the Google Play Games platform
				PlayGamesPlatform.Activate();
				
				// authenticate a user.
				Social.localUser.Authenticate( ( bool success ) => {
					if( success.Equals( true ) )
					{
						isLogin = true;
						
						if( _sendScore.Equals( true ) )
						{
							// Sending comes before showing, so the score reports are issued before
							// the board opens.
							SendBoardScore();
						}
						
						if( _showBoard.Equals( true ) )
						{
							ShowLeaderBoard();
						}
					}
				});
			}
			else
			{
				if( _sendScore.Equals( true ) )
				{
					SendBoardScore();
				}
				
				if( _showBoard.Equals( true ) )
				{
					ShowLeaderBoard();
				}
			}
		}

		/// <summary>
		/// Maps a rank to its achievement id and posts it without opening the achievements screen.
		/// </summary>
		public void OnAchievementWithRank( kRank _rank )
		{
			switch( _rank )
			{
				case kRank.D:
					LoginWithAchievement(false,true, IDs.A_RankD);
					break;
				case kRank.C:
					LoginWithAchievement(false,true, IDs.A_RankC);
					break;
				case kRank.B:
					LoginWithAchievement(false,true, IDs.A_RankB);
					break;
				case kRank.A:
					LoginWithAchievement(false,true, IDs.A_RankA);
					break;
				case kRank.S:
					LoginWithAchievement(false,true, IDs.A_RankS);
					break;
				case kRank.All:
					LoginWithAchievement(false,true, IDs.A_RankAll);
					break;
			}
		}

		/// <summary>
		/// Thresholds are checked independently, not with else-if, so a total unlocks every tier at
		/// or below it. For example, 12000 kills posts the 500, 1000, 5000 and 10000 ids, which is
		/// four calls. PostAchievement skips any id already recorded in PlayerPrefs.
		/// </summary>
		public void CheckAchievementWithTotalKill(long _totalKill)
		{
			if( _totalKill >= 500 )
			{
				LoginWithAchievement(false, true, IDs.A_500Kill);
			}

			if( _totalKill >= 1000 )
			{
				LoginWithAchievement(false, true, IDs.A_1000Kill);
			}

			if( _totalKill >= 5000 )
			{
				LoginWithAchievement(false, true, IDs.A_5000Kill);
			}

			if( _totalKill >= 10000 )
			{
				LoginWithAchievement(false, true, IDs.A_10000Kill);
			}

			if( _totalKill >= 20000 )
			{
				LoginWithAchievement(false, true, IDs.A_20000Kill);
			}

			if( _totalKill >= 30000 )
			{
				LoginWithAchievement(false, true, IDs.A_30000Kill);
			}

			if( _totalKill >= 40000 )
			{
				LoginWithAchievement(false, true, IDs.A_40000Kill);
			}
		}

		/// <summary>
		/// Each level posts only its own id. Lower levels are not posted here, unlike the kill
		/// tiers.
		/// </summary>
		public void CheckAchievementWithWeaponLv(kLv _lv)
		{
			switch( _lv )
			{
				case kLv.Lv20:
					LoginWithAchievement(false,true, IDs.A_Lv20);
					break;
				case kLv.Lv40:
					LoginWithAchievement(false,true, IDs.A_Lv40);
					break;
				case kLv.Lv60:
					LoginWithAchievement(false,true, IDs.A_Lv60);
					break;
				case kLv.Lv80:
					LoginWithAchievement(false,true, IDs.A_Lv80);
					break;
				case kLv.Lv100:
					LoginWithAchievement(false,true, IDs.A_Lv100);
					break;
			}
		}

		/// <summary>
		/// Google Play Games 서비스와 로그인 및 도전과제를 사용함.
		/// </summary>
		/// <param name="_sendAchievement">도전과제 전송 여부</param>
		/// <param name="_id">도전과제 ID</param>
		public void LoginWithAchievement( bool _showAchievements = false, bool _sendAchievement = false, string _id = "" )
		{
			if( Application.platform != RuntimePlatform.Android )
				return;
			
			if( object.Equals( iItem, null ) )
			{
				iItem = nsItemManager.Instance;
			}
			
			// Uses the same sign-in pattern as LoginWithLeaderBoard. While sign-in is pending, the
			// post, the achievements screen and the item-manager update all run inside the
			// callback.
			if( isLogin.Equals( false ) )
			{
				PlayGamesPlatform.DebugLogEnabled = true;
				
				// Activate the Google Play Games platform
				PlayGamesPlatform.Activate();
				
				// authenticate a user.
				Social.localUser.Authenticate( ( bool success ) => {
					if( success.Equals( true ) )
					{
						isLogin = true;
						
						if( _sendAchievement.Equals( true ) )
						{
							PostAchievement( _id );
						}
						
						if( _showAchievements.Equals( true ) )
						{
							ShowAchievement();
						}

						// Runs whenever sign-in succeeds, even when _sendAchievement is false or
						// _id is left at its default.
						if( iItem != null )
						{
							iItem.UpdateCompleteAchievement( _id );
						}
					}
				});
			}
			else
			{
				if( _sendAchievement.Equals( true ) )
				{
					PostAchievement( _id );
				}
				
				if( _showAchievements.Equals( true ) )
				{
					ShowAchievement();
				}

				// Runs on every call made while signed in, regardless of _sendAchievement.
				if( iItem != null )
				{
					iItem.UpdateCompleteAchievement( _id );
				}
			}
		}
        
        /////////////////////////////////////////////////////////////
        /// google play 서비스의 로그인과 리더보드 관련 함수들
        
		/// <summary>
        /// 점수를 전송함
        /// </summary>
		private void SendBoardScore()
		{
			if( Application.platform != RuntimePlatform.Android )
				return;

			if( isLogin.Equals( true ) )
			{
				// Reports the kill count to the normal board and ignores the result.
				Social.ReportScore(iItem.KillCount, IDs.normal_LB, (bool success) => {});
				Social.ReportScore(iItem.HellHighScore, IDs.hell_LB, (bool success) => 
				                   {
					// The hell score is cleared through ResetHellHighScore only after the service
					// confirms the report. A failed report leaves the score in place for the next
					// send.
					if( success.Equals( true ) && iItem != null )
					{
						iItem.ResetHellHighScore();
					}
				});
			}
		}
		
		/// <summary>
		/// 리더보드 UI 출력
		/// </summary>
		private void ShowLeaderBoard()
		{
			if( Application.platform != RuntimePlatform.Android )
				return;

			if( isLogin.Equals( true ) )
			{
				Social.ShowLeaderboardUI();
			}
		}

		/// <summary>
		/// 안드로이드에 기본적으로 제공되는 리더보드 UI를 직접 씀
		/// </summary>
		private void SpecialShowLeaderBoard()
		{
			if( Application.platform != RuntimePlatform.Android )
				return;
			
			// Casting Social.Active to PlayGamesPlatform opens the normal board directly rather
			// than the board list. The cast relies on PlayGamesPlatform being the active platform,
			// which Activate sets.
			if( isLogin.Equals( true ) )
			{
				// Google Play Game 리더보드 ID를 씀
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(IDs.normal_LB);
			}
		}

		////////////////////////////////////////////////////////////
		/// google play 서비스의 로그인과 도전 과제 관련 함수들

		/// <summary>
		/// 도전과제 점수를 전송함
		/// </summary>
		private void PostAchievement(string _id)
		{
			if( Application.platform != RuntimePlatform.Android )
				return;

			if( isLogin.Equals( true ) )
			{
				// A stored 1 means this id was already reported. GetInt returns 0 for a missing
				// key, so a new id goes ahead.
				if( PlayerPrefs.GetInt( _id ).Equals(1) )
					return;

				// Progress of 100 marks the achievement as fully unlocked.
				Social.ReportProgress(_id, 100, (bool success) => 
				                      {
					if( success.Equals( true ) )
					{
						// The id is recorded only on success, so a failed report is retried on a
						// later call.
						PlayerPrefs.SetInt( _id, 1 );
					}
				});
			}
		}

		/// <summary>
		/// 도전과제 리스트 UI 출력
		/// </summary>
		private void ShowAchievement()
		{
			if( Application.platform != RuntimePlatform.Android )
				return;

			if( isLogin.Equals( true ) )
			{
				Social.ShowAchievementsUI();
			}
		}
	}
}
