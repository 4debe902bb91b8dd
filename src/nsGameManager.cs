/*
 * Sets up the game at startup and owns the single save record that the other managers share. Awake
 * fetches the manager singletons, prepares background audio, then loads or builds the save data
 * before any manager's Init receives it. It also hands its SaveData method to the item manager and
 * the UI manager as a callback. SaveData asks each of those managers to write its state into the
 * shared record and then writes the record to disk. A coroutine keeps playing a zombie sound at
 * random intervals for as long as the object lives.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace GALVETIX
{
    public class nsGameManager : nsMonoSingleton<nsGameManager>
    {
        nsSound iSound;
        nsUIManager iUI;
        nsSaveLoad iXml;
        nsMain iMain;

        [SerializeField] GameObject uiCanvas;
        [SerializeField] GameObject goldCanvas;
        [SerializeField] GameObject[] backgrounds;
        nsSNewData data;

        float deltaTime;
        float fps;
        float minimumFps = 290.0f;

        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            iSound = nsSound.Instance;
            iUI = nsUIManager.Instance;
            iXml = nsSaveLoad.Instance;
            iMain = nsMain.Instance;

            // Audio is configured before anything else so that the clips are ready when the
            // managers below start using sound.
            iSound.AddSource(0, 1.0f);
            iSound.InitSource(nsKAudioSourceIdx.bgm, nsKAudioType.bgm);
            iSound.LoadAllAudioClipForFolder("Audio");
            // Data must be loaded before the Init calls that follow, because each one takes the
            // loaded record.
            LoadData();
            // Callbacks are assigned before Init so that a manager can use them while it
            // initialises.
            nsUZombieManager.Instance.UpdateHellScore = nsItemManager.Instance.UpdateHellScore;
            nsItemManager.Instance.SaveData = SaveData;
            nsItemManager.Instance.Init(goldCanvas, data);
            nsUZombieManager.Instance.Init(data);
            nsUBikiniManager.Instance.Init(data);
            iUI.SaveData = SaveData;
            iUI.InitUI(uiCanvas, backgrounds, data);            
            StartCoroutine(SoundCoroutine());
        }

        private void Start()
        {
            nsGoogleServices.Instance.LoginWithLeaderBoard(false, false);
        }

        IEnumerator SoundCoroutine()
        {
            while (true)
            {
                // Each pass waits a random 2 to 5 seconds, so the zombie sound never repeats on a
                // fixed beat.
                yield return iMain.Sync(Random.Range(2.0f, 5.0f));
                iSound.SfxPlayOneShot(kAudioClip.SFX_Zombie);
            }
        }

        /// <summary>
        /// The managers update the shared record in place through ref before it is saved, so the
        /// file reflects their current state.
        /// </summary>
        void SaveData()
        {
            nsItemManager.Instance.UpdateSaveData(ref data);
            nsUZombieManager.Instance.UpdateSaveData(ref data);
            iUI.UpdateSaveData(ref data);
            iXml.Save(kSave.path_Ver001, data, typeof(nsSNewData), true);
        }

        /// <summary>
        /// The directory tests use persistentDataPath on Android and dataPath on other platforms.
        /// The newest format file is loaded directly. Otherwise an older format file is converted
        /// through the nsSNewData constructor, or a fresh record is built. Both fallbacks then save
        /// at once in the newest format, so the next launch takes the first branch.
        /// </summary>
        void LoadData()
        {
            string path = null;
            if (Application.platform.Equals(RuntimePlatform.Android)) { path = Application.persistentDataPath; }
            else { path = Application.dataPath; }

            if (File.Exists(path + "/Data/" + kSave.path_Ver001))
            {
                data = (nsSNewData)iXml.Load(kSave.path_Ver001, typeof(nsSNewData), true);
            }
            else
            {
                if (File.Exists(path + "/Data/" + kSave.path_Ver000))
                {
                    data = new nsSNewData((nsSData)iXml.Load(kSave.path_Ver000, typeof(nsSData), true));
                }
                else
                {
                    // The Data folder is created only when no save exists yet, so the save below
                    // has a folder to write into.
                    if (!Directory.Exists(path + "/Data")) { Directory.CreateDirectory(path + "/Data"); }
                    NewSaveData();
                }
                iXml.Save(kSave.path_Ver001, data, typeof(nsSNewData), true);
            }
        }

        /// <summary>
        /// Builds a fresh record with zero currency and counters, no drone, and hell mode off.
        /// </summary>
        void NewSaveData()
        {
            int idx = 0;
            int defaultValue = 0;
            data = new nsSNewData();
            data.dataVersion = kSave.ver001;
            data.gold = defaultValue;
            data.jewel = defaultValue;
            data.collection = defaultValue;
            data.killCount = defaultValue;
            // The collection arrays take their sizes from nsTextureManager, so its sprites must
            // already be loaded. This keeps collected[rank][i] aligned with the sprite
            // GetCollection(rank, i) returns.
            data.collectionRankCounts = new long[nsTextureManager.Instance.CollectionRankCount];
            data.collected = new bool[data.collectionRankCounts.Length][];
            data.completeAchievements = new bool[data.collectionRankCounts.Length];
            data.droneType = kDrone.none;
            data.droneRemainTime = defaultValue;

            // defaultValue is reused here as the slot count, giving 12 slots for weapons and
            // walls.
            defaultValue = 12;
            data.weaponLevel = new int[defaultValue];
            data.weaponRankLevelCutline = new int[defaultValue][];
            for (idx = 0; idx < data.collected.Length; ++idx)
            {
                data.collected[idx] = new bool[nsTextureManager.Instance.CollectionCountForRank(idx)];
                data.completeAchievements[idx] = false;
            }

            data.wallType = new int[defaultValue];
            data.wallRemainTime = new int[defaultValue];
            
            data.hellMode = false;
            data.hellKillCount = 0;
            data.hellScore = 0;
            data.hellHighScore = 0;

            data.wallHp = new int[defaultValue];
            data.repairKit = 0;
            data.openDrone = false;
            for (idx = 0; idx < defaultValue; ++idx)
            {
                data.wallType[idx] = kWallEffects.defaultWall;
                // A wall HP of -1 and cutlines of -1 are the initial markers for each of the 12
                // slots and every rank.
                data.wallHp[idx] = -1;
                data.weaponRankLevelCutline[idx] = new int[kRank.length];
                for(int rank = 0; rank < kRank.length; ++rank)
                {
                    data.weaponRankLevelCutline[idx][rank] = -1;
                }
            }
        }
    }
}
