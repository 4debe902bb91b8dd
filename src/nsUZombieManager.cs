using UnityEngine;
using System.Collections;

namespace GALVETIX
{
	/// <summary>
	/// The twelve walls, their bosses and hell mode. Walls are addressed with the 1-based index the
	/// UI passes.
	/// </summary>
	public class nsUZombieManager : nsMonoSingleton<nsUZombieManager>
	{
		private static readonly string zombiePrefab = "prefabs/Zombie_Prefab";
		private static readonly int pieCount = 12;
		/// <summary>
		/// The first boss comes at 100 kills. Each boss makes the next gap 2% longer: the kill weight
		/// shrinks by kZombie.cutRatio, so the gaps run 100, 102, 104, 106...
		/// </summary>
		private static readonly long bossFirstCut = 100;
		private static readonly float bossDistance = 500.0f;
		/// <summary>
		/// Hell bosses 1 to 5 come at even steps of the hell score below kZombie.hellBlackCut; the
		/// last one, level 6, past it.
		/// </summary>
		private static readonly int lastHellBossLevel = 6;
		private static readonly float[] hellBossDistance = new float[]
		{
			kFloat.hellBossDistanceLv1, kFloat.hellBossDistanceLv2, kFloat.hellBossDistanceLv3,
			kFloat.hellBossDistanceLv4, kFloat.hellBossDistanceLv5, bossDistance
		};
		private static readonly int[] hellBossAtk = new int[]
		{
			kInt.zombieBossAtkLv1, kInt.zombieBossAtkLv2, kInt.zombieBossAtkLv3,
			kInt.zombieBossAtkLv4, kInt.zombieBossAtkLv5, kInt.zombieBossAtkLv6
		};
		private static readonly int hellBossHpRatio = 10;
		/// <summary>
		/// Zombies leave and come back one per wall at a time, like nsUZombiePie.HellModeEnd.
		/// </summary>
		private static readonly float withdrawDelay = 0.15f;

		private nsMain iMain;
		private nsSound iSound;
		private nsItemManager iItem;
		private nsUZombiePie[] pies;
		private nsUZombie boss;
		private int bossMaxHp;
		private int hellBossLevel;
		private int miningBuffRatio = 1;
		private bool createdBoss;
		private bool hellMode;
		private bool hellScene;

		public VoidParameterLong1 UpdateHellScore;
		public VoidParameterInt1 initBossHpGauge;
		public VoidParameterInt1 updateBossHpGauge;
		public VoidNoParameter closeBossHpGauge;
		public VoidNoParameter hellModeEndCallback;
		public VoidNoParameter showHellScoreCallback;

		private nsUZombieManager()
		{
		}

		public bool CreatedBoss { get { return createdBoss; } }
		public bool HellMode { get { return hellMode; } }
		public int WeaponTotalLv
		{
			get
			{
				int total = 0;
				for (int i = 0; i < pies.Length; ++i)
					total += pies[i].GetWeaponLevel();
				return total;
			}
		}
		/// <summary>
		/// One pick pays the walls' shown levels summed: 12 gold on a new save.
		/// </summary>
		public long MiningGold { get { return (long)(WeaponTotalLv + pies.Length) * miningBuffRatio; } }

		void Awake()
		{
			iMain = nsMain.Instance;
			iSound = nsSound.Instance;
		}

		public void Init(nsSNewData _data)
		{
			iItem = nsItemManager.Instance;
			nsUtility iUtility = nsUtility.Instance;
			pies = new nsUZombiePie[pieCount];
			for (int i = 0; i < pieCount; ++i)
			{
				pies[i] = iUtility.NewGameObjectAddComponent<nsUZombiePie>( Vector3.zero, gameObject, "Pie_" + (i + 1) );
				pies[i].AttackBoss = AttackBoss;
				pies[i].Init( (nsUZombie.kPieGroup)(i + 1), _data );
			}
		}

		public void InitHpGaugeCallback(int _idx, nsUBossHp _gauge)
		{
			nsUZombiePie pie = pies[_idx - 1];
			pie.InitHpGauge = _gauge.Init;
			pie.UpdateHpGauge = _gauge.Damage;
			pie.CloseHpGauge = _gauge.CloseGauge;
		}

		#region Wall
		public int GetWeaponLevel(int _idx) { return pies[_idx - 1].GetWeaponLevel(); }
		public int GetWeaponHellRank(int _idx) { return pies[_idx - 1].GetWeaponRank(); }
		public int GetWeaponNextLevelWeaponRank(int _idx) { return pies[_idx - 1].GetWeaponNextLevelWeaponRank(); }
		public bool CanWeaponLevelUp(int _idx) { return pies[_idx - 1].CanWeaponLevelUp(); }
		public bool CanRankup(int _idx) { return pies[_idx - 1].CanWeaponRankUp(); }
		public void RankUp(int _idx) { pies[_idx - 1].WeaponRankUp(); }
		public bool RepairPie(int _idx) { return pies[_idx - 1].RepairHp(); }

