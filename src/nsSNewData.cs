namespace GALVETIX
{
	public struct kSave
	{
		public static readonly string path_Ver000 = "ZombieDA!.xml";
		public static readonly string path_Ver001 = "zombieda001.xml";
		public static readonly int ver001 = 1;
	}

	/// <summary>
	/// The older save, before hell mode, wall hp, repair kits, the hell drone and achievements.
	/// </summary>
	public class nsSData
	{
		public int dataVersion;
		public long gold;
		public long jewel;
		public long collection;
		public long killCount;
		public long[] collectionRankCounts;
		public bool[][] collected;
		public int droneType;
		public int droneRemainTime;
		public int[] weaponLevel;
		public int[][] weaponRankLevelCutline;
		public int[] wallType;
		public int[] wallRemainTime;
	}

	/// <summary>
	/// The current save, written by nsSaveLoad as encrypted XML: the older save's fields and the
	/// later parts'.
	/// </summary>
	public class nsSNewData : nsSData
	{
		public bool[] completeAchievements;
		public bool hellMode;
		public long hellKillCount;
		public long hellScore;
		public long hellHighScore;
		public int[] wallHp;
		public int repairKit;
		public bool openDrone;

		public nsSNewData()
		{
		}

		/// <summary>
		/// Copies an older save; the later parts start as nsGameManager.NewSaveData starts them.
		/// </summary>
		public nsSNewData(nsSData _old)
		{
			dataVersion = kSave.ver001;
			gold = _old.gold;
			jewel = _old.jewel;
			collection = _old.collection;
			killCount = _old.killCount;
			collectionRankCounts = _old.collectionRankCounts;
			collected = _old.collected;
			completeAchievements = new bool[collectionRankCounts.Length];
			droneType = _old.droneType;
			droneRemainTime = _old.droneRemainTime;
			weaponLevel = _old.weaponLevel;
			weaponRankLevelCutline = _old.weaponRankLevelCutline;
			wallType = _old.wallType;
			wallRemainTime = _old.wallRemainTime;

			hellMode = false;
			hellKillCount = 0;
			hellScore = 0;
			hellHighScore = 0;
			repairKit = 0;
			openDrone = false;
			wallHp = new int[weaponLevel.Length];
			for (int idx = 0; idx < wallHp.Length; ++idx)
				wallHp[idx] = -1;
		}
	}
}
