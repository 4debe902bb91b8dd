/*
 * Builds and runs the in-game interface of the defense screen. InitUI creates every UI prefab
 * under the canvas, wires button callbacks to private handlers, and hooks callbacks into the
 * zombie, item and purchase managers. The show flags and selectedInfoIdx are the shared state:
 * open handlers read them to close other popups, SelectUnit reads them to decide what a tap does,
 * and the autosave coroutine reads them to decide what Escape closes. Shop taps pass through a
 * confirm message box to a *Success handler and then BuyComplete. Hell mode is entered and left
 * through ActiveHellMode and InactiveHellMode, which run the camera transition in ChangeScene and
 * swap backgrounds, music and unit visuals. Awake must run before InitUI, because InitUI uses the
 * singleton references that Awake collects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Text;

namespace GALVETIX
{
    /// <summary>
    /// Reached through nsMonoSingleton; the private constructor below stops other code from
    /// creating it with new.
    /// </summary>
    public class nsUIManager : nsMonoSingleton<nsUIManager>
    {
		/// <summary>
		/// PlayerPrefs key for the sound setting; a stored 0 means sound on and 1 means muted,
		/// matching the soundOn field.
		/// </summary>
		const string prefSound = "soundOn";

        /// <summary>
        /// Singleton references cached in Awake, so every handler below depends on Awake having run
        /// first.
        /// </summary>
        nsUZombieManager iZombie;
        nsUtility iUtility;
        nsSound iSound;
        nsItemManager iItem;
        nsMsgManager iMsg;
        nsGoogleServices iServices;
        nsTextureManager iTex;
        nsGoogleIABManager iIAB;

        /// <summary>
        /// Two holders, indexed by kParent.rightUnit and kParent.leftUnit, under which the twelve
        /// unit panels are parented.
        /// </summary>
        GameObject[] unitParent;
        /// <summary>
        /// Twelve panels at array indices 0..11; handlers and the zombie manager use unit numbers
        /// 1..12, so array access subtracts one. Indices 0..5 sit on the right side and 6..11 on
        /// the left.
        /// </summary>
        nsUUnitInfo[] unitInfo;
        /// <summary>
        /// Text children of the info bar prefab, indexed by kInfoBar constants; UpdateInfoBar
        /// writes into them.
        /// </summary>
        Text[] infoBar;
        /// <summary>
        /// Buff icons indexed by kCollectionBuff; an icon is tinted white once its buff is unlocked
        /// in ActiveBuffIcon.
        /// </summary>
        Image[] buffs;
        GameObject closeUnitMenuGO;
        GameObject menuPopup;
        GameObject closeHelpGo;
        GameObject hellKillCountGo;
        GameObject helpGo;
        GameObject hellGateGo;
        GameObject[] backgroundGo;
        Camera mainCamera;
        RectTransform MiningTransform;
        Image soundImg;
        nsUPopupWeapon weaponPopup;
        nsUPopupEffect effectPopup;
        nsUPopupCollection collectionPopup;
        nsUPopupShop shopPopup;
        nsUUnitMenu unitMenu;
        nsHellHelp hellHelp;
        /// <summary>
        /// Shared builder for formatted texts. Each user clears it with ClearCombineText before
        /// appending, so a result must be turned into a string before another method reuses the
        /// builder.
        /// </summary>
        StringBuilder combineText;
        Sprite[] soundSpr;
        /// <summary>
        /// Scale applied to the mining button while it is held; MiningUp puts it back to one.
        /// </summary>
        Vector3 miningScaleDown = new Vector3(1.3f, 1.3f, 1.3f);

        /// <summary>
        /// Set by SelectUnit. It is cleared by the weapon and effect popup close handlers, and by
        /// CloseUnitMenu when neither of those popups is open.
        /// </summary>
        int selectedInfoIdx;
        /// <summary>
        /// Caches the level last read for the selected unit; it is refreshed from the zombie
        /// manager before each display.
        /// </summary>
        int weaponLv = 0;
		/// <summary>
		/// 0 means sound on and 1 means muted; the value is also the index into soundSpr and is
		/// saved under prefSound.
		/// </summary>
		int soundOn = 0;
        /// <summary>
        /// Last kill count passed to UpdateInfoBar; it is used for the 500-kill achievement check
        /// and handed to nsFacebook.Connect.
        /// </summary>
        long totalKill = 0;

        bool hellMode = false;
        /// <summary>
        /// Tracks which collection buffs are already active. This keeps ActiveBuffIcon from
        /// applying a buff or showing its message twice.
        /// </summary>
        bool[] buffOn;
        /// <summary>
        /// Each show flag mirrors whether its popup is open. Open handlers, SelectUnit,
        /// UpdateInfoBar and the Escape handling read these flags, not the popups' own state.
        /// </summary>
        bool showWeaponPopup = false;
        bool showWallEffectPopup = false;
        bool showMenuPopup = false;
        bool showShopPopup = false;
        bool showCollectionPopup = false;
        bool showHellHelpPopup = false;
        /// <summary>
        /// Whether the hell drone is unlocked in the shop; it is restored from save in InitUI, set
        /// after the first hell score display, and written back in UpdateSaveData.
        /// </summary>
        bool openDrone = false;

        public VoidNoParameter PlayGame;
        /// <summary>
        /// Invoked by the autosave loop, by purchases, by quitting and by the hell mode handlers;
        /// the owner must assign it before any of these can fire.
        /// </summary>
        public VoidNoParameter SaveData;

        nsUIManager() { }

        /// <summary>
        /// Collects the manager singletons and prepares the shared text builder; InitUI relies on
        /// everything set here.
        /// </summary>
        void Awake()
        {
            iZombie = nsUZombieManager.Instance;
            iUtility = nsUtility.Instance;
            iSound = nsSound.Instance;
            iItem = nsItemManager.Instance;
            iMsg = nsMsgManager.Instance;

            iIAB = nsGoogleIABManager.Instance;
            // Hooked before InAppInit, so a purchase reported by the purchase manager lands in
            // BuySuccess, which credits jewels and shows the receipt.
            iIAB.BuySuccess = BuySuccess;

            iServices = nsGoogleServices.Instance;
            iTex = nsTextureManager.Instance;

            mainCamera = Camera.main;

            combineText = new StringBuilder();

            // In-app purchases are initialised only on Android.
            if(Application.platform.Equals(RuntimePlatform.Android))
                iIAB.InAppInit(true);
        }

        /// <summary>
        /// Creates all UI under _uiCanvas and restores its state from _data. backgrounds must hold
        /// at least four objects: indices 0 and 1 are the normal scene and 2 and 3 the hell scene.
        /// Info bar values are filled in last, after every popup they touch exists, and then the
        /// autosave loop starts.
        /// </summary>
        public void InitUI(GameObject _uiCanvas, GameObject[] backgrounds, nsSNewData _data)
        {
            backgroundGo = backgrounds;

            // The zombie manager drives the boss gauge through the callbacks assigned next; the
            // gauge is closed right away and opens only when the manager calls initBossHpGauge.
            nsUBossHp iHpGauge = iUtility.InstantiateGetComponent<nsUBossHp>("Prefabs/UI/Gauge", _uiCanvas, "Boss Hp Gauge");

            iZombie.initBossHpGauge = iHpGauge.Init;
			iZombie.hellModeEndCallback = InactiveHellMode;
            iZombie.showHellScoreCallback = ShowHellScore;
            iZombie.updateBossHpGauge = iHpGauge.Damage;
            iZombie.closeBossHpGauge = iHpGauge.CloseGauge;

            iHpGauge.CloseGauge();

            nsUClickButton iClick = null;

            infoBar = iUtility.Instantiate("Prefabs/UI/InfoBar", _uiCanvas, "Info Bar").GetComponentsInChildren<Text>();

            // The parent of the hell score text holds the whole hell counter group, so toggling it
            // hides or shows that group; it stays hidden outside hell mode.
            hellKillCountGo = infoBar[kInfoBar.hellScore].transform.parent.gameObject;
            hellKillCountGo.SetActive(false);

            // The item manager reports count changes through UpdateInfoBar.
            nsItemManager.Instance.displayCount = UpdateInfoBar;

            // Buff icons are siblings of the hell counter group, at child indices 5 to 8 of its
            // parent; a tap on an icon shows that buff's description.
            Transform iBuffParent = hellKillCountGo.transform.parent;

            buffs = new Image[kCollectionBuff.length];
            buffs[kCollectionBuff.mining_001] = iBuffParent.GetChild(5).GetComponent<Image>();
            buffs[kCollectionBuff.gold_001] = iBuffParent.GetChild(6).GetComponent<Image>();
            buffs[kCollectionBuff.damage_001] = iBuffParent.GetChild(7).GetComponent<Image>();
            buffs[kCollectionBuff.defence_001] = iBuffParent.GetChild(8).GetComponent<Image>();

            iClick = buffs[kCollectionBuff.mining_001].GetComponent<nsUClickButton>();
            iClick.Down = true;
            iClick.downCallBack = MiningBuff;

            iClick = buffs[kCollectionBuff.gold_001].GetComponent<nsUClickButton>();
            iClick.Down = true;
            iClick.downCallBack = GoldBuff;

            iClick = buffs[kCollectionBuff.damage_001].GetComponent<nsUClickButton>();
            iClick.Down = true;
            iClick.downCallBack = DamageBuff;

            iClick = buffs[kCollectionBuff.defence_001].GetComponent<nsUClickButton>();
            iClick.Down = true;
            iClick.downCallBack = DefenceBuff;

            // Allocated before the next line, because ActiveBuffIcon reads buffOn.
            buffOn = new bool[kCollectionBuff.length];

            // Silent on load: buffs already earned in the saved data are applied and their icons
            // lit, with no sound or message.
            ActiveBuffIcon(_data, false);

			unitParent = new GameObject[2];
			unitInfo = new nsUUnitInfo[12];

			// 오른쪽
			Vector3 iPos = new Vector3(960f, 468f, -3f);
            unitParent[kParent.rightUnit] = iUtility.NewGameObject(iPos, _uiCanvas, "Right Unit Parent");

            // 왼쪽
            iPos.x = -960f;
			unitParent[kParent.leftUnit] = iUtility.NewGameObject(iPos, _uiCanvas, "Left Unit Parent");

            string iResourcePathL = "Prefabs/UI/Unit/UnitInfo_L";
            string iResourcePathR = "Prefabs/UI/Unit/UnitInfo_R";

			iPos.Set (0f, 0f, 0f);

            int iLeftIdx = 0;

			// Each pass builds one right panel (array i, unit i+1) and its mirror on the left
			// (array 11-i, unit 12-i), both at the same local position in their own parent. For
			// i=0 this gives units 1 and 12 at y 0; for i=5 it gives units 6 and 7 at y -840.
			for (int i=0; i<6; ++i)
			{
                unitInfo[i] = iUtility.InstantiateGetComponent<nsUUnitInfo>(iResourcePathR, unitParent[kParent.rightUnit], null);
                unitInfo[i].effectTimeOver = EffectTimeOver;
                unitInfo[i].Init(i, _data);
                // Level 0 image until the saved level is applied a few lines below, after the
                // level text is updated.
                unitInfo[i].UpdateWeaponImage(0);

                iClick = unitInfo[i].GetComponent<nsUClickButton>();
                iClick.downParameterCallback = SelectUnit;
                iClick.Down = true;
				// The tap parameter is the 1-based unit number. The same number registers the
				// panel's hp gauge with the zombie manager, and SelectUnit receives it.
				iClick.Parameter = i+1;

                iZombie.InitHpGaugeCallback(iClick.Parameter, unitInfo[i].Gauge);

                iLeftIdx = 11 - i;
                unitInfo[iLeftIdx] = iUtility.InstantiateGetComponent<nsUUnitInfo>(iResourcePathL, unitParent[kParent.leftUnit], null);
                unitInfo[iLeftIdx].effectTimeOver = EffectTimeOver;
                unitInfo[iLeftIdx].Init(iLeftIdx, _data);
                unitInfo[iLeftIdx].UpdateWeaponImage(0);

                iClick = unitInfo[iLeftIdx].GetComponent<nsUClickButton>();
                iClick.downParameterCallback = SelectUnit;
                iClick.Down = true;
                iClick.Parameter = iLeftIdx+1;

                iZombie.InitHpGaugeCallback(iClick.Parameter, unitInfo[iLeftIdx].Gauge);

                unitInfo[i].transform.localPosition = iPos;
				unitInfo[iLeftIdx].transform.localPosition = iPos;

                // Takes 1-based unit numbers; the panel must already exist, because
                // UpdateDisplayWeaponLevel writes into unitInfo.
                UpdateDisplayWeaponLevel(i+1);
                UpdateDisplayWeaponLevel(iLeftIdx+1);

                unitInfo[i].UpdateWeaponImage(_data.weaponLevel[i]);
                unitInfo[iLeftIdx].UpdateWeaponImage(_data.weaponLevel[iLeftIdx]);

				iPos.y -= 168f;
			}

            // Press and release are split: pressing only shrinks the button, and MiningUp restores
            // it and does the actual mining.
            iClick = iUtility.InstantiateGetComponent<nsUClickButton>("Prefabs/UI/PickButton", _uiCanvas, "Mining");
            iClick.Down = true;
            iClick.downCallBack = MiningDown;
            iClick.Up = true;
            iClick.upCallBack = MiningUp;

            MiningTransform = iClick.GetComponent<RectTransform>();

            // The hell gate opens the hell help on a full click rather than on press.
            iClick = iUtility.InstantiateGetComponent<nsUClickButton>("Prefabs/UI/Hell/HellGate", _uiCanvas, "Hell Gate");
			iClick.Click = true;
			iClick.clickCallBack = ShowHellHelp;
            hellGateGo = iClick.gameObject;

            hellHelp = iUtility.InstantiateGetComponent<nsHellHelp>("Prefabs/UI/Hell/HellEnterHelp", _uiCanvas, "Hell Help");
            // Three callbacks: buy a repair kit, enter hell mode, and restore the gate when the
            // help is dismissed.
            hellHelp.Init(BuyRepairKit, ActiveHellMode, ShowHellGate);

                // Full-screen close target for the unit menu. The menu's children 0 to 3 are level
                // up, weapon popup, effect popup and repair.
                closeUnitMenuGO = iUtility.Instantiate("Prefabs/UI/Unit/CloseUnitMenu", _uiCanvas, "Close Unit Menu");
                iClick = closeUnitMenuGO.GetComponent<nsUClickButton>();
                iClick.Down = true;
                iClick.downCallBack = CloseUnitMenu;

                unitMenu = iUtility.InstantiateGetComponent<nsUUnitMenu>("Prefabs/UI/Unit/UnitMenu", _uiCanvas, "Select Unit Menu");
			
				iClick = unitMenu.transform.GetChild (0).GetComponent<nsUClickButton> ();
				iClick.Down = true;
                iClick.downCallBack = WeaponLevelUpForUnitMenu;

			    iClick = unitMenu.transform.GetChild(1).GetComponent<nsUClickButton>();
                iClick.Down = true;
                iClick.downCallBack = ShowWeaponPopup;

			    iClick = unitMenu.transform.GetChild(2).GetComponent<nsUClickButton>();
                iClick.Down = true;
                iClick.downCallBack = ShowEffectPopup;
			
				iClick = unitMenu.transform.GetChild (3).GetComponent<nsUClickButton> ();
                iClick.Click = true;
                iClick.clickCallBack = RepairPie;

				// No popup flag is set yet, so this also resets selectedInfoIdx to 0.
				CloseUnitMenu ();

                string iPopupBaseResource = "Prefabs/UI/Popup/PopupBase";

                weaponPopup = iUtility.InstantiateAddComponent<nsUPopupWeapon>(iPopupBaseResource, _uiCanvas, "Weapon Popup");
                // Sized to the weapon count plus one.
                weaponPopup.InitPopupWeapon(iTex.WeaponCount + 1);

				// On every popup built from PopupBase, child 0 is the close button.
				iClick = weaponPopup.transform.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = CloseWeaponPopup;

				weaponPopup.upgradeButtonDown = UpgradeButtonDown;

				CloseWeaponPopup ();

                effectPopup = iUtility.InstantiateAddComponent<nsUPopupEffect>(iPopupBaseResource, _uiCanvas, "Effect Popup");
                effectPopup.InitPopupEffect(iTex.WallIconCount);

				iClick = effectPopup.transform.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = CloseEffectPopup;

                effectPopup.buyEffectButtonDown = BuyEffectButtonDown;
                // The popup asks the item manager for a price color that shows whether the player
                // can afford an item.
                effectPopup.getPriceColor = iItem.GetColorCanPayment;

                CloseEffectPopup ();
				
                collectionPopup = iUtility.InstantiateAddComponent<nsUPopupCollection>(iPopupBaseResource, _uiCanvas, "Collection Popup");
                collectionPopup.Init();

				iClick = collectionPopup.transform.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = CloseTopButtonCollection;

                CloseTopButtonCollection ();

                shopPopup = iUtility.InstantiateAddComponent<nsUPopupShop>(iPopupBaseResource, _uiCanvas, "Shop Popup");
                shopPopup.Init(iTex.ShopCount);

				iClick = shopPopup.transform.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = CloseTopButtonShop;

                shopPopup.buyButtonDown = BuyShopItem;
                shopPopup.getPriceColor = iItem.GetColorCanPayment;
                // Restores the drone unlock from the saved data.
                if (_data.openDrone)
                {
                    openDrone = true;
                    shopPopup.ActiveHellDrone();
                }
                CloseTopButtonShop ();

                // Top bar children 0, 1 and 2 open the shop, the collection and the menu.
                Transform iTopButtonGroup = iUtility.InstantiateGetComponent<Transform>("Prefabs/UI/MenuButton", _uiCanvas, "Menu Buttons");
				
				iClick = iTopButtonGroup.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = TopButtonShop;

				iClick = iTopButtonGroup.GetChild (1).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = TopButtonCollection;

				iClick = iTopButtonGroup.GetChild (2).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = TopButtonMenu;
				
				// 메뉴 팝업
                menuPopup = iUtility.Instantiate("Prefabs/UI/Popup/PopupMenu", _uiCanvas, "Menu Popup");
                // Reuses the variable for the menu popup's children 0 to 11.
                iTopButtonGroup = menuPopup.GetComponent<RectTransform>();

				iClick = iTopButtonGroup.GetChild (0).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = CloseMenuPopup;

				iClick = iTopButtonGroup.GetChild (1).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupShop;

				iClick = iTopButtonGroup.GetChild (2).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupCollection;

				iClick = iTopButtonGroup.GetChild (3).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupRank;

				iClick = iTopButtonGroup.GetChild (4).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupAchievement;

				iClick = iTopButtonGroup.GetChild (5).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupSound;
                soundImg = iClick.GetComponent<Image>();

				iClick = iTopButtonGroup.GetChild (6).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupFacebook;

				iClick = iTopButtonGroup.GetChild (7).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupHelp;

				iClick = iTopButtonGroup.GetChild (8).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downCallBack = MenuPopupExit;

				// Children 9 to 11 share MenuPopupGameAD and are told apart by the parameters 0, 1
				// and 2.
				iClick = iTopButtonGroup.GetChild (9).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downParameterCallback = MenuPopupGameAD;
				iClick.Parameter = 0;

				iClick = iTopButtonGroup.GetChild (10).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downParameterCallback = MenuPopupGameAD;
				iClick.Parameter = 1;

				iClick = iTopButtonGroup.GetChild (11).GetComponent<nsUClickButton> ();
                iClick.Down = true;
                iClick.downParameterCallback = MenuPopupGameAD;
				iClick.Parameter = 2;

                soundSpr = new Sprite[2];
                soundSpr[0] = Resources.Load<Sprite>("Textures/UI/MenuButton/Menu_SoundOn");
                soundSpr[1] = Resources.Load<Sprite>("Textures/UI/MenuButton/Menu_SoundOff");

				// The default is the field's current value, 0 (sound on), when nothing is saved. A
				// saved 1 mutes sound right away and shows the sound-off sprite.
				soundOn = PlayerPrefs.GetInt (prefSound, soundOn);
				soundImg.sprite = soundSpr [soundOn];

				if(soundOn.Equals(1))
				{
					iSound.Mute(true);
				}

		        CloseMenuPopup();

                helpGo = iUtility.Instantiate("Prefabs/UI/Help", _uiCanvas, "Help");

                closeHelpGo = iUtility.Instantiate("Prefabs/UI/MessageBox/CloseMsgBox", helpGo, "Close Help");
                iClick = closeHelpGo.GetComponent<nsUClickButton>();
                iClick.Down = true;
                iClick.downCallBack = CloseHelp;

                CloseHelp ();

                // The first child of the help panel shows the application version.
                helpGo.transform.GetChild(0).GetComponent<Text>().text = Application.version;

                iMsg.Init(_uiCanvas);

                // Resuming a saved hell run skips the camera transition. The zombie manager
                // restarts from the saved kill count, and the hell scene is applied directly.
                if(_data.hellMode)
                {
                    hellMode = true;

                    hellKillCountGo.SetActive(hellMode);
                    hellGateGo.SetActive(false);
                    StartCoroutine(iZombie.ActiveHellMode(_data.hellKillCount));
                    ActiveHellScene();
                    UpdateInfoBar(kInfoBar.hellScore, _data.hellScore);
                }
                else
                {
                    iSound.BgmPlay(kAudioClip.BGM_Main);
                }

                // These calls come after every popup and the hell help exist, because
                // UpdateInfoBar touches the collection popup, the hell help and the price colors.
                UpdateInfoBar(kInfoBar.gold, _data.gold);
                UpdateInfoBar(kInfoBar.jewel, _data.jewel);
                UpdateInfoBar(kInfoBar.collection, _data.collection);
                UpdateInfoBar(kInfoBar.kill, _data.killCount);
                UpdateInfoBar(kInfoBar.repairKit, _data.repairKit);

                // Runs for the life of this component; besides autosaving, it also handles Escape.
                StartCoroutine(SaveCoroutine());
            
        }

        /// <summary>
        /// Unlocks collection buffs from rank completion counts. The mining buff needs ranks D, C
        /// and B all complete, gold needs rank A, damage needs rank S, and defence needs the hell
        /// rank. Each buff fires once, guarded by buffOn, and nothing here clears buffOn. _showMsg
        /// adds a sound and a buff message; InitUI passes false so buffs restored from a save stay
        /// silent.
        /// </summary>
        void ActiveBuffIcon(nsSNewData _data, bool _showMsg=true)
        {
            if(_data.collectionRankCounts[kCollection.d_Rank].Equals(iTex.CollectionCountForRank(kCollection.d_Rank)) 
                && _data.collectionRankCounts[kCollection.c_Rank].Equals(iTex.CollectionCountForRank(kCollection.c_Rank))
                && _data.collectionRankCounts[kCollection.b_Rank].Equals(iTex.CollectionCountForRank(kCollection.b_Rank))
                && buffOn[kCollectionBuff.mining_001].Equals(false))
            {
                buffOn[kCollectionBuff.mining_001] = true;
                buffs[kCollectionBuff.mining_001].color = Color.white;
                iZombie.ActiveMiningBuff();

                if(_showMsg)
                {
                    iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_RandomBox);
                    iMsg.ShowBuff(kCollectionBuff.mining_001);
                }
            }
				
			if(_data.collectionRankCounts [kCollection.a_Rank].Equals(iTex.CollectionCountForRank(kCollection.a_Rank))
                && buffOn[kCollectionBuff.gold_001].Equals(false))
			{
                buffOn[kCollectionBuff.gold_001] = true;
                buffs[kCollectionBuff.gold_001].color = Color.white;
                iItem.ActiveGoldBuff();

                if(_showMsg)
                {
                    iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_RandomBox);
                    iMsg.ShowBuff(kCollectionBuff.gold_001);
                }
			}
				
			if(_data.collectionRankCounts[kCollection.s_Rank].Equals(iTex.CollectionCountForRank(kCollection.s_Rank))
                && buffOn[kCollectionBuff.damage_001].Equals(false))
			{
                buffOn[kCollectionBuff.damage_001] = true;
                buffs[kCollectionBuff.damage_001].color = Color.white;
                iZombie.ActiveDamageBuff();
                if(_showMsg)
                {
                    iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_RandomBox);
                    iMsg.ShowBuff(kCollectionBuff.damage_001);
                }
			}
				
			if(_data.collectionRankCounts [kCollection.hell_Rank].Equals(iTex.CollectionCountForRank(kCollection.hell_Rank))
                && buffOn[kCollectionBuff.defence_001].Equals(false))
			{
                buffOn[kCollectionBuff.defence_001] = true;
                buffs[kCollectionBuff.defence_001].color = Color.white;
                iZombie.ActiveDefenceBuff();

                if(_showMsg)
                {
                    iSound.SfxPlayOneShot(kAudioClip.SFX_Shop_RandomBox);
                    iMsg.ShowBuff(kCollectionBuff.defence_001);
                }
			}
        }

        /// <summary>
        /// Takes a 1-based unit number. The shown level is the stored level plus one (stored 0
        /// shows as 1), followed by the hell rank text looked up by rank index.
        /// </summary>
        void UpdateDisplayWeaponLevel(int _idx)
        {
            ClearCombineText();

            combineText.AppendFormat(kStringFormat.unitMenuLv, iZombie.GetWeaponLevel(_idx) + 1, 
                kString.hellRank[iZombie.GetWeaponHellRank(_idx)]);

            // The pre-decrement turns the unit number into the array index before indexing.
            unitInfo[--_idx].UpdateLv(combineText.ToString());
        }

        void ClearCombineText()
        {
            // Empties the shared builder in place instead of allocating a new one.
            combineText.Remove(0, combineText.Length);
        }

        /// <summary>
        /// Counts 180 seconds down using frame time, then calls SaveData and restarts the count. At
        /// 60 frames per second that is about 10800 frames between saves.
        /// </summary>
        IEnumerator SaveCoroutine()
        {
            float iRemainSaveTime = 180f;

            while(true)
            {
                // Escape handling lives in the autosave loop because it already runs every frame.
                // Escape closes the topmost layer first (message box, help, then popups in this
                // priority); with nothing open it opens the menu.
                if(Input.GetKeyDown(KeyCode.Escape))
                {
                    if(iMsg.ActiveMsg)
                        iMsg.CancelButtonDown();
                    else if(helpGo.activeSelf)
                        CloseHelp();
                    else if(showWallEffectPopup)
                        CloseEffectPopup();
                    else if(showWeaponPopup)
                        CloseWeaponPopup();
                    else if(showCollectionPopup)
                        CloseTopButtonCollection();
                    else if(showShopPopup)
                        CloseTopButtonShop();
                    else if(showHellHelpPopup)
                        CloseHellHelp();
                    else if(showMenuPopup)
                        CloseMenuPopup();
                    else
                        TopButtonMenu();
                }

                // The save happens on the first frame after the counter drops to zero or below,
                // not on the frame that crosses it.
                if(iRemainSaveTime > 0f)
                {
                    iRemainSaveTime -= Time.deltaTime;
                }
                else
                {
                    SaveData();
                    iRemainSaveTime = 180f;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Each panel writes its own unit fields into _data by array index, then the drone unlock
        /// is stored. The buff check at the end runs with messages on, so a buff completed since
        /// load is announced on the first save pass that sees it.
        /// </summary>
        public void UpdateSaveData(ref nsSNewData _data)
        {
            for(int i=0; i<unitInfo.Length; ++i)
            {
                unitInfo[i].UpdateSaveData(ref _data, i);
            }

            _data.openDrone = openDrone;

            ActiveBuffIcon(_data);
        }

        /// <summary>
        /// Price is the upgrade table entry for the current level times the ratio for the rank the
        /// next level belongs to. If the table held 200 and the ratio were 3, the price would be
        /// 600. _idx is a 1-based unit number.
        /// </summary>
        public int CalculWeaponPrice(int _idx)
		{
			return iItem.WeaponUpgradePrice [iZombie.GetWeaponLevel (_idx)] * 
                kInt.priceRatio [iZombie.GetWeaponNextLevelWeaponRank(_idx)];
		}

        /// <summary>
        /// Keeps selectedInfoIdx while a weapon or effect popup is open. ShowWeaponPopup and
        /// ShowEffectPopup set their flag before calling this, so the selection survives into the
        /// popup.
        /// </summary>
        void CloseUnitMenu()
		{
			unitMenu.CloseMenu ();
			
			if((showWeaponPopup || showWallEffectPopup).Equals(false))
			{
				selectedInfoIdx = 0;
			}

            closeUnitMenuGO.SetActive(false);
		}

        /// <summary>
        /// Unit index is 1-based; 0 in selectedInfoIdx means nothing selected.
        /// </summary>
        void SelectUnit(int _unitIdx)
        {
            // Taps are ignored while the shop, collection, menu or hell help is open.
            if(showShopPopup || showCollectionPopup || showMenuPopup || showHellHelpPopup)
                return;

            if(hellMode)
            {
                // In hell mode the menu opens only for units the zombie manager allows to be
                // repaired; a tap on any other unit closes the menu.
                if(iZombie.CanRepairPie(_unitIdx))
                {
                    iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
                    selectedInfoIdx = _unitIdx;

                    closeUnitMenuGO.SetActive(true);
                    // The pre-decrement passes the array index to the menu.
                    unitMenu.ShowMenu(--_unitIdx);
                }
                else
                {
                    CloseUnitMenu();
                }

            }
			else
            {
                iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

                // NOTE : 팝업 띄운 상태에서는 설명칸의 ui만 교체(같은 팝업 설명창 다른 오브젝트)
                if(showWeaponPopup || showWallEffectPopup)
                {
                    if(selectedInfoIdx != _unitIdx)
                    {
                        // Un-highlights the previous panel before switching. The popup handlers
                        // below then highlight the new panel and refresh the popup contents.
                        unitInfo[selectedInfoIdx-1].ChangeColor(false);

                        selectedInfoIdx = _unitIdx;

                        if(showWeaponPopup)
                            ShowWeaponPopup();
                        else if(showWallEffectPopup)
                            ShowEffectPopup();
                    }
                        

                    return;
                }

				// Tapping the selected unit again toggles the menu closed.
				if (selectedInfoIdx.Equals(_unitIdx)) {
					selectedInfoIdx = 0;

					CloseUnitMenu ();
				} else {
					selectedInfoIdx = _unitIdx;
					weaponLv = iZombie.GetWeaponLevel(selectedInfoIdx);

                    closeUnitMenuGO.SetActive(true);

					// The menu gets the unit number, level, upgrade price and rank-up
					// availability, then a price color for the current gold.
					unitMenu.UpdateWeaponInfo (selectedInfoIdx, weaponLv, CalculWeaponPrice(selectedInfoIdx), iZombie.CanRankup(selectedInfoIdx));
                    unitMenu.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
                    unitMenu.ShowMenu(--_unitIdx);
				}
			}
		}

        /// <summary>
        /// Does nothing without a selection. It pays and levels up while the weapon can level.
        /// Otherwise, at max level with a rank-up available, it asks for confirmation and passes
        /// type 0 so WeaponRankUp refreshes the unit menu.
        /// </summary>
        void WeaponLevelUpForUnitMenu()
        {
            if(selectedInfoIdx < 1)
                return;

            if(iZombie.CanWeaponLevelUp(selectedInfoIdx))
            {
                // The level-up is applied only if the item manager accepted the payment for the
                // current level and next rank.
                if(iItem.UpgradeWeapon(iZombie.GetWeaponLevel(selectedInfoIdx), iZombie.GetWeaponNextLevelWeaponRank(selectedInfoIdx)))
                {
                    iZombie.WeaponLevelUp(selectedInfoIdx);

                    UpdateUnitMenuDisplayInfo();
                }
            }
            else if(iZombie.CanRankup(selectedInfoIdx))
            {
                if(iZombie.GetWeaponLevel(selectedInfoIdx).Equals(kInt.maxWeaponLv))
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_Notice, kMsgBox.content_CheckRankUp, 0, WeaponRankUp);
                }
            }
        }

        /// <summary>
        /// Called after the player confirms. _type 0 refreshes the unit menu and 1 the weapon
        /// popup; any other value ranks up without a refresh.
        /// </summary>
        void WeaponRankUp(int _type)
        {
            iZombie.RankUp(selectedInfoIdx);

            switch(_type)
            {
            case 0: UpdateUnitMenuDisplayInfo();
                break;
            case 1: UpdateWeaponPopupDisplayInfo();
                break;
            }

        }

        /// <summary>
        /// Refreshes the level text, weapon image, menu info and price color for the selected unit,
        /// then plays the upgrade sound.
        /// </summary>
        void UpdateUnitMenuDisplayInfo()
        {
            UpdateDisplayWeaponLevel(selectedInfoIdx);

            weaponLv = iZombie.GetWeaponLevel(selectedInfoIdx);

            unitInfo[selectedInfoIdx-1].UpdateWeaponImage(weaponLv);
            unitMenu.UpdateWeaponInfo(selectedInfoIdx, weaponLv, CalculWeaponPrice(selectedInfoIdx), iZombie.CanRankup(selectedInfoIdx));
            unitMenu.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
            iSound.SfxPlayOneShot(kAudioClip.SFX_Weapon_Upgrade);
        }

        /// <summary>
        /// Shows the selected unit's weapon details and highlights its panel. The flag is set
        /// before CloseUnitMenu so the selection is kept.
        /// </summary>
        void ShowWeaponPopup()
		{
			if(showShopPopup || showCollectionPopup || showMenuPopup)
				return;

            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

			showWeaponPopup = true;

			weaponLv = iZombie.GetWeaponLevel(selectedInfoIdx);

			weaponPopup.ShowPopup (weaponLv, CalculWeaponPrice(selectedInfoIdx).ToString(), iZombie.CanRankup(selectedInfoIdx));
            weaponPopup.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
            unitInfo[selectedInfoIdx-1].ChangeColor(true);

			CloseUnitMenu();
		}

        /// <summary>
        /// Opens the effect popup on the selected unit's current wall effect and highlights its
        /// panel; the flag order matches ShowWeaponPopup.
        /// </summary>
        void ShowEffectPopup()
		{
			if(showShopPopup || showCollectionPopup || showMenuPopup)
				return;

            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

			showWallEffectPopup = true;

			effectPopup.ShowPopup (unitInfo[selectedInfoIdx-1].DurationEffectIdx);
            unitInfo[selectedInfoIdx-1].ChangeColor(true);

			CloseUnitMenu ();
		}

        /// <summary>
        /// Needs at least one repair kit. A kit is spent only when the zombie manager reports that
        /// the repair happened.
        /// </summary>
        void RepairPie()
        {
            if(iItem.RepairKitCount < 1)
                return;

            if(iZombie.RepairPie(selectedInfoIdx))
            {
                iItem.UseRepairKit();
                iSound.SfxPlayOneShot(kAudioClip.SFX_Wall_Repair);
            }
        }

		/// <summary>
		/// Removes the highlight of a selected panel, then clears the selection and the flag.
		/// </summary>
		void CloseWeaponPopup()
		{
			weaponPopup.ClosePopup();

            if(selectedInfoIdx > 0)
                unitInfo[selectedInfoIdx - 1].ChangeColor(false);

			selectedInfoIdx = 0;
			showWeaponPopup = false;
		}

        /// <summary>
        /// Same flow as WeaponLevelUpForUnitMenu, but it refreshes the weapon popup and passes type
        /// 1 to WeaponRankUp.
        /// </summary>
        void UpgradeButtonDown()
		{
			if(iZombie.CanWeaponLevelUp(selectedInfoIdx))
            {
                if(iItem.UpgradeWeapon(iZombie.GetWeaponLevel(selectedInfoIdx), iZombie.GetWeaponNextLevelWeaponRank(selectedInfoIdx)))
                {
                    iZombie.WeaponLevelUp(selectedInfoIdx);

                    UpdateWeaponPopupDisplayInfo();
                }
            }
            else if(iZombie.CanRankup(selectedInfoIdx))
            {
                if(iZombie.GetWeaponLevel(selectedInfoIdx).Equals(kInt.maxWeaponLv))
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_Notice, kMsgBox.content_CheckRankUp, 1, WeaponRankUp);
                }
            }
		}

        /// <summary>
        /// Popup counterpart of UpdateUnitMenuDisplayInfo; ShowPopup is called again to redraw
        /// level, price and rank-up state.
        /// </summary>
        void UpdateWeaponPopupDisplayInfo()
        {
            UpdateDisplayWeaponLevel(selectedInfoIdx);

            weaponLv = iZombie.GetWeaponLevel(selectedInfoIdx);

            unitInfo[selectedInfoIdx-1].UpdateWeaponImage(weaponLv);
            weaponPopup.ShowPopup(weaponLv, CalculWeaponPrice(selectedInfoIdx).ToString(), iZombie.CanRankup(selectedInfoIdx));
            weaponPopup.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
            iSound.SfxPlayOneShot(kAudioClip.SFX_Weapon_Upgrade);
        }

        void CloseEffectPopup()
		{
			effectPopup.ClosePopup ();

            if(selectedInfoIdx > 0)
                unitInfo[selectedInfoIdx - 1].ChangeColor(false);

			selectedInfoIdx = 0;
			showWallEffectPopup = false;
		}

        /// <summary>
        /// Checks jewels first. Buying the effect that is already active is allowed only while the
        /// panel's CanBuyEffect is true; otherwise a limit message is shown. Replacing another
        /// non-default effect shows a different confirm text. Each confirm passes _effectNumber on
        /// to BuyEffectSuccess.
        /// </summary>
        void BuyEffectButtonDown(int _effectNumber)
        {
            if(iItem.JewelCount < kPrice.wallEffect[_effectNumber])
            {
                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_NotEnoughJewel, 0, null);

                return;
            }

            if(unitInfo[selectedInfoIdx-1].DurationEffectIdx.Equals(_effectNumber))
            {
                if(unitInfo[selectedInfoIdx-1].CanBuyEffect)
                {                   
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_WallEffect[_effectNumber], _effectNumber, BuyEffectSuccess);  
                }
                else
                {
                    iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_LimitTimeOver, 0, null);
                }
            }
            else
            {
                if(unitInfo[selectedInfoIdx-1].DurationEffectIdx.Equals(kWallEffects.defaultWall))
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_WallEffect[_effectNumber], _effectNumber, BuyEffectSuccess);
                }
                else
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_DifferentWallEffect, _effectNumber, BuyEffectSuccess);
                }
                
            }
        }

		/// <summary>
		/// Pays, applies the effect to the panel and the zombie manager, marks it in the popup,
		/// saves, and then reports the panel's remaining time.
		/// </summary>
		void BuyEffectSuccess(int _effectNumber)
		{
            iSound.SfxPlayOneShot(kAudioClip.SFX_Weapon_Wall);

            iItem.PaymentWallEffect(_effectNumber);

            unitInfo[selectedInfoIdx-1].ChangeWallEffect(_effectNumber, false);
            iZombie.UpdateWallEffect(selectedInfoIdx, _effectNumber, false);

			effectPopup.UpdateWallEffect (_effectNumber);

            ClearCombineText();

            int remainTime = unitInfo[selectedInfoIdx-1].RemainTime;
            int iHour = 0;
            int iMinute = 0;

            // Splits seconds into hours, minutes and seconds, reusing remainTime for the seconds.
            // For 7384: 7384/3600 gives 2 hours with 184 left, and 184/60 gives 3 minutes with 4
            // seconds.
            iHour = Math.DivRem(remainTime, 3600, out iMinute);
            iMinute = Math.DivRem(iMinute, 60, out remainTime);
            combineText.AppendFormat(kStringFormat.wallEffectComplete[_effectNumber], iHour, iMinute, remainTime);

            SaveData();
            iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyComplete, combineText.ToString(), 0, null);

		}

        /// <summary>
        /// Wired to every panel. When a timed wall effect expires, the unit goes back to the
        /// default wall.
        /// </summary>
        void EffectTimeOver(int _pieIdx)
		{
            iSound.SfxPlayOneShot(kAudioClip.SFX_Weapon_WallDown);

			iZombie.UpdateWallEffect(_pieIdx, kWallEffects.defaultWall, false);
		}

        /// <summary>
        /// Writes a count into the info bar slot _target. The collection slot uses a format string
        /// and resets the collection popup's rank selection with -1; other slots show the raw
        /// number. Some slots also refresh dependent UI, so the popups and hell help must exist
        /// before this is called.
        /// </summary>
        public void UpdateInfoBar(int _target, long _count)
        {
            ClearCombineText();

            if(_target.Equals(kInfoBar.collection))
            {
                combineText.AppendFormat(kStringFormat.collection, _count);
                collectionPopup.RankSelect(-1);
            }
            else
            {
                if(_target.Equals(kInfoBar.kill))
                {
                    // The zombie manager gets every kill count update so it can decide on boss
                    // creation.
                    iZombie.CreateBoss(_count);
                    totalKill = _count;

                    // The achievement check runs on exact multiples of 500: 1000 triggers it, 1001
                    // does not, and 0 also triggers it.
                    if((totalKill % 500L).Equals(0L))
                        iServices.CheckAchievementWithTotalKill(totalKill);
                }
                else if(_target.Equals(kInfoBar.gold))
                {
                    // Gold changes the affordability color of the selected unit's upgrade, in the
                    // weapon popup if it is open and in the unit menu otherwise.
                    if(selectedInfoIdx > 0)
                    {
                        if (showWeaponPopup)
                        {
                            weaponPopup.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
                        }
                        else
                        {
                            unitMenu.UpdatePriceColor(iItem.GetColorCanPaymentWeapon(selectedInfoIdx));
                        }
                    }

                    if(showShopPopup)
                        shopPopup.UpdatePriceColor();
                }
                else if(_target.Equals(kInfoBar.jewel))
                {
                    // The hell help shows the jewel count, and jewels price the effect and shop
                    // items.
                    hellHelp.UpdateJewelCount(_count);

                    if(showWallEffectPopup)
                        effectPopup.UpdatePriceColor();
                    else if(showShopPopup)
                        shopPopup.UpdatePriceColor();
                }
                else if(_target.Equals(kInfoBar.repairKit))
                {
                    hellHelp.UpdateRepairKitCount(_count);
                }

                combineText.Append(_count);
            }

            infoBar[_target].text = combineText.ToString();
        }

        /// <summary>
        /// Buff icon taps only show the buff description, whether or not the buff is active.
        /// </summary>
        void MiningBuff()
        {
            iMsg.ShowBuff(kCollectionBuff.mining_001);
        }

        void GoldBuff()
        {
            iMsg.ShowBuff(kCollectionBuff.gold_001);
        }

        void DamageBuff()
        {
            iMsg.ShowBuff(kCollectionBuff.damage_001);
        }

        void DefenceBuff()
        {
            iMsg.ShowBuff(kCollectionBuff.defence_001);
        }

        /// <summary>
        /// Closes every other popup and the unit menu, then opens the menu. Escape also lands here
        /// when nothing is open.
        /// </summary>
        void TopButtonMenu()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

            if(showShopPopup)
                CloseTopButtonShop();

            if(showCollectionPopup)
                CloseTopButtonCollection();

            if(showWeaponPopup)
                CloseWeaponPopup();

            if(showWallEffectPopup)
                CloseEffectPopup();

            if(showHellHelpPopup)
                CloseHellHelp();

            CloseUnitMenu();

            showMenuPopup = true;
            menuPopup.SetActive(true);
        }

        /// <summary>
        /// The shop cannot be opened in hell mode; otherwise it closes every other popup, then
        /// opens the shop.
        /// </summary>
        void TopButtonShop()
        {
            if(hellMode)
                return;

            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

            if(showMenuPopup)
                CloseMenuPopup();

            if(showCollectionPopup)
                CloseTopButtonCollection();

            if(showWeaponPopup)
                CloseWeaponPopup();

            if(showWallEffectPopup)
                CloseEffectPopup();

            if(showHellHelpPopup)
                CloseHellHelp();

            CloseUnitMenu();

            showShopPopup = true;
            shopPopup.ShowPopup();
        }

        /// <summary>
        /// Same closing sequence as the shop, but allowed in hell mode.
        /// </summary>
        void TopButtonCollection()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

            if(showMenuPopup)
                CloseMenuPopup();

            if(showShopPopup)
                CloseTopButtonShop();

            if(showWeaponPopup)
                CloseWeaponPopup();

            if(showWallEffectPopup)
                CloseEffectPopup();

            if(showHellHelpPopup)
                CloseHellHelp();

            CloseUnitMenu();

            showCollectionPopup = true;
            collectionPopup.ShowPopup();
        }

        void CloseTopButtonShop()
        {
            shopPopup.ClosePopup();
            showShopPopup = false;
        }

        void CloseTopButtonCollection()
        {
            collectionPopup.ClosePopup();
            showCollectionPopup = false;
        }

        /// <summary>
        /// Besides the menu button, this runs for Escape and at the end of InitUI.
        /// </summary>
        void CloseMenuPopup()
        {
            menuPopup.SetActive(false);
            showMenuPopup = false;
        }

        /// <summary>
        /// Closes the menu here, flag included, since TopButtonShop returns early in hell mode;
        /// MenuPopupCollection leaves that to TopButtonCollection.
        /// </summary>
        void MenuPopupShop()
        {
            CloseMenuPopup();
            TopButtonShop();
        }
        void MenuPopupCollection()
        {
            menuPopup.SetActive(false);
            TopButtonCollection();
        }

        /// <summary>
        /// Opens the leaderboard through nsGoogleServices after the click sound.
        /// </summary>
        void MenuPopupRank()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
            iServices.LoginWithLeaderBoard(true, true);
        }

        /// <summary>
        /// Rechecks the collection achievements for ranks D to S, the total-kill and weapon-level
        /// achievements, then opens the achievements view.
        /// </summary>
        void MenuPopupAchievement()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
            iItem.UpdateCollectionAchievements(kCollection.d_Rank);
            iItem.UpdateCollectionAchievements(kCollection.c_Rank);
            iItem.UpdateCollectionAchievements(kCollection.b_Rank);
            iItem.UpdateCollectionAchievements(kCollection.a_Rank);
            iItem.UpdateCollectionAchievements(kCollection.s_Rank);

            iServices.CheckAchievementWithTotalKill(iItem.KillCount);
            iZombie.CheckAchievementWithWeaponLv();

            iServices.LoginWithAchievement(true, false, string.Empty);
        }

        /// <summary>
        /// Toggles soundOn between 0 and 1 and saves it. The click sound plays only after unmuting,
        /// so it can be heard.
        /// </summary>
        void MenuPopupSound()
        {
			if(soundOn.Equals(0))
			{
				iSound.Mute(true);
				soundOn = 1;
			}
			else
			{
				iSound.Mute (false);
				soundOn = 0;
				iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
			}
			soundImg.sprite = soundSpr [soundOn];
			PlayerPrefs.SetInt (prefSound, soundOn);
        }

        void MenuPopupFacebook()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
            // Hands the current kill total to nsFacebook.
            nsFacebook.Instance.Connect(totalKill);
        }

        void MenuPopupHelp()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
            // The help panel and its close button are separate objects, so both are toggled
            // together here and in CloseHelp.
            helpGo.SetActive(true);
            closeHelpGo.SetActive(true);
        }

        void MenuPopupExit()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
            // Quits only through the confirm box; QuitGame ignores the value the box passes.
            iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_QuitCheck, kMsgBox.content_QuitGame, 0, QuitGame);

        }

        void QuitGame(int _quit)
        {
            // Saves before quitting so progress since the last autosave is kept.
            SaveData();
            Application.Quit();
        }

        /// <summary>
        /// Opens one of three store pages picked by the button parameter 0, 1 or 2; any other value
        /// does nothing.
        /// </summary>
        void MenuPopupGameAD(int _idx)
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

            if(_idx.Equals(0))
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gameone");
            }
            else if(_idx.Equals(1))
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gametwo");
            }
            else if(_idx.Equals(2))
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gamethree");
            }
        }

        void CloseHelp()
        {
            helpGo.SetActive(false);
            closeHelpGo.SetActive(false);
        }

        void MiningDown()
        {
            MiningTransform.localScale = miningScaleDown;
        }

        void MiningUp()
        {
            MiningTransform.localScale = Vector3.one;

            // Mining happens on release, not on press.
            iItem.Mining();
        }

        /// <summary>
        /// Saves first, then builds a receipt from the shop index range. Drone indices show the
        /// remaining drone time. Jewel indices show the amount added, the old balance and the new
        /// one. Exchange indices show the price and the gold before and after.
        /// </summary>
        void BuyComplete(int _shopIdx)
        {
            SaveData();

            ClearCombineText();

            if(_shopIdx < kShop.jewel_10)
            {
                int remainTime = iItem.DroneRemainTime;
                int iHour = 0;
                int iMinute = 0;

                iHour = Math.DivRem(remainTime, 3600, out iMinute);
                iMinute = Math.DivRem(iMinute, 60, out remainTime);
                // Drone shop indices start at drone_01 (2), so subtracting it maps them onto the drone
                // message table; BuyDrone and BuyDroneSuccess use the same offset.
                combineText.AppendFormat(kStringFormat.droneComplete[_shopIdx - kShop.drone_01], iHour, iMinute, remainTime);

                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyComplete, combineText.ToString(), 0, null);
            }
            else if(_shopIdx < kShop.exchange_1)
            {
                // 10 is the default and covers jewel_10. With 35 jewels after buying 20, the
                // receipt shows 20 added, 15 before and 35 now.
                int iAdd = 10;

                if(_shopIdx.Equals(kShop.jewel_20))
                    iAdd = 20;
                if(_shopIdx.Equals(kShop.jewel_50))
                    iAdd = 50;
                if(_shopIdx.Equals(kShop.jewel_100))
                    iAdd = 100;
                if(_shopIdx.Equals(kShop.jewel_500))
                    iAdd = 500;

                combineText.AppendFormat(kStringFormat.jewelComplete, 
                    iAdd, iItem.JewelCount-iAdd, iItem.JewelCount, iAdd);
                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyComplete, combineText.ToString(), 0, null);
            }
            else
            {
                // Exchange indices are shifted by correctionExchangeIdx to index the gold table;
                // like the jewel case, the old balance is the current one minus what was just
                // added.
                int iAdd = kShop.exchangeGold[_shopIdx - kShop.correctionExchangeIdx];

                combineText.AppendFormat(kStringFormat.exchangeComplete, 
                    kPrice.shop[_shopIdx], iItem.GoldCount-iAdd, iItem.GoldCount, iAdd);
                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyComplete, combineText.ToString(), 0, null);
            }
        }

        /// <summary>
        /// Dispatches by index range in shop order: random boxes below drone_01, drones below
        /// jewel_10, jewels below exchange_1, exchanges below kShop.length. Any index at or past
        /// length is ignored.
        /// </summary>
        void BuyShopItem(int _itemIdx)
        {
            if(_itemIdx < kShop.drone_01)
            {
                BuyRandomBox(_itemIdx);
            }
            else if(_itemIdx < kShop.jewel_10)
            {
                BuyDrone(_itemIdx);
            }
            else if(_itemIdx < kShop.exchange_1)
            {
                BuyJewel(_itemIdx);
            }
            else if(_itemIdx < kShop.length)
            {
                Exchange(_itemIdx);
            }
        }

        /// <summary>
        /// A failed payment reports missing gold for the normal box and missing jewels for every
        /// other box; otherwise it asks for confirmation.
        /// </summary>
        void BuyRandomBox(int _itemIdx)
        {
            if(iItem.CanNotPayment(_itemIdx))
            {
                if(_itemIdx.Equals(kShop.randomBox_N))
                    iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_NotEnoughGold, 0, null);
                else
                    iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_NotEnoughJewel, 0, null);

                return;
            }

            iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                kMsgBox.content_Randombox[_itemIdx], _itemIdx, BuyRandomBoxSuccess);
        }

        /// <summary>
        /// PaymentRandomBox fills the rank and identity of the item drawn through ref. The message
        /// then reads that identity from the info table of the matching rank; a rank outside D to S
        /// shows no message.
        /// </summary>
        void BuyRandomBoxSuccess(int _itemIdx)
        {
            int iRank = 0;
            int iIdentity = 0;

            if(_itemIdx.Equals(kShop.randomBox_N))
                iItem.PaymentRandomBox(true, ref iRank, ref iIdentity);
            else
                iItem.PaymentRandomBox(false, ref iRank, ref iIdentity);

            if(iRank.Equals(kCollection.d_Rank))
                iMsg.ShowCollectionMsg(kMsgBox.title_BuyComplete, CollectionInfo.rankDInfo[iIdentity], iRank, iIdentity);
            else if(iRank.Equals(kCollection.c_Rank))
                iMsg.ShowCollectionMsg(kMsgBox.title_BuyComplete, CollectionInfo.rankCInfo[iIdentity], iRank, iIdentity);
            else if(iRank.Equals(kCollection.b_Rank))
                iMsg.ShowCollectionMsg(kMsgBox.title_BuyComplete, CollectionInfo.rankBInfo[iIdentity], iRank, iIdentity);
            else if(iRank.Equals(kCollection.a_Rank))
                iMsg.ShowCollectionMsg(kMsgBox.title_BuyComplete, CollectionInfo.rankAInfo[iIdentity], iRank, iIdentity);
            else if(iRank.Equals(kCollection.s_Rank))
                iMsg.ShowCollectionMsg(kMsgBox.title_BuyComplete, CollectionInfo.rankSInfo[iIdentity], iRank, iIdentity);
        }
        /// <summary>
        /// A drone of the same type can be bought again only once its remaining time is at or below
        /// kInt.timeLimit. Buying a different drone while one is active shows the replace warning.
        /// Each confirm forwards the shop index.
        /// </summary>
        void BuyDrone(int _itemIdx)
        {
            if(iItem.CanNotPayment(_itemIdx))
            {
                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_NotEnoughJewel, 0, null);

                return;
            }

            // Shop index minus drone_01 gives the drone type compared against DroneType.
            int iIdx = _itemIdx - kShop.drone_01;

            if(iItem.DroneType.Equals(iIdx))
            {
                if(iItem.DroneRemainTime > kInt.timeLimit)
                {
                    iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_LimitTimeOver, 0, null);
                }
                else
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_Drone[iIdx], _itemIdx, BuyDroneSuccess);
                }
            }
            else
            {
                if(iItem.DroneType.Equals(kDrone.none))
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_Drone[iIdx], _itemIdx, BuyDroneSuccess);
                }
                else
                {
                    iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                        kMsgBox.content_DifferentDrone, _itemIdx, BuyDroneSuccess);
                }
            }
        }

        /// <summary>
        /// PaymentDrone gets the drone type; BuyComplete gets the raw shop index.
        /// </summary>
        void BuyDroneSuccess(int _itemIdx)
        {
            iItem.PaymentDrone(_itemIdx - kShop.drone_01);
            BuyComplete(_itemIdx);
        }

        /// <summary>
        /// Maps the shop index to a purchase product id. The result arrives later through
        /// BuySuccess, which is hooked in Awake.
        /// </summary>
        void BuyJewel(int _itemIdx)
        {
            if(_itemIdx.Equals(kShop.jewel_10))
            {
                iIAB.InAppBuyItem(kIAB.jewel_10);
            }
            else if(_itemIdx.Equals(kShop.jewel_20))
            {
                iIAB.InAppBuyItem(kIAB.jewel_20);
            }
            else if(_itemIdx.Equals(kShop.jewel_50))
            {
                iIAB.InAppBuyItem(kIAB.jewel_50);
            }
            else if(_itemIdx.Equals(kShop.jewel_100))
            {
                iIAB.InAppBuyItem(kIAB.jewel_100);
            }
            else if(_itemIdx.Equals(kShop.jewel_500))
            {
                iIAB.InAppBuyItem(kIAB.jewel_500);
            }
        }

        void BuySuccess(int _itemIdx)
        {
            iItem.PaymentJewel(_itemIdx);
            BuyComplete(_itemIdx);
        }

        /// <summary>
        /// The confirm text comes from the exchange table, shifted the same way BuyComplete shifts
        /// its gold table.
        /// </summary>
        void Exchange(int _itemIdx)
        {
            if(iItem.CanNotPayment(_itemIdx))
            {
                iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_BuyError, kMsgBox.content_NotEnoughJewel, 0, null);

                return;
            }

            iMsg.ShowMsg(kMsgBox.applyCancel, kMsgBox.title_BuyCheck, 
                kMsgBox.content_Exchange[_itemIdx - kShop.correctionExchangeIdx], _itemIdx, ExchangeSuccess);
        }

        void ExchangeSuccess(int _itemIdx)
        {
            iItem.ExchangeJewelToGold(_itemIdx);
            BuyComplete(_itemIdx);
        }

        /// <summary>
        /// Enters hell mode from the hell help. It stops the music, pays the entry fee, and starts
        /// the zombie manager at 0 kills. The transition coroutine then applies the hell scene
        /// midway, and the game is saved.
        /// </summary>
        void ActiveHellMode()
        {
            iSound.TypeSelectStop(nsKAudioSourceIdx.bgm);
            iItem.PaymentEnterHellMode();
            // Passes false to Close; showHellHelpPopup is cleared here directly.
            hellHelp.Close(false);
            hellMode = true;

            showHellHelpPopup = false;
            hellKillCountGo.SetActive(hellMode);
            hellGateGo.SetActive(false);

            StartCoroutine(iZombie.ActiveHellMode(0L)); 
            StartCoroutine(ChangeScene(true));
            SaveData();
        }

        /// <summary>
        /// Called by the zombie manager when a hell run ends. It clears hell drops, shows the score
        /// and rank, then unlocks the hell drone in the shop on the first run and saves.
        /// </summary>
        void ShowHellScore()
        {
            iItem.RemoveHellDropItem();

            long iHellKillCount = iItem.HellKillCount;

            // One rank per 50 kills, counted from kill 1: 50 kills gives 0, 51 gives 1, 120 gives
            // 2. With 0 kills, -1/50 truncates to 0.
            long iHellRank = (iHellKillCount-1) / 50;

            if(iHellRank < 0)
                iHellRank = 0;

            iMsg.ShowHellScore(iItem.HellScore, iHellKillCount, iHellRank, iItem.RepairKitCount, iZombie.AfterShowHellScoreMsg);

            if(openDrone.Equals(false))
            {
                openDrone = true;
                shopPopup.ActiveHellDrone();
            }

            SaveData();
        }

		/// <summary>
		/// Called by the zombie manager when hell mode ends; the normal scene is restored inside
		/// ChangeScene.
		/// </summary>
		void InactiveHellMode()
		{
            hellMode = false;

            hellKillCountGo.SetActive(hellMode);

            CloseUnitMenu();
            StartCoroutine(ChangeScene(false));
		}

        /// <summary>
        /// Moves the camera's orthographic size down by 4 for 200 fixed steps, waits a second, then
        /// moves it up by 4 for 200 steps. The scene swap runs on the step where the size is
        /// exactly 0. For a start size of 400, the first loop ends at -400 and the swap happens on
        /// the 100th step of the second loop.
        /// </summary>
        IEnumerator ChangeScene(bool _activeHell)
        {
            int iDelta = -4;
            WaitForFixedUpdate iFixed = new WaitForFixedUpdate();

            // Only entering hell waits for nsMain.Sync first.
            if(_activeHell)
                yield return nsMain.Instance.Sync(1f);

            for(int i=0; i<200; ++i)
            {
                mainCamera.orthographicSize += iDelta;
                yield return iFixed;
            }
            yield return new WaitForSeconds(1f);

            iDelta = 4;

            for(int i=0; i<200; ++i)
            {
                mainCamera.orthographicSize += iDelta;

                if(mainCamera.orthographicSize.Equals(0f))
                {
                    if(_activeHell)
                    {
                        ActiveHellScene();
                    }
                    else
                    {
                        // Back to normal mode: each panel gets its normal weapon image, level text
                        // and saved wall effect, the normal backgrounds return, and the main music
                        // starts.
                        unitInfo[0].HellMode = false;

                        for(int k=0; k<unitInfo.Length; ++k)
                        {
                            unitInfo[k].UpdateWeaponImage(iZombie.GetWeaponLevel(k+1));
                            unitInfo[k].ActiveHellMode(false);

                            UpdateDisplayWeaponLevel(k+1);

                            iZombie.UpdateWallEffect(k+1, unitInfo[k].DurationEffectIdx, true);
                        }
                        iItem.InactiveHellMode();

                        backgroundGo[0].SetActive(true);
                        backgroundGo[1].SetActive(true);
                        backgroundGo[2].SetActive(false);
                        backgroundGo[3].SetActive(false);

                        unitMenu.ActiveHellMode(false);
                        nsUBikiniManager.Instance.ActiveHellMode(false);

                        iSound.BgmPlay(kAudioClip.BGM_Main);
                    }            
                }

                yield return iFixed;
            }

            // After leaving hell, the gate returns and the leaderboard login is triggered.
            if(_activeHell.Equals(false))
            {
            	hellGateGo.SetActive (true);
            	iServices.LoginWithLeaderBoard(false, true);
            }
        }

        /// <summary>
        /// Applies hell visuals: every panel in hell mode with the hell wall, hell backgrounds on,
        /// and the unit menu and bikini manager switched. Hell music starts only when the zombie
        /// manager reports no boss has been created.
        /// </summary>
        void ActiveHellScene()
        {
            iItem.ActiveHellMode();
            unitInfo[0].HellMode = true;

            for(int i=0; i<unitInfo.Length; ++i)
            {
                unitInfo[i].ActiveHellMode(true);

                iZombie.UpdateWallEffect(i+1, kWallEffects.wallHellNormal, false);
            }

            backgroundGo[0].SetActive(false);
            backgroundGo[1].SetActive(false);
            backgroundGo[2].SetActive(true);
            backgroundGo[3].SetActive(true);

            unitMenu.ActiveHellMode(true);
            nsUBikiniManager.Instance.ActiveHellMode(true);

            if(iZombie.CreatedBoss.Equals(false))
                iSound.BgmPlay(kAudioClip.BGM_Hell);
        }

        /// <summary>
        /// Returns silently when jewels are short; the hell help has no error message.
        /// </summary>
        void BuyRepairKit()
        {
            if(iItem.JewelCount < kPrice.repair)
                return;

            iItem.PaymentRepair();
        }

        /// <summary>
        /// Closes every other popup and the unit menu, opens the hell help, and hides the gate
        /// until ShowHellGate brings it back.
        /// </summary>
        void ShowHellHelp()
        {
            iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

            if(showCollectionPopup)
                CloseTopButtonCollection();

            if(showMenuPopup)
                CloseMenuPopup();

            if(showShopPopup)
                CloseTopButtonShop();

            if(showWallEffectPopup)
                CloseEffectPopup();

            if(showWeaponPopup)
                CloseWeaponPopup();
            
            CloseUnitMenu();

            showHellHelpPopup = true;
            hellHelp.Show();

            CloseHellGate();
        }

        /// <summary>
        /// Clears the hell help flag; the gate comes back only outside hell mode.
        /// </summary>
        void ShowHellGate()
        {
            showHellHelpPopup = false;

            if(hellMode.Equals(false))
                hellGateGo.SetActive(true);
        }

        /// <summary>
        /// showHellHelpPopup is not cleared here; ShowHellGate and ActiveHellMode clear it.
        /// </summary>
        void CloseHellHelp()
        {
            hellHelp.Close();
        }

        void CloseHellGate()
        {
            hellGateGo.SetActive(false);
        }
    }
}