		/// <summary>
		/// In hell mode only a wall that still stands can be repaired.
		/// </summary>
		public bool CanRepairPie(int _idx)
		{
			return pies[_idx - 1].HellMode && pies[_idx - 1].CanAttack;
		}

		public void WeaponLevelUp(int _idx)
		{
			if (pies[_idx - 1].WeaponLevelUp())
			{
				// Shown levels 20, 40, 60, 80 and 100 are kLv's milestones.
				int shownLv = GetWeaponLevel( _idx ) + 1;
				if ((shownLv % 20).Equals( 0 ))
					nsGoogleServices.Instance.CheckAchievementWithWeaponLv( (nsGoogleServices.kLv)(shownLv / 20 - 1) );
			}
		}

		public void CheckAchievementWithWeaponLv()
		{
			int topLv = 0;
			for (int i = 0; i < pies.Length; ++i)
				topLv = Mathf.Max( topLv, pies[i].GetWeaponLevel() + 1 );
			for (int lv = 20; lv <= topLv; lv += 20)
				nsGoogleServices.Instance.CheckAchievementWithWeaponLv( (nsGoogleServices.kLv)(lv / 20 - 1) );
		}

		/// <summary>
		/// ActiveHellScene's wallHellNormal tells the hell coroutine that the scene has switched.
		/// </summary>
		public void UpdateWallEffect(int _idx, int _effect, bool _normalMode)
		{
			pies[_idx - 1].UpdateWallEffect( _effect, _normalMode );
			if (_effect.Equals( kWallEffects.wallHellNormal ))
				hellScene = true;
		}

		public void UpdateSaveData(ref nsSNewData _data)
		{
			for (int i = 0; i < pies.Length; ++i)
				pies[i].UpdateSaveData( ref _data );
			_data.hellMode = hellMode;
		}
		#endregion

		#region Buff
		public void ActiveMiningBuff()
		{
			miningBuffRatio = 2;
		}

		public void ActiveDamageBuff()
		{
			for (int i = 0; i < pies.Length; ++i)
				pies[i].ActiveDamageBuff();
		}

		public void ActiveDefenceBuff()
		{
			for (int i = 0; i < pies.Length; ++i)
				pies[i].ActiveDefenceBuff();
		}
		#endregion

		#region Boss
		/// <summary>
		/// Called on every kill; a boss comes when the count is exactly a boss cut.
		/// </summary>
		public void CreateBoss(long _killCount)
		{
			if (createdBoss || hellMode)
				return;
			long cut = bossFirstCut;
			float gap = bossFirstCut;
			while (cut < _killCount)
			{
				gap /= kZombie.cutRatio;
				cut += (long)gap;
			}
			if (cut.Equals( _killCount ))
			{
				SpawnBoss( kZombie.minHp * (WeaponTotalLv + pieCount), kInt.zombieBossAtkLv1, bossDistance, false );
				iSound.BgmPlay( kAudioClip.BGM_Boss );
			}
		}

		/// <summary>
		/// Called on every hell kill: the n-th kill scores n, and the score weighs toward the bosses.
		/// </summary>
		public void CreateHellBoss(long _hellKillCount)
		{
			UpdateHellScore( _hellKillCount );
			if (createdBoss || hellBossLevel > lastHellBossLevel || HellWeight( _hellKillCount ) < HellBossCut( hellBossLevel ))
				return;
			int idx = hellBossLevel - 1;
			SpawnBoss( kZombie.hellModeHp * hellBossHpRatio * hellBossLevel, hellBossAtk[idx], hellBossDistance[idx], true );
			if (hellBossLevel.Equals( lastHellBossLevel ))
				iSound.BgmPlay( kAudioClip.BGM_Hell_Boss );
			++hellBossLevel;
		}

		/// <summary>
		/// The hell score of a run of that many kills: 1 + 2 + ... + n.
		/// </summary>
		long HellWeight(long _hellKillCount)
		{
			return _hellKillCount * (_hellKillCount + 1) / 2;
		}

		long HellBossCut(int _level)
		{
			if (_level < lastHellBossLevel)
				return kZombie.hellBlackCut * _level / lastHellBossLevel;
			return kZombie.hellBlackCut;
		}

		void SpawnBoss(int _maxHp, int _atk, float _distance, bool _hell)
		{
			createdBoss = true;
			bossMaxHp = _maxHp;
			boss = nsUtility.Instance.InstantiateGetComponent<nsUZombie>( zombiePrefab, gameObject, "Boss" );
			boss.InitBoss( Quaternion.AngleAxis( Random.Range( 0.0f, 360.0f ), Vector3.back ).eulerAngles,
				GetBossMaxHp, BossStrike, GetAverageLevel, _atk, _distance, _hell );
			initBossHpGauge( bossMaxHp );
			for (int i = 0; i < pies.Length; ++i)
				pies[i].BossTime = true;
			StartCoroutine( WithdrawZombies() );
		}

