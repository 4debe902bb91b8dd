/*
 * Holds the player's gold, jewels, repair kits, kill counts, hell-mode score and collection
 * progress, and spawns and moves the pickup items that feed them. Items are pooled in
 * waitingItems, and an item's list index is its id in every callback. A drop claims a free index
 * and an arrow, lies in displayItems until collected or expired, and may then fly through
 * flyingItems to a fixed end point, where MoveComplete credits it and frees the index.
 * ItemCoroutine advances flights and countdowns each tick. Init must run before any drop or fly
 * call, and displayCount and SaveData must be assigned first, since both are invoked unchecked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GALVETIX
{
	public class nsItemManager : nsMonoSingleton<nsItemManager>
	{
		#region Variable
		private nsMain iMain;
		private nsUtility iUtility;
		private nsSound iSound;
		private nsUZombieManager iZombie;
		private nsTextureManager iTex;

		private GameObject flyItemParent;
		private nsUItemDrone drone;

		/// <summary>
		/// Every pooled item ever created; entries are only appended, never removed, so an index
		/// stays valid as that item's id for its whole life.
		/// </summary>
		private List<nsUFlyingItem> waitingItems;
		private List<nsUFlyingItem> flyingItems;
		/// <summary>
		/// Items lying on the field waiting to be collected or to expire; each one has an arrow
		/// mapped in arrowPairItemIdx while it is here.
		/// </summary>
		private List<nsUFlyingItem> displayItems;
		private List<GameObject> arrows;
		/// <summary>
		/// Free indices into waitingItems, taken from the front and returned to the back, so
		/// released items are reused in order.
		/// </summary>
		private List<int> waitingIdxList;
		private List<int> waitingArrowIdx;
		/// <summary>
		/// Maps a displayed item's index to its arrow's index; the entry is added in
		/// DropPreviousWork and removed, with the arrow index returned to waitingArrowIdx, on
		/// pickup or expiry.
		/// </summary>
		private Dictionary<int, int> arrowPairItemIdx;

		/// <summary>
		/// Cumulative upgrade price per weapon level, built in Awake and scaled by kInt.priceRatio
		/// at purchase.
		/// </summary>
		private int[] weaponUpgradePrice;

		private bool[][] collected;
		private bool[] completeAchievements;

		private int startFlyIdx;
		/// <summary>
		/// Set by DropPreviousWork and read by the Display call and DropPostWork that follow it, so
		/// those three steps must run as one sequence per drop.
		/// </summary>
		private int displayIdx;

		private int randomResult;
		private int randomRankIdx;
		private int randomCollectionIdx;

		[SerializeField] private int repairKitCount;
		[SerializeField] private long goldCount;
		[SerializeField] private long jewelCount;
		private long collectionCount;
		[SerializeField] private long killCount;
		[SerializeField] private long hellKillCount;
		private long hellScore;
		private long hellHighScore;

		private long[] collectionRankCounts;

		private long upgradePrice;

		/// <summary>
		/// Multiplier on gold credited in MoveComplete; ActiveGoldBuff sets it to 2 and nothing
		/// here resets it.
		/// </summary>
		private long goldBuff = 1;

		/// <summary>
		/// Fraction of the start-to-end path covered per coroutine tick, so a flight lasts about
		/// flyingTime seconds whatever its length.
		/// </summary>
		private float framePerDistance;

		/// <summary>
		/// Drop odds are thresholds within Random.Range(0, 20000): a roll under 1000 gives a
		/// collection (5%), and under 1010 plus the jewel bonus gives a jewel (10 in 20000 with no
		/// bonus).
		/// </summary>
		[SerializeField] private int collectionRatio = 1000;

		private int jewelRatio = 1010;
		/// <summary>
		/// Out of 20000, 10 rolls give a jewel when mining or a hell collection in hell mode;
		/// repairKitRatio 510 leaves 500 rolls (2.5%) for a hell repair kit.
		/// </summary>
		private int miningJewelRatio = 10;
		private int repairKitRatio = 510;

		private readonly int minRandom = 0;
		private readonly int maxRandom = 20000;
		private readonly int maxCollectionRandom = 10000;

		private readonly long longCountLimit = long.MaxValue - 1;
		private readonly int intCountLimit = int.MaxValue - 1;

		private readonly float flyingTime = 0.75f;

		private readonly string itemPath = "Prefabs/Item/Item";
		private readonly string arrowPath = "Prefabs/Item/ItemArrow";

		private readonly string itemCoroutine = "ItemCoroutine";
		/// <summary>
		/// Dark grey returned when the player can afford a price; Color.red is returned otherwise.
		/// </summary>
		private readonly Color canPaymentColor = new Color(0.1953125f, 0.1953125f, 0.1953125f, 1);
		private readonly Vector3 miningJewelPos = new Vector3(550f, -390f, kFloat.itemZPos);

		/// <summary>
		/// Invoked with an info-bar slot and the new value after every count change.
		/// </summary>
		public VoidParameterInt1Long1 displayCount;
		public VoidNoParameter SaveData;
		#endregion

		private nsItemManager()
		{
		}

		#region Properties
		public int[] WeaponUpgradePrice { get { return weaponUpgradePrice; } }
		public bool[][] Collected { get { return collected; } }
		public int RepairKitCount { get { return repairKitCount; } }
		public long GoldCount { get { return goldCount; } }
		public long JewelCount { get { return jewelCount; } }
		public long KillCount { get { return killCount; } }
		public long HellKillCount { get { return hellKillCount; } }
		public long HellScore { get { return hellScore; } }
		public long HellHighScore { get { return hellHighScore; } }
		public int DroneType { get { return drone.DroneType; } }
		public int DroneRemainTime { get { return drone.RemainTime; } }

		public long RankDCount { get { return collectionRankCounts[kCollection.d_Rank]; } }
		public long RankCCount { get { return collectionRankCounts[kCollection.c_Rank]; } }
		public long RankBCount { get { return collectionRankCounts[kCollection.b_Rank]; } }
		public long RankACount { get { return collectionRankCounts[kCollection.a_Rank]; } }
		public long RankSCount { get { return collectionRankCounts[kCollection.s_Rank]; } }
		#endregion
		
		#region Basic Function
		/// <summary>
		/// Resolves the other singletons and builds the price table before Init runs.
		/// </summary>
		void Awake()
		{
			iMain = nsMain.Instance;
			iUtility = nsUtility.Instance;
			iSound = nsSound.Instance;
			iZombie = nsUZombieManager.Instance;
			iTex = nsTextureManager.Instance;

			// Weapon upgrade price
			weaponUpgradePrice = new int[nsTextureManager.Instance.WeaponCount];
			int _stepIncrease = 100;
			int _priceStep = 100;
			int _price = 0;

			// Each level adds _priceStep; every 5 levels the step grows by _stepIncrease, and
			// every 10 levels that increase grows by 100. Traced: levels 0-4 cost 100-500, level 5
			// jumps to 700 with step 200 up to 1500 at 9, level 10 is 1900 with step 400, level 15
			// is 4100 with step 600.
			for (int _loop = 0; _loop < weaponUpgradePrice.Length; ++_loop)
			{
				if (_loop > 0)
				{
					if ((_loop % 10).Equals(0))
						_stepIncrease += 100;
					
					if ((_loop % 5).Equals(0))
						_priceStep += _stepIncrease;
				}

				_price += _priceStep;
				weaponUpgradePrice[_loop] = _price;
			}
			// Index maxWeaponLv (99) is set to zero after the loop, so this assumes WeaponCount is at
			// least 100; a smaller count throws here.
			weaponUpgradePrice[kInt.maxWeaponLv] = 0;
		}

		/// <summary>
		/// Loads saved counts, builds the empty lists, pre-creates 12 pooled items, creates the
		/// drone and starts ItemCoroutine; the saved arrays are kept as the same instances and
		/// changed in place.
		/// </summary>
		public void Init(GameObject _flyItemParent, nsSNewData _data)
		{
			#region Save Data
			repairKitCount = _data.repairKit;
			goldCount = _data.gold;
			jewelCount = _data.jewel;
			collectionCount = _data.collection;
			killCount = _data.killCount;
			collectionRankCounts = _data.collectionRankCounts;
			collected = _data.collected;
			completeAchievements = _data.completeAchievements;

			// Hell kills and score come back only for a save taken in hell mode; the high score is
			// always restored.
			if (_data.hellMode)
			{
				hellKillCount = _data.hellKillCount;
				hellScore = _data.hellScore;
			}
			hellHighScore = _data.hellHighScore;
			#endregion

			waitingItems = new List<nsUFlyingItem>();
			flyingItems = new List<nsUFlyingItem>();
			displayItems = new List<nsUFlyingItem>();
			arrows = new List<GameObject>();
			waitingArrowIdx = new List<int>();
			waitingIdxList = new List<int>();
			arrowPairItemIdx = new Dictionary<int, int>();

			flyItemParent = _flyItemParent;
			framePerDistance = kFloat.waitingTime / flyingTime;

			for (int _loop = 0; _loop < 12; ++_loop)
				AddWaitingList(_loop);

			// The fly, expire and collect callbacks are registered once, through item 0, after the
			// pool exists.
			waitingItems[0].InitCallback(this.MoveComplete, this.TimeDecreaseComplete, this.AddDropItemFly);

			drone = iUtility.InstantiateGetComponent<nsUItemDrone>("Prefabs/Item/Drone", _flyItemParent, "Drone");
			drone.Init(_data);

			// Started by name so that EndFly can stop it with StopCoroutine using the same string.
			StartCoroutine(this.itemCoroutine);
		}

		/// <summary>
		/// _listCount must equal the list's current count, because the new item is then addressed
		/// at that index; all callers pass waitingItems.Count or a loop counter from zero.
		/// </summary>
		private void AddWaitingList(int _listCount)
		{
			waitingItems.Add(iUtility.InstantiateGetComponent<nsUFlyingItem>(itemPath, flyItemParent));
			waitingItems[_listCount].Init(_listCount);
			waitingIdxList.Add(_listCount);
		}

		private void AddWaitingArrow(int _arrowCount)
		{
			arrows.Add(iUtility.Instantiate(arrowPath, flyItemParent));
			waitingArrowIdx.Add(_arrowCount);
		}
		#endregion

		#region Public Function

		#region Fly Item Manage
		/// <summary>
		/// Called when a flight ends: drops the item from flyingItems, credits it by type,
		/// refreshes the info bar and frees the index.
		/// </summary>
		private void MoveComplete(int _idx)
		{
			flyingItems.Remove(waitingItems[_idx]);

			if (waitingItems[_idx].ItemType.Equals(kItem.gold))
			{
				// The buffed amount is added only when the unbuffed sum still fits in a long;
				// otherwise gold stays as it was but the bar is still refreshed.
				if (goldCount <= long.MaxValue - waitingItems[_idx].Gold)
					goldCount += waitingItems[_idx].Gold * goldBuff;
				
				displayCount(kInfoBar.gold, goldCount);
				iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Coins);
			}

			else if (waitingItems[_idx].ItemType.Equals(kItem.jewel))
			{
				if (jewelCount <= longCountLimit)
					++jewelCount;

				displayCount(kInfoBar.jewel, jewelCount);
				iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Jewel);
			}

			else if (waitingItems[_idx].ItemType.Equals(kItem.collection))
			{
				bool _haveCollection = HaveCollection(waitingItems[_idx]);

				// A collection piece already owned gives nothing here; a new one raises its rank
				// count and the total, marks it owned, checks achievements and saves at once.
				if (_haveCollection.Equals(false))
				{
					collectionRankCounts[waitingItems[_idx].CollectionRank]++;
					displayCount(kInfoBar.collection, ++collectionCount);
					SetCollected(waitingItems[_idx]);
					UpdateCollectionAchievements(waitingItems[_idx].CollectionRank);
					SaveData();

					iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Collection);
				}
			}
			else if (waitingItems[_idx].ItemType.Equals(kItem.repairKit))
			{
				if (repairKitCount <= intCountLimit)
					++repairKitCount;
				
				displayCount(kInfoBar.repairKit, repairKitCount);
				iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Collection);
			}

			waitingIdxList.Add(_idx);
		}

		/// <summary>
		/// The hell_Rank slot of completeAchievements doubles as the flag for the all-collection
		/// achievement, which fires only when the total is exactly 146. A rank achievement fires
		/// when that rank's count equals the number of pieces the texture manager lists for it, and
		/// only while its flag is still false.
		/// </summary>
		public void UpdateCollectionAchievements(int _rank)
		{
			// 진정한 컬렉터
			if (completeAchievements[kCollection.hell_Rank].Equals(false))
			{
				if (collectionCount.Equals(146))
					nsGoogleServices.Instance.OnAchievementWithRank(nsGoogleServices.kRank.All);
			}

			// 등급별 컬렉터
			if (!_rank.Equals(kCollection.hell_Rank))
			{
				if (completeAchievements[_rank].Equals(false))
				{
					if (collectionRankCounts[_rank] == iTex.CollectionCountForRank(_rank))
						nsGoogleServices.Instance.OnAchievementWithRank((nsGoogleServices.kRank)_rank);
				}
			}
		}

		/// <summary>
		/// Marks the matching achievement slot done; an unknown id changes no flag but data is
		/// still saved.
		/// </summary>
		public void UpdateCompleteAchievement(string _id)
		{
			if (_id.Equals(nsGoogleServices.IDs.A_RankD))
				completeAchievements[kCollection.d_Rank] = true;
			else if (_id.Equals(nsGoogleServices.IDs.A_RankC))
				completeAchievements[kCollection.c_Rank] = true;
			else if (_id.Equals(nsGoogleServices.IDs.A_RankB))
				completeAchievements[kCollection.b_Rank] = true;
			else if (_id.Equals(nsGoogleServices.IDs.A_RankA))
				completeAchievements[kCollection.a_Rank] = true;
			else if (_id.Equals(nsGoogleServices.IDs.A_RankS))
				completeAchievements[kCollection.s_Rank] = true;
			else if (_id.Equals(nsGoogleServices.IDs.A_RankAll))
				completeAchievements[kCollection.hell_Rank] = true;

			SaveData();
		}

		/// <summary>
		/// Called when a displayed item's time runs out: frees its index, drops it as a drone
		/// target, hides its arrow and frees the arrow. The index must still have an arrow entry,
		/// or the dictionary lookup throws.
		/// </summary>
		private void TimeDecreaseComplete(int _idx)
		{
			displayItems.Remove(waitingItems[_idx]);
			waitingIdxList.Add(_idx);

			drone.RemoveTarget(waitingItems[_idx]);

			arrows[arrowPairItemIdx[_idx]].SetActive(false);
			waitingArrowIdx.Add(arrowPairItemIdx[_idx]);
			arrowPairItemIdx.Remove(_idx);
		}

		/// <summary>
		/// Every kill flies gold from the death point. A boss drops 5 + floor(_averageLv × 0.051)
		/// items at random points, e.g. level 100 gives 5 + 5 = 10; its rolls use the narrower boss
		/// range, so each one drops something.
		/// </summary>
		public void ZombieDied(Vector3 _startPos, long _gold, int _jewelBonusRatio, int _collectionBonus, bool _boss = false, int _averageLv = 0)
		{
			if (++killCount >= long.MaxValue)
				killCount = long.MaxValue;

			displayCount(kInfoBar.kill, killCount);

			_startPos.z = kFloat.itemZPos;
			AddFly(kItem.gold, _startPos, _gold);

			if (_boss.Equals(true))
			{
				// Collection bonus drops for a boss appear near the last random drop point.
				int _dropCount = 5 + (int)(_averageLv * 0.051f);
				Vector3 _startFlyPos = Vector3.zero;
				_startFlyPos.z = kFloat.itemZPos;

				for (int _loop = 0; _loop < _dropCount; ++_loop)
				{
					_startFlyPos.x = Random.Range(-400f, 400f);
					_startFlyPos.y = Random.Range(-400f, 400f);

					AddFieldDropItem(_startFlyPos, _jewelBonusRatio, 0, false);
				}

				if (_collectionBonus > 0)
					GenerateBonusCollectionDropItem(_startFlyPos, _collectionBonus, false);
			}
			else
			{
				AddFieldDropItem(_startPos, _jewelBonusRatio, _collectionBonus);
			}
		}

		/// <summary>
		/// Every hell kill is passed to CreateHellBoss with the new total, then gold flies and a
		/// hell drop is rolled.
		/// </summary>
		public void HellZombieDied(Vector3 _startPos, long _gold, bool _notBoss = true)
		{
			if (++hellKillCount >= long.MaxValue)
				hellKillCount = long.MaxValue;

			iZombie.CreateHellBoss(hellKillCount);
			_startPos.z = kFloat.itemZPos;
			AddFly(kItem.gold, _startPos, _gold);

			AddHellModeFieldDropItem(_startPos, _notBoss);
		}

		/// <summary>
		/// Takes the first free index, growing the pool by one if none is free, and starts it
		/// flying with a per-tick step toward the end point for its type.
		/// </summary>
		public void AddFly(int _itemType, Vector3 _startPos, long _gold)
		{
			if (waitingIdxList.Count < 1)
				AddWaitingList(waitingItems.Count);

			startFlyIdx = waitingIdxList[0];
			waitingIdxList.RemoveAt(0);

			waitingItems[startFlyIdx].StartFly(_itemType, _startPos, GetDeltaFlyingAmount(_startPos, kVector3Arr.flyEndPos[_itemType]), _gold);
			flyingItems.Add(waitingItems[startFlyIdx]);
		}

		/// <summary>
		/// Called when a displayed item is collected: releases the drone target and arrow, then
		/// flies the item. The item keeps its index, which is freed only when MoveComplete runs.
		/// </summary>
		public void AddDropItemFly(int _waitingIdx, Vector3 _startPos, int _itemType, bool _collectItem)
		{
			// For Drone
			drone.RemoveTarget(waitingItems[_waitingIdx]);

			// For ItemManager
			displayItems.Remove(waitingItems[_waitingIdx]);
			
			arrows[arrowPairItemIdx[_waitingIdx]].SetActive(false);
			waitingArrowIdx.Add(arrowPairItemIdx[_waitingIdx]);
			arrowPairItemIdx.Remove(_waitingIdx);

			if (_itemType.Equals(kItem.collection))
			{
				// An owned collection piece flies as gold worth its rank's collectionRankGold
				// value instead, with no sound or credit as a collection.
				if (HaveCollection(waitingItems[_waitingIdx]))
				{
					waitingItems[_waitingIdx].StartFly(kItem.gold, _startPos, GetDeltaFlyingAmount(_startPos, kVector3Arr.flyEndPos[kItem.gold]), kItem.collectionRankGold[waitingItems[_waitingIdx].CollectionRank], false);
					flyingItems.Add(waitingItems[_waitingIdx]);
					return;
				}
			}
			
			waitingItems[_waitingIdx].StartFly(_itemType, _startPos, GetDeltaFlyingAmount(_startPos, kVector3Arr.flyEndPos[_itemType]));
			flyingItems.Add(waitingItems[_waitingIdx]);
		}

		/// <summary>
		/// A normal roll uses [0, 20000): under 1000 gives a collection plus any bonus pieces,
		/// under 1010 + _jewelBonusRatio a jewel, else nothing. A boss roll uses [0, 1010 + bonus),
		/// so with no bonus 1000 of 1010 rolls give a collection and the rest a jewel; bonus pieces
		/// are not added here for a boss.
		/// </summary>
		public void AddFieldDropItem(Vector3 _startPos, int _jewelBonusRatio, int _collectionBonus, bool _notBoss = true)
		{
			if (_notBoss)
				randomResult = Random.Range(minRandom, maxRandom);
			else
				randomResult = Random.Range(minRandom, jewelRatio + _jewelBonusRatio);

			if (randomResult < collectionRatio)
			{
				GenerateDropItem(_startPos, false, _notBoss);

				if (_notBoss)
					GenerateBonusCollectionDropItem(_startPos, _collectionBonus, _notBoss);
			}
			else if (randomResult < jewelRatio + _jewelBonusRatio)
			{
				GenerateDropItem(_startPos, true, _notBoss);
			}
		}

		/// <summary>
		/// A normal hell kill rolls [0, 20000): under 10 drops a random hell-rank piece, under 510
		/// a repair kit, otherwise nothing; a hell boss always drops a hell-rank piece.
		/// </summary>
		public void AddHellModeFieldDropItem(Vector3 _startPos, bool _notBoss = true)
		{
			if (_notBoss.Equals(true))
			{
				randomResult = Random.Range(minRandom, maxRandom);

				if (randomResult < miningJewelRatio)
				{
					DropPreviousWork();

					randomCollectionIdx = Random.Range(minRandom, iTex.CollectionCountForRank(kCollection.hell_Rank));
					waitingItems[displayIdx].Display(kItem.collection, _startPos, true, kCollection.hell_Rank, randomCollectionIdx);

					DropPostWork(_startPos);
				}
				else if (randomResult < repairKitRatio)
				{
					DropPreviousWork();
					
					randomCollectionIdx = Random.Range(minRandom, iTex.CollectionCountForRank(kCollection.hell_Rank));
					waitingItems[displayIdx].Display(kItem.repairKit, _startPos, false);
					
					DropPostWork(_startPos);
				}
			}
			else
			{
				DropPreviousWork();

				randomCollectionIdx = Random.Range(minRandom, iTex.CollectionCountForRank(kCollection.hell_Rank));
				waitingItems[displayIdx].Display(kItem.collection, _startPos, true, kCollection.hell_Rank, randomCollectionIdx);

				DropPostWork(_startPos);
			}
		}

		/// <summary>
		/// A bonus of 1 adds one piece 70 units left of and below the start; 2 or more adds a
		/// second 70 units right of the start, so at most two are made.
		/// </summary>
		private void GenerateBonusCollectionDropItem(Vector3 _startPos, int _collectionBonus, bool _notBoss)
		{
			if (_collectionBonus > 0)
			{
				_startPos.x -= 70f;
				_startPos.y -= 70f;

				GenerateDropItem(_startPos, false, _notBoss);
			}

			if (_collectionBonus > 1)
			{
				_startPos.x += 140f;
				GenerateDropItem(_startPos, false, _notBoss);
			}
		}

		/// <summary>
		/// The rank roll starts at a cut value so lower-numbered, rarer ranks cannot be rolled:
		/// below total weapon level 300 the range starts at the A cut, shutting out S and A, and
		/// below 600 at the S cut, shutting out S. Values pushed past 10000 fall to D. At 600 and
		/// above the full [0, 10000) range is used; a boss is never given the full range.
		/// </summary>
		private void GenerateDropItem(Vector3 _startPos, bool _isJewel, bool _notBoss)
		{
			DropPreviousWork();

			if (_isJewel)
			{
				waitingItems[displayIdx].Display(kItem.jewel, _startPos);
			}
			else
			{
				if (_notBoss.Equals(true))
				{
					if (iZombie.WeaponTotalLv < 300)
						randomCollectionIdx = Random.Range(kCollectionCut.a_Rank, maxCollectionRandom + kCollectionCut.a_Rank);
					else if (iZombie.WeaponTotalLv < 600)
						randomCollectionIdx = Random.Range(kCollectionCut.s_Rank, maxCollectionRandom + kCollectionCut.s_Rank);
					else
						randomCollectionIdx = Random.Range(minRandom, maxCollectionRandom);
				}
				else
				{
					if (iZombie.WeaponTotalLv < 300)
						randomCollectionIdx = Random.Range(kCollectionCut.a_Rank, maxCollectionRandom + kCollectionCut.a_Rank);
					else
						randomCollectionIdx = Random.Range(kCollectionCut.s_Rank, maxCollectionRandom + kCollectionCut.s_Rank);
				}

				if (randomCollectionIdx < kCollectionCut.s_Rank)
					randomRankIdx = kCollection.s_Rank;
				else if (randomCollectionIdx < kCollectionCut.a_Rank)
					randomRankIdx = kCollection.a_Rank;
				else if (randomCollectionIdx < kCollectionCut.b_Rank)
					randomRankIdx = kCollection.b_Rank;
				else if (randomCollectionIdx < kCollectionCut.c_Rank)
					randomRankIdx = kCollection.c_Rank;
				else
					randomRankIdx = kCollection.d_Rank;

				// With the rank chosen, a piece index is drawn uniformly from that rank's pieces.
				randomCollectionIdx = Random.Range(0, iTex.CollectionCountForRank(randomRankIdx));
				waitingItems[displayIdx].Display(kItem.collection, _startPos, true, randomRankIdx, randomCollectionIdx);
			}

			DropPostWork(_startPos);
		}

		/// <summary>
		/// Claims a free item index and a free arrow index, growing either pool by one when empty,
		/// pairs them and puts the item on the field list.
		/// </summary>
		private void DropPreviousWork()
		{
			if (waitingIdxList.Count < 1)
				AddWaitingList(waitingItems.Count);
			
			if (waitingArrowIdx.Count < 1)
				AddWaitingArrow(arrows.Count);
			
			displayIdx = waitingIdxList[0];
			waitingIdxList.RemoveAt(0);
			
			arrowPairItemIdx.Add(displayIdx, waitingArrowIdx[0]);
			waitingArrowIdx.RemoveAt(0);
			
			displayItems.Add(waitingItems[displayIdx]);
		}

		/// <summary>
		/// Shows the paired arrow 128 units above the drop point and makes the item a drone target.
		/// </summary>
		private void DropPostWork(Vector3 _startPos)
		{
			arrows[arrowPairItemIdx[displayIdx]].SetActive(true);
			
			_startPos.y += 128f;
			arrows[arrowPairItemIdx[displayIdx]].transform.localPosition = _startPos;
			
			iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Drop);

			drone.AddTarget(waitingItems[displayIdx]);
		}
		#endregion

		#region For Coroutine
		private Vector3 GetDeltaFlyingAmount(Vector3 _startPos, Vector3 _endPos)
		{
			// The normalized direction times the length is the whole start-to-end vector, scaled
			// by framePerDistance into one tick's step; equal start and end give a zero step.
			return (_endPos - _startPos).normalized * (Vector3.Distance(_endPos, _startPos) * framePerDistance);
		}
		
		public void StartFly()
		{
			StartCoroutine(this.itemCoroutine);
		}
		
		public void EndFly()
		{
			StopCoroutine(this.itemCoroutine);
		}
		
		/// <summary>
		/// Loops until EndFly stops it, moving every flying item and counting down every displayed
		/// item once per tick.
		/// </summary>
		IEnumerator ItemCoroutine()
		{
			int _loop = 0;

			while (true)
			{
				if (flyingItems.Count > 0)
				{
					_loop = flyingItems.Count;
					
					// Walked from the end, since Fly can trigger MoveComplete, which removes the
					// item from this list; the items before it keep their places.
					while (--_loop >= 0)
					{
						flyingItems[_loop].Fly();
					}
				}

				if (displayItems.Count > 0)
				{
					_loop = 0;

					// Count is read again on every pass, so the index stays in range if the list
					// shrinks during the walk.
					while (_loop < displayItems.Count)
					{
						displayItems[_loop].DecreaseItemDurationTime();
						++_loop;
					}
				}
				
				yield return iMain.Sync(kFloat.waitingTime);
			}
		}
		#endregion

		#region Upgrade
		/// <summary>
		/// The price is the level's table entry times the ratio for the next rank; on too little
		/// gold nothing changes and false is returned. Level 99 is priced 0.
		/// </summary>
		public bool UpgradeWeapon(int _lv, int _nextRank = 1)
		{
			upgradePrice = weaponUpgradePrice[_lv] * kInt.priceRatio[_nextRank];

			if (goldCount < upgradePrice)
				return false;

			goldCount -= upgradePrice;

			displayCount(kInfoBar.gold, goldCount);
			
			return true;
		}
		#endregion

		#region Collected
		/// <summary>
		/// Ownership is indexed first by rank, then by piece index within that rank.
		/// </summary>
		private bool HaveCollection(nsUFlyingItem _item)
		{
			return collected[_item.CollectionRank][_item.CollectItemIdx];
		}

		private void SetCollected(nsUFlyingItem _item)
		{
			collected[_item.CollectionRank][_item.CollectItemIdx] = true;
		}
		#endregion

		#region Save Data
		/// <summary>
		/// The arrays are assigned by reference, so the save data shares them with this manager.
		/// </summary>
		public void UpdateSaveData(ref nsSNewData _data)
		{
			_data.gold = goldCount;
			_data.jewel = jewelCount;
			_data.collection = collectionCount;
			_data.killCount = killCount;
			_data.collectionRankCounts = collectionRankCounts;
			_data.collected = collected;
			_data.completeAchievements = completeAchievements;
			_data.droneType = drone.DroneType;
			_data.droneRemainTime = drone.RemainTime;
			_data.hellKillCount = hellKillCount;
			_data.hellScore = hellScore;
			_data.hellHighScore = hellHighScore;
			_data.repairKit = repairKitCount;
		}
		#endregion

		#region Mining
		public void Mining()
		{
			iSound.SfxPlayOneShot(kAudioClip.SFX_Pickaxe);

			// 10 in 20000 taps give a jewel; the rest give the current mining gold, both from the
			// fixed mining position.
			if (Random.Range(minRandom, maxRandom) < miningJewelRatio)
				AddFly(kItem.jewel, miningJewelPos, 0);
			else
				AddFly(kItem.gold, miningJewelPos, iZombie.MiningGold);
		}
		#endregion

		#region Hell Mode
		public void ActiveHellMode()
		{
			drone.ActiveHellMode(true);
		}

		/// <summary>
		/// Keeps the better of the current and high score, then zeroes the run's score and kill
		/// count.
		/// </summary>
		public void InactiveHellMode()
		{
			drone.ActiveHellMode(false);

			if (hellScore > hellHighScore)
				hellHighScore = hellScore;

			hellScore = hellKillCount = 0;

			displayCount(kInfoBar.hellScore, hellScore);
		}

		public void ResetHellHighScore()
		{
			hellHighScore = 0;
			SaveData();
		}

		/// <summary>
		/// The loop ends only because each forced expiry removes the item from displayItems.
		/// </summary>
		public void RemoveHellDropItem()
		{
			while (displayItems.Count > 0)
				displayItems[0].DecreaseItemDurationTime(true);
		}

		public void UseRepairKit()
		{
			// Assumes at least one kit is held; the count is lowered without a check.
			displayCount(kInfoBar.repairKit, --repairKitCount);
		}

		public void UpdateHellScore(long _hellScore)
		{
			hellScore += _hellScore;
			displayCount(kInfoBar.hellScore, hellScore);
		}
		#endregion

		#region Shop
		public void ActiveGoldBuff()
		{
			goldBuff = 2;
		}

		public void PaymentDrone(int _droneType)
		{
			// A drone always costs 3 jewels, whatever its type.
			jewelCount -= 3;
			drone.ActiveDrone(true, _droneType);

			displayCount(kInfoBar.jewel, jewelCount);

			iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_Drone);
		}

		public void ExchangeJewelToGold(int _shopIdx)
		{
			jewelCount -= kPrice.shop[_shopIdx];
			// Shop indices are shifted by correctionExchangeIdx to index the exchange table.
			goldCount += kShop.exchangeGold[_shopIdx - kShop.correctionExchangeIdx];

			displayCount(kInfoBar.jewel, jewelCount);
			displayCount(kInfoBar.gold, goldCount);

			iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Coins);
		}

		public void PaymentJewel(int _shopIdx)
		{
			switch (_shopIdx)
			{
				// Shop indices 6-10 are jewel packs; any other index only refreshes the display and
				// plays a sound.
				case 6:		jewelCount += 10;		break;
				case 7:		jewelCount += 20;		break;
				case 8:		jewelCount += 50;		break;
				case 9:		jewelCount += 100;		break;
				case 10:	jewelCount += 500;		break;
			}
			
			displayCount(kInfoBar.jewel, jewelCount);

			iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Jewel);
		}

		/// <summary>
		/// Returns true when the player cannot pay: the normal random box is priced in gold, other
		/// indices within the price table in jewels, and any index past the table counts as
		/// unaffordable.
		/// </summary>
		public bool CanNotPayment(int _shopIdx)
		{
			if (_shopIdx.Equals(kShop.randomBox_N))
				return goldCount < kPrice.shop[_shopIdx];
			else if (_shopIdx < kPrice.shop.Length)
				return jewelCount < kPrice.shop[_shopIdx];

			return true;
		}

		public void PaymentWallEffect(int _effectIdx)
		{
			jewelCount -= kPrice.wallEffect[_effectIdx];

			displayCount(kInfoBar.jewel, jewelCount);

			iSound.SfxPlayOneShot(kAudioClip.SFX_Weapon_Wall);
		}

		public void PaymentRandomBox(bool _normal, ref int _rank, ref int _number)
		{
			// The roll is in [0, 10000); the premium box below never gives D, since its fallback
			// is C.
			int _tmpRandom = Random.Range(minRandom, maxCollectionRandom);
			int _tmpRank = 0;

			if (_normal.Equals(true))
			{
				goldCount -= kPrice.shop[kShop.randomBox_N];
				displayCount(kInfoBar.gold, goldCount);

				// The normal box never gives S; its final fallback gives D rank.
				if (_tmpRandom < kCollectionCut.a_Rank)
					_tmpRank = kCollection.a_Rank;
				else if (_tmpRandom < kCollectionCut.b_Rank)
					_tmpRank = kCollection.b_Rank;
				else if (_tmpRandom < kCollectionCut.c_Rank)
					_tmpRank = kCollection.c_Rank;
				else
					_tmpRank = kCollection.d_Rank;
			}
			else
			{
				jewelCount -= kPrice.shop[kShop.randomBox_P];
				displayCount(kInfoBar.jewel, jewelCount);

				if (_tmpRandom < kCollectionCut.s_Rank)
					_tmpRank = kCollection.s_Rank;
				else if (_tmpRandom < kCollectionCut.a_Rank)
					_tmpRank = kCollection.a_Rank;
				else if (_tmpRandom < kCollectionCut.b_Rank)
					_tmpRank = kCollection.b_Rank;
				else
					_tmpRank = kCollection.c_Rank;
			}

			_rank = _tmpRank;
			// The piece number is drawn uniformly from the chosen rank.
			_number = Random.Range(0, nsTextureManager.Instance.CollectionCountForRank(_tmpRank));

			// A duplicate from a box gives nothing else back.
			if (collected[_rank][_number].Equals(true))
				iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Drop);
			else
			{
				collected[_rank][_number] = true;
				collectionRankCounts[_rank]++;
				displayCount(kInfoBar.collection, ++collectionCount);
				UpdateCollectionAchievements(_rank);
				SaveData();

				iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_RandomBox);
			}
		}

		public void PaymentRepair()
		{
			// Ten repair kits for kPrice.repair jewels.
			jewelCount -= kPrice.repair;
			repairKitCount += 10;

			displayCount(kInfoBar.jewel, jewelCount);
			displayCount(kInfoBar.repairKit, repairKitCount);
			iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Jewel);
		}

		public void PaymentEnterHellMode()
		{
			jewelCount -= kPrice.hell;
			displayCount(kInfoBar.jewel, jewelCount);
			iSound.SfxPlayOneShot(kAudioClip.SFX_Item_Jewel);
		}
		#endregion

		#region Common
		/// <summary>
		/// Wall effects are checked against jewels. Shop indices below randomBox_P are checked
		/// against gold; indices strictly between drone_04 and exchange_1 always show as
		/// affordable; the rest are checked against jewels. Any other price type shows as
		/// affordable.
		/// </summary>
		public Color GetColorCanPayment(int _priceType, int _priceIdx)
		{
			if (_priceType.Equals(kPrice.typeEffect))
			{
				if (jewelCount < kPrice.wallEffect[_priceIdx])
					return Color.red;
			}
			else if (_priceType.Equals(kPrice.typeShop))
			{
				if (_priceIdx < kShop.randomBox_P)
				{
					if (goldCount < kPrice.shop[_priceIdx])
						return Color.red;
				}
				else
				{
					if (_priceIdx < kShop.exchange_1 && _priceIdx > kShop.drone_04)
						return canPaymentColor;
					
					if (jewelCount < kPrice.shop[_priceIdx])
						return Color.red;
				}
			}

			return canPaymentColor;
		}

		public Color GetColorCanPaymentWeapon(int _pieIdx)
		{
			// Uses the same price formula as UpgradeWeapon, with the weapon's current level and
			// next-level rank taken from the zombie manager.
			if (goldCount < weaponUpgradePrice[iZombie.GetWeaponLevel(_pieIdx)] * kInt.priceRatio[iZombie.GetWeaponNextLevelWeaponRank(_pieIdx)])
				return Color.red;

			return canPaymentColor;
		}
		#endregion
		#endregion
	}
}
