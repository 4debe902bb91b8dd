/*
 * Runs one wall sector. It spawns that sector's zombies, keeps them sorted nearest-first, fires
 * the sector's weapon at them from a coroutine loop and pays out loot on each kill. Init builds
 * the weapon and the wall, so it must run before the other public methods. Each attack step goes
 * through a swappable delegate, either ordinary targeting or the shared attackBoss callback, and
 * the BossTime setter picks which. In hell mode the wall has hit points, and zombie damage can
 * destroy it, stop the loop and send the zombies off one by one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace GALVETIX
{
	public class nsUZombiePie : MonoBehaviour
	{
		private static readonly string zombieName = "Zombie_";
		private static readonly string zombiePrefab = "prefabs/Zombie_Prefab";
		private static readonly int zombieDeltaMaxHp = 20;
		private static readonly int zombieBaseMaxHp = 150;
		private static readonly int pieMinHp = 50;
		/// <summary>
		/// Static, so boss time set through any instance pauses spawning in every instance, but the
		/// setter swaps attackProcess only on the instance it is called on.
		/// </summary>
		private static bool bossTime;
		private static bool respawnTime;
		private nsUZombie.kPieGroup myGroup;
		private nsUWeapon weapon;
		private Material wallMat;
		private int collectionBonus;
		private int jewelBonus;
		private int wallType = kWallEffects.defaultWall;
		/// <summary>
		/// Hell-mode hit points: -1 outside hell, 0 once destroyed, otherwise the current value.
		/// ActiveHellMode reads these cases back from saved data.
		/// </summary>
		[SerializeField] private int pieHp;
		private int pieMaxHp;
		private int attackIdx;
		private int myGroupIdx;
		private int activeZombieCount = 5;
		/// <summary>
		/// Used as a shift count on zombie gold, so 2 multiplies by 4 and 3 by 8: 10 gold becomes
		/// 40 or 80.
		/// </summary>
		private int goldMultiplyBonus;
		private List<nsUZombie> zombieList;
		private static nsMain iMain;
		private static nsItemManager iItem;
		private static nsTextureManager iTex;
		/// <summary>
		/// Shared by all sectors and read only in Init and ActiveHellMode, so raising it changes
		/// wall HP only from the next of those calls.
		/// </summary>
		public static int defenceBuffRatio = 1;
		private float attackWaitingTime;
		private static float attackWaitingLimit = 5f;
		private bool canAttack;
		private bool hellMode;
		public bool HellMode
		{
			get { return hellMode; }
		}
		public int GoldBonus
		{
			get { return goldMultiplyBonus; }
		}
		public int JewelBonus
		{
			get { return jewelBonus; }
		}
		public int CollectionBonus
		{
			get { return collectionBonus; }
		}
		public bool CanAttack
		{
			get { return canAttack; }
			set { canAttack = value; }
		}
		private static BoolParameterInt2 attackBoss;
		public BoolParameterInt2 AttackBoss
		{
			get { return attackBoss; }
			set { attackBoss = value; }
		}
		private BoolNoParameter attackProcess;
		public VoidParameterInt1 InitHpGauge;
		public VoidParameterInt1 UpdateHpGauge;
		public VoidNoParameter CloseHpGauge;
		public bool BossTime
		{
			set
			{
				bossTime = value;
				if (bossTime)
				{
					attackProcess = BossAttack;
				}
				else
				{
					attackProcess = NormalAttack;
				}
			}
		}
		public bool RespawnTime
		{
			get { return respawnTime; }
			set { respawnTime = value; }
		}
		void Awake()
		{
			// object.Equals against null is a plain reference test; each cache is filled once and
			// shared by all instances.
			if (object.Equals( iMain, null ))
				iMain = nsMain.Instance;
			if (object.Equals( iItem, null ))
				iItem = nsItemManager.Instance;
			if (object.Equals( iTex, null ))
				iTex = nsTextureManager.Instance;
		}
		public void Init(nsUZombie.kPieGroup _pieGroup, nsSNewData _data)
		{
			myGroup = _pieGroup;
			myGroupIdx = (int)myGroup;
			// The group value minus one picks this wall's entry in the save arrays and in the
			// twelve-entry kVector3Arr tables.
			int idx = (int)myGroup - 1;
			// The weapon must exist before UpdateWallEffect and UpdateActiveZombieCount, which
			// both use it, and wallMat must be set before UpdateWallEffect.
			weapon = nsUtility.Instance.InstantiateGetComponent<nsUWeapon>( "Prefabs/Weapon", gameObject );
			weapon.LoadData( idx, _data );
			pieHp = _data.wallHp[idx] * defenceBuffRatio;
			Transform wall = nsUtility.Instance.InstantiateGetComponent<Transform>( "Prefabs/Wall", gameObject );
			wall.localPosition = kVector3Arr.wallPos[idx];
			wall.localEulerAngles = kVector3Arr.weaponAngleAfterMove[idx];
			wallMat = wall.GetComponent<MeshRenderer>().material;
			UpdateWallEffect( _data.wallType[idx], false );
			zombieList = new List<nsUZombie>();
			attackProcess = NormalAttack;
			UpdateActiveZombieCount();
			StartCoroutine( CreateZombies( activeZombieCount ) );
			// A hell-mode wall saved at 0 HP starts no attack loop, so canAttack stays false and
			// CreateZombies waits without spawning.
			if (_data.hellMode)
			{
				if (pieHp != 0)
					StartCoroutine( AttackToZombie() );
			}
			else
			{
				StartCoroutine( AttackToZombie() );
			}
		}
		public void UpdateActiveZombieCount()
		{
			// Two extra zombies per full ten levels, capped at 13: level 37 gives 5 + 3 * 2 = 11,
			// and level 45 gives 13.
			activeZombieCount = 5 + (int)(weapon.Lv * 0.1f) * 2;
			if (activeZombieCount > kInt.zombieLimitCount)
				activeZombieCount = kInt.zombieLimitCount;
		}
		IEnumerator CreateZombies(int _count)
		{
			nsUtility iUtility = nsUtility.Instance;
			for (int i = 0; i < _count; ++i)
			{
				// && binds tighter than ||, so the 8-zombie cap applies only in hell mode. Nothing
				// in this class removes list entries, so dead zombies still count toward both
				// caps.
				while (bossTime || canAttack.Equals( false ) || respawnTime || hellMode && zombieList.Count >= kInt.zombieHellLimitCount)
				{
					yield return iMain.OnlyNull();
				}
				if (zombieList.Count >= kInt.zombieLimitCount)
					break;
				nsUZombie zombie = iUtility.InstantiateGetComponent<nsUZombie>( zombiePrefab, gameObject, zombieName + zombieList.Count );
				if(zombie != null)
				{
					zombie.Init( RandomDirection(), myGroup, GetZombieMaxHp, HellModeDamaged, GetWeaponLevel );
					zombieList.Add( zombie );
					yield return iMain.Sync( 1f );
				}
			}
			SortDistance();
		}
		Vector3 RandomDirection()
		{
			if (myGroup.Equals( nsUZombie.kPieGroup.none ))
			{
				return Vector3.zero;
			}
			else
			{
				// Group g draws an angle between zombiePieAngle[g-1] and zombiePieAngle[g] (for
				// group 3, 60 to 90) and rotates it about Vector3.back.
				return Quaternion.AngleAxis( UnityEngine.Random.Range( kFloatArr.zombiePieAngle[(int)(myGroup) - 1], kFloatArr.zombiePieAngle[(int)(myGroup)] ), Vector3.back ).eulerAngles;
			}
		}
		public void SortDistance()
		{
			zombieList.Sort( delegate (nsUZombie p1, nsUZombie p2)
			{
				// Dying zombies sort after living ones; within each state, the nearer comes first.
				bool p1Dying = p1.CurrentAction.Equals( nsUZombie.kAction.Die );
				if (p1Dying != p2.CurrentAction.Equals( nsUZombie.kAction.Die ))
					return p1Dying ? 1 : -1;
				return p1.Distance.CompareTo( p2.Distance );
			}
			); // 리스트 오름차순 정렬
		}
		void AttackZombieWithIdx( int _idx, int _damage )
		{
			if (zombieList[_idx].DamageProcess( _damage ))
			{
				SortDistance();
			}
			else
			{
				DeadZombieWithIdx( _idx );
			}
		}
		void DeadZombieWithIdx( int _idx )
		{
			if (hellMode.Equals( false ))
			{
				// The zombie stays in the list marked Die, and the re-sort moves it behind the
				// living.
				iItem.ZombieDied( zombieList[_idx].Position, zombieList[_idx].Gold << goldMultiplyBonus, 
					jewelBonus, collectionBonus, false, 0 );
			}
			else
			{
				iItem.HellZombieDied( zombieList[_idx].Position, zombieList[_idx].Gold << goldMultiplyBonus, true );
			}
			zombieList[_idx].UpdateAction( nsUZombie.kAction.Die, true );
			SortDistance();
		}
		IEnumerator AttackToZombie()
		{
			canAttack = true;
			while (canAttack)
			{
				// In boss time attackProcess is called even with no zombies.
				if (zombieList.Count < 1 && bossTime.Equals( false ))
				{
					yield return iMain.OnlyNull();
				}
				else if (attackProcess())
				{
					weapon.UpdateFiringAnimation();
					yield return iMain.Sync( 0.1f );
					weapon.UpdateFiringAnimation();
					if (weapon.ReloadWeapon())
						yield return iMain.Sync( weapon.ReloadTime );
					else
						yield return iMain.Sync( weapon.FiringRate );
				}
				else
				{
					if(bossTime.Equals( false ))
					{
						CheckWaitingAttack();
					}
					yield return iMain.OnlyNull();
				}
			}
		}
		bool NormalAttack()
		{
			if (bossTime)
				return false;
			attackIdx = 0;
			// The caller rules out an empty list outside boss time, and boss time has already
			// returned above, so GetFirstZombie finds an entry.
			if (GetFirstZombie().Distance <= weapon.Range)
			{
				AttackZombieWithIdx( attackIdx, weapon.Atk );
				// Tries up to MultipleShotCount more entries after the first, each checked for
				// range. With MultipleShotCount 2 and five zombies, indices 0, 1 and 2 are tried.
				// A hit re-sorts the list, so later indices follow the new order.
				while (attackIdx < weapon.MultipleShotCount && attackIdx + 1 < zombieList.Count)
				{
					if (zombieList[++attackIdx].Distance <= weapon.Range)
					{
						AttackZombieWithIdx( attackIdx, weapon.Atk );
					}
				}
				return true;
			}
			return false;
		}
		bool BossAttack()
		{
			// attackBoss must be assigned before any instance switches to boss time.
			return attackBoss( weapon.Atk, myGroupIdx );
		}
		void CheckWaitingAttack()
		{
			// The timer is not cleared when a shot lands, so idle frames add up across gaps until
			// the 5-second re-sort.
			attackWaitingTime += Time.deltaTime;
			if(attackWaitingTime > attackWaitingLimit)
			{
				SortDistance();
				attackWaitingTime = 0;
			}
		}
		public bool WeaponLevelUp()
		{
			if (weapon.LevelUp())
			{
				if (wallType.Equals( kWallEffects.wall001 ))
				{
					weapon.WallEffectDamage( true );
				}
				else if (wallType.Equals( kWallEffects.wall002 ))
				{
					weapon.WallEffectMultipleShot( true );
				}
				// On each tenth level the cap is recomputed, and two zombies spawn if the list is
				// below it; level 10, for example, lifts the cap from 5 to 7.
				if ((weapon.Lv % 10).Equals( 0 ))
				{
					UpdateActiveZombieCount();
					if (zombieList.Count < activeZombieCount)
					{
						StartCoroutine( CreateZombies( 2 ) );
					}
				}
				return true;
			}
			else return false;
		}
		public int GetWeaponLevel()
		{
			return weapon.Lv;
		}
		public int GetWeaponRank()
		{
			return weapon.WeaponRank;
		}
		public int GetWeaponNextLevelWeaponRank()
		{
			return weapon.NextWeaponRank;
		}
		public bool CanWeaponLevelUp()
		{
			return weapon.Lv < kInt.maxWeaponLv;
		}
		int GetZombieMaxHp()
		{
			// Level 10 gives 10 * 20 + 150 = 350.
			return weapon.Lv * zombieDeltaMaxHp + zombieBaseMaxHp;
		}
		public nsUZombie GetFirstZombie()
		{
			SortDistance();
			return zombieList[0];
		}
		public void UpdateSaveData(ref nsSNewData _data )
		{
			int idx = myGroupIdx - 1;
			_data.weaponLevel[idx] = GetWeaponLevel();
			_data.weaponRankLevelCutline[idx] = weapon.WeaponRankLevelCutline;
			// Saves -1 and 0 as they are, for ActiveHellMode to interpret.
			_data.wallHp[idx] = pieHp;
		}
		public void UpdateWallEffect( int _walleffectIdx, bool _normalMode )
		{
			if (_normalMode)
				weapon.UpdateTextureHell( false );
			wallType = _walleffectIdx;
			wallMat.mainTexture = iTex.GetWall( _walleffectIdx );
			// All bonuses and weapon effects are cleared first so switching charms never stacks;
			// values outside 0 to 7, such as defaultWall, leave them cleared.
			goldMultiplyBonus = 0;
			jewelBonus = 0;
			collectionBonus = 0;
			weapon.WallEffectDamage( false );
			weapon.WallEffectMultipleShot( false );
			if (wallType.Equals( kWallEffects.wall001 ))
			{
				weapon.WallEffectDamage( true );
			}
			else if (wallType.Equals( kWallEffects.wall002 ))
			{
				weapon.WallEffectMultipleShot( true );
			}
			else if(wallType.Equals( kWallEffects.wall003 ))
			{
				goldMultiplyBonus = 2;
			}
			else if (wallType.Equals( kWallEffects.wall004 ))
			{
				goldMultiplyBonus = 3;
			}
			else if (wallType.Equals( kWallEffects.wall005 ))
			{
				jewelBonus = 10;
			}
			else if (wallType.Equals( kWallEffects.wall006 ))
			{
				jewelBonus = 40;
			}
			else if (wallType.Equals( kWallEffects.wall007 ))
			{
				collectionBonus = 1;
			}
			else if (wallType.Equals( kWallEffects.wall008 ))
			{
				collectionBonus = 2;
			}
		}
		public void StartBossTime(int _count)
		{
			if(_count < zombieList.Count)
			{
				SortDistance();
				zombieList[0].ActiveBossTime();
			}
		}
		public void EndBossTime(int _count)
		{
			if (_count < zombieList.Count && _count < activeZombieCount)
				zombieList[_count].InactiveBossTime();
		}
		public void ActiveHellMode()
		{
			// DivLv 4 and HpRatio 1.5 give (int)(50 * 4 * 1.5) = 300, doubled to 600 under the
			// defence buff; truncation happens before the buff multiply.
			pieMaxHp = (int)(pieMinHp * weapon.DivLv * weapon.HpRatio) * defenceBuffRatio;
			InitHpGauge( pieMaxHp );
			if (pieHp < 0) // 지옥에 접속한 경우
				pieHp = pieMaxHp;
			else if (pieHp.Equals( 0 ))
			{
				hellMode = false;
				canAttack = false;
				CloseHpGauge();
				wallMat.mainTexture = iTex.GetWall( kWallEffects.wallHellDestroy );
				weapon.UpdateTextureHell( true );
				activeZombieCount = 0;
			}
			else
				UpdateHpGauge( pieHp );
			if (pieHp > 0)
			{
				hellMode = true;
				for (int i = 0; i < zombieList.Count; ++i)
				{
					zombieList[i].RollbackResurrection();
					zombieList[i].UpdateDirection();
				}
				activeZombieCount = kInt.zombieHellLimitCount;
			}
		}
		public void InactiveHellMode()
		{
			hellMode = false;
			// -1 makes the next ActiveHellMode start at full HP.
			pieHp = -1;
			for (int i = 0; i < zombieList.Count; ++i)
			{
				zombieList[i].RollbackResurrection();
				zombieList[i].UpdateDirection();
			}
			UpdateActiveZombieCount();
			// A wall still standing keeps the attack loop it has.
			if (canAttack.Equals( false ))
				StartCoroutine( AttackToZombie() );
		}
		public void HellModeDamaged(int _dmg)
		{
			if (pieHp < 0 || hellMode.Equals( false ) || canAttack.Equals( false )) return;
			// _dmg is negative. A wall at 100 HP drops to 55 and then 10 after two -45 hits; the
			// third hit takes it to -35, which is clamped to 0, and the wall falls. The guard then
			// ignores further damage because canAttack is false.
			pieHp += _dmg;
			if (pieHp <= 0)
			{
				pieHp = 0;
				canAttack = false;
				CloseHpGauge();
				wallMat.mainTexture = iTex.GetWall( kWallEffects.wallHellDestroy );
				weapon.UpdateTextureHell( true );
				nsSound.Instance.SfxPlayOneShot( kAudioClip.SFX_Wall_Destroy );
				StartCoroutine( HellModeEnd() );
			}
			UpdateHpGauge( pieHp );
		}
		IEnumerator HellModeEnd() // 수호벽 파괴 후 페이드 아웃을 시작할 때의 좀비 1차 처분 액션
		{
			int loop = 0;
			// First every zombie is set to None; then each pass sends whichever zombie is nearest
			// into boss behaviour, 0.15 apart.
			while (loop < zombieList.Count)
			{
				zombieList[loop].UpdateAction( nsUZombie.kAction.None, true );
				loop++;
			}
			loop = 0;
			while (loop < zombieList.Count)
			{
				SortDistance();
				zombieList[0].ActiveBossTime();
				yield return iMain.Sync( 0.15f );
				loop++;
			}
			hellMode = false;
		}
		public bool RepairHp()
		{
			if (canAttack)
			{
				// Adds 40 % of max HP, clamped, so a 600 max gives +240.
				pieHp += (int)(pieMaxHp * 0.4f);
				if (pieHp > pieMaxHp)
					pieHp = pieMaxHp;
				UpdateHpGauge( pieHp );
				return true;
			}
			return false;
		}
		public void WeaponRankUp()
		{
			weapon.UpdateRank();
			weapon.UpdateWeaponInfo( false );
			UpdateActiveZombieCount();
			UpdateWallEffect( wallType, true );
			for (int i = 0; i < zombieList.Count; ++i)
			{
				zombieList[i].ResetZombieHp();
				// Zombies beyond the recomputed cap stop respawning: a cap of 5 with 13 in the
				// list flags indices 5 to 12.
				if (i >= activeZombieCount)
					zombieList[i].NotRespawn = true;
			}
		}
		public bool CanWeaponRankUp()
		{
			return weapon.CanRankUp();
		}
		public void ActiveDefenceBuff()
		{
			defenceBuffRatio = 2;
		}
		public void ActiveDamageBuff()
		{
			weapon.DamageBuffRatio = 2;
			// Re-running UpdateWallEffect resets and reapplies the wall's weapon effects after the
			// ratio change.
			UpdateWallEffect( wallType, false );
		}
	}
}