		int GetBossMaxHp()
		{
			return bossMaxHp;
		}

		int GetAverageLevel()
		{
			return WeaponTotalLv / pies.Length;
		}

		/// <summary>
		/// A boss strikes every wall; nsUZombiePie.HellModeDamaged ignores it outside hell mode.
		/// </summary>
		void BossStrike(int _damage)
		{
			for (int i = 0; i < pies.Length; ++i)
				pies[i].HellModeDamaged( _damage );
		}

		/// <summary>
		/// Every wall's fire reaches the boss once it has come to its place.
		/// </summary>
		bool AttackBoss(int _atk, int _group)
		{
			if (createdBoss.Equals( false ) || !boss.CurrentAction.Equals( nsUZombie.kAction.Attack ))
				return false;
			if (boss.DamageProcess( _atk ))
			{
				updateBossHpGauge( boss.Hp );
				return true;
			}
			BossDied();
			return true;
		}

		void BossDied()
		{
			Vector3 pos = boss.Position;
			long gold = boss.Gold;
			// Dropped while createdBoss still holds, so the kill it counts can't bring the next boss
			// in among the returning zombies.
			if (hellMode)
			{
				iItem.HellZombieDied( pos, gold, false );
			}
			else
			{
				int jewelBonus = 0;
				int collectionBonus = 0;
				for (int i = 0; i < pies.Length; ++i)
				{
					jewelBonus += pies[i].JewelBonus;
					collectionBonus += pies[i].CollectionBonus;
				}
				iItem.ZombieDied( pos, gold, jewelBonus, collectionBonus, true, GetAverageLevel() );
			}
			RemoveBoss();
			StartCoroutine( ReturnZombies() );
			if (hellMode)
				iSound.BgmPlay( kAudioClip.BGM_Hell );
			else
				iSound.BgmPlay( kAudioClip.BGM_Main );
		}

		void RemoveBoss()
		{
			Destroy( boss.gameObject );
			createdBoss = false;
			closeBossHpGauge();
			for (int i = 0; i < pies.Length; ++i)
				pies[i].BossTime = false;
		}

		IEnumerator WithdrawZombies()
		{
			for (int count = 0; count < kInt.zombieLimitCount; ++count)
			{
				for (int i = 0; i < pies.Length; ++i)
					pies[i].StartBossTime( count );
				yield return iMain.Sync( withdrawDelay );
			}
		}

		IEnumerator ReturnZombies()
		{
			pies[0].RespawnTime = true;
			for (int count = 0; count < kInt.zombieLimitCount; ++count)
			{
				// A wall that fell in hell keeps its zombies away.
				for (int i = 0; i < pies.Length; ++i)
				{
					if (hellMode.Equals( false ) || pies[i].CanAttack)
						pies[i].EndBossTime( count );
				}
				yield return iMain.Sync( withdrawDelay );
			}
			pies[0].RespawnTime = false;
		}
		#endregion

		#region Hell Mode
		/// <summary>
		/// Started on entry with 0 kills, and on a game saved in hell with the saved count: the
		/// zombies leave while the camera zooms, every wall turns to hell when the scene switches,
		/// and once no wall stands the score is shown.
		/// </summary>
		public IEnumerator ActiveHellMode(long _hellKillCount)
		{
			hellMode = true;
			hellScene = false;
			// The kills saved with the game place the next boss.
			hellBossLevel = 1;
			while (hellBossLevel <= lastHellBossLevel && HellBossCut( hellBossLevel ) <= HellWeight( _hellKillCount ))
				++hellBossLevel;

			pies[0].RespawnTime = true;
			yield return StartCoroutine( WithdrawZombies() );
			while (hellScene.Equals( false ))
				yield return iMain.OnlyNull();
			for (int i = 0; i < pies.Length; ++i)
				pies[i].ActiveHellMode();
			pies[0].RespawnTime = false;

			while (AnyPieStands())
				yield return iMain.OnlyNull();

			if (createdBoss)
				RemoveBoss();
			// The score box opens only when no other message is open.
			while (nsMsgManager.Instance.ActiveMsg)
				yield return iMain.OnlyNull();
			showHellScoreCallback();
		}

		bool AnyPieStands()
		{
			for (int i = 0; i < pies.Length; ++i)
			{
				if (pies[i].HellMode)
					return true;
			}
			return false;
		}

		/// <summary>
		/// When the hell score message closes: the walls come back to normal mode.
		/// </summary>
		public void AfterShowHellScoreMsg()
		{
			hellMode = false;
			for (int i = 0; i < pies.Length; ++i)
				pies[i].InactiveHellMode();
			hellModeEndCallback();
		}
		#endregion
	}
}
