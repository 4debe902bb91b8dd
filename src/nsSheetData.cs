/*
 * Holds the game's shared tables as static readonly fields grouped in structs. They include index
 * constants for sounds, wall effects, items, ranks, drones, shop slots and message boxes, plus the
 * arrays those indices select from: UV quarters, wall and weapon positions on a ring, prices, and
 * Korean display text and format strings. Nothing here runs logic. Other code takes a kind
 * constant and indexes the matching arrays with it, so related tables must keep the same order and
 * length. The fields are static readonly rather than const, so they cannot serve as switch case
 * labels, and readonly fixes only each array reference, not its elements.
 */
namespace GALVETIX
{
    public struct sUVs //파편Material의 각 위치의 Uv값
    {
        /// <summary>
        /// Four quarter-texture frames: 0 is the upper-left quarter (u 0 to 0.5, v 0.5 to 1), 1
        /// upper-right, 2 lower-left and 3 lower-right. Within each frame the corners run
        /// lower-left, upper-right, lower-right, upper-left, so a mesh given these UVs must list
        /// its vertices in that same order or the image lands on the wrong corners.
        /// </summary>
        public static readonly UnityEngine.Vector2[][] uvFrame =
        {
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.00f, 0.5f),
                new UnityEngine.Vector2(0.50f, 1.0f),
                new UnityEngine.Vector2(0.50f, 0.5f),
                new UnityEngine.Vector2(0.00f, 1.0f)                
            },
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.50f, 0.5f),
                new UnityEngine.Vector2(1.00f, 1.0f),
                new UnityEngine.Vector2(1.00f, 0.5f),
                new UnityEngine.Vector2(0.50f, 1.0f)
            },
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.00f, 0.0f),
                new UnityEngine.Vector2(0.50f, 0.5f),
                new UnityEngine.Vector2(0.50f, 0.0f),
                new UnityEngine.Vector2(0.00f, 0.5f)
            },
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.50f, 0.0f),
                new UnityEngine.Vector2(1.00f, 0.5f),
                new UnityEngine.Vector2(1.00f, 0.0f),
                new UnityEngine.Vector2(0.50f, 0.5f)
            }
        };
        /// <summary>
        /// Same corner order as uvFrame but spanning the full width: 0 is the upper half of the
        /// texture and 1 the lower half.
        /// </summary>
        public static readonly UnityEngine.Vector2[][] uvFrameWLong =
        {
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.00f, 0.5f),
                new UnityEngine.Vector2(1.0f, 1.0f),
                new UnityEngine.Vector2(1.00f, 0.5f),
                new UnityEngine.Vector2(0.00f, 1.0f)
            },
            new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0.00f, 0.0f),
                new UnityEngine.Vector2(1.00f, 0.5f),
                new UnityEngine.Vector2(1.00f, 0.0f),
                new UnityEngine.Vector2(0.00f, 0.5f)
            }
        };
    }
    public struct kParent
    {
        public static readonly int rightUnit = 0;
        public static readonly int leftUnit = 1;
    }
    /// <summary>
    /// Entries 0 to 3 are music and 4 to 19 are effects; length is the count, 20, one past the last
    /// index.
    /// </summary>
    public struct kAudioClip //사용되는 BGM과 SFX
    {
        public static readonly int BGM_Boss = 0;
        public static readonly int BGM_Hell = 1;
        public static readonly int BGM_Hell_Boss = 2;
        public static readonly int BGM_Main = 3;
        public static readonly int SFX_Click = 4;
        public static readonly int SFX_Gun = 5;
        public static readonly int SFX_Item_Coins = 6;
        public static readonly int SFX_Item_Collection = 7;
        public static readonly int SFX_Item_Drop = 8;
        public static readonly int SFX_Item_Jewel = 9;
        public static readonly int SFX_Pickaxe = 10;
        public static readonly int SFX_Shop_Drone = 11;
        public static readonly int SFX_Shop_RandomBox = 12;
        public static readonly int SFX_Wall_Destroy = 13;
        public static readonly int SFX_Wall_Repair = 14;
        public static readonly int SFX_Weapon_Upgrade = 15;
        public static readonly int SFX_Weapon_Wall = 16;
        public static readonly int SFX_Weapon_WallDown = 17;
        public static readonly int SFX_Zombie = 18;
        public static readonly int SFX_Zombie_Hit = 19;
        public static readonly int length = 20;
    }
    /// <summary>
    /// wall001 to wall008 (0 to 7) index the eight-entry arrays kPrice.wallEffect,
    /// kMsgBox.content_WallEffect and kStringFormat.wallEffectComplete, and
    /// nsUZombiePie.UpdateWallEffect maps each one to its bonus. The three special walls sit at
    /// 1000 and above so they never collide with those indices. length, 11, counts entries and is
    /// not one past the largest value, so it cannot size an array indexed by these values.
    /// </summary>
    public struct kWallEffects
    {
        public static readonly int wall001 = 0;
        public static readonly int wall002 = 1;
        public static readonly int wall003 = 2;
        public static readonly int wall004 = 3;
        public static readonly int wall005 = 4;
        public static readonly int wall006 = 5;
        public static readonly int wall007 = 6;
        public static readonly int wall008 = 7;
        public static readonly int defaultWall = 1000;
        public static readonly int wallHellNormal = 1001;
        public static readonly int wallHellDestroy = 1002;
        public static readonly int length = 11;
    }
    public struct kVector3Arr
    {
        //전체 화면 중 수호벽과 무기의 각도 및 위치
        public static readonly UnityEngine.Vector3[] weaponAngleBeforeMove = new UnityEngine.Vector3[]
        {
            new UnityEngine.Vector3(0, 0, 345.0f),
            new UnityEngine.Vector3(0, 0, 315.0f),
            new UnityEngine.Vector3(0, 0, 285.0f),
            new UnityEngine.Vector3(0, 0, 255.0f),
            new UnityEngine.Vector3(0, 0, 225.0f),
            new UnityEngine.Vector3(0, 0, 195.0f),
            new UnityEngine.Vector3(0, 0, 165.0f),
            new UnityEngine.Vector3(0, 0, 135.0f),
            new UnityEngine.Vector3(0, 0, 105.0f),
            new UnityEngine.Vector3(0, 0,  75.0f),
            new UnityEngine.Vector3(0, 0,  45.0f),
            new UnityEngine.Vector3(0, 0,  15.0f)
        };
        /// <summary>
        /// Points on a circle of radius 256 (66.26² + 247.28² ≈ 65536) at polar angles 75, 45, 15,
        /// -15 and so on. Each slot therefore sits in the middle of a 30-degree sector, and the
        /// slots run clockwise from just right of straight up.
        /// </summary>
        public static readonly UnityEngine.Vector3[] weaponPos = new UnityEngine.Vector3[]
        {
            new UnityEngine.Vector3(  66.25751f,  247.2771f,  -1f),
            new UnityEngine.Vector3( 181.0193f,   181.0194f,  -1f),
            new UnityEngine.Vector3( 247.277f,     66.25778f, -1f),
            new UnityEngine.Vector3( 247.2771f,   -66.25757f, -1f),
            new UnityEngine.Vector3( 181.0194f,  -181.0193f,  -1f),
            new UnityEngine.Vector3(  66.25774f, -247.277f,   -1f),
            new UnityEngine.Vector3(  -66.25758f,-247.277f,   -1f),
            new UnityEngine.Vector3(  -181.0193f,-181.0194f,  -1f),
            new UnityEngine.Vector3(  -247.277f,  -66.25775f, -1f),
            new UnityEngine.Vector3(  -247.277f,   66.25764f, -1f),
            new UnityEngine.Vector3(  -181.0193f,  181.0193f, -1f),
            new UnityEngine.Vector3(  -66.25769f,  247.277f,  -1f)
        };
        /// <summary>
        /// Each angle equals the polar angle of the slot's wallPos and weaponPos point (slot 0 at
        /// 75 degrees). A z rotation by it turns the object's local +x axis outward along the
        /// radius; nsUZombiePie.Init applies it to the wall.
        /// </summary>
        public static readonly UnityEngine.Vector3[] weaponAngleAfterMove = new UnityEngine.Vector3[]
        {
            new UnityEngine.Vector3(0, 0, 75.0f),
            new UnityEngine.Vector3(0, 0, 45.0f),
            new UnityEngine.Vector3(0, 0, 15.0f),
            new UnityEngine.Vector3(0, 0, 345.0f),
            new UnityEngine.Vector3(0, 0, 315.0f),
            new UnityEngine.Vector3(0, 0, 285.0f),
            new UnityEngine.Vector3(0, 0, 255.0f),
            new UnityEngine.Vector3(0, 0, 225.0f),
            new UnityEngine.Vector3(0, 0, 195.0f),
            new UnityEngine.Vector3(0, 0, 165.0f),
            new UnityEngine.Vector3(0, 0, 135.0f),
            new UnityEngine.Vector3(0, 0, 105.0f)
        };
        /// <summary>
        /// Same twelve directions as weaponPos on a circle of radius 200 (51.8² + 193.2² ≈ 40009),
        /// so each wall sits 56 units inside its weapon.
        /// </summary>
        public static readonly UnityEngine.Vector3[] wallPos = new UnityEngine.Vector3[]
        {
            new UnityEngine.Vector3(   51.8f,  193.2f,  -0.5f),
            new UnityEngine.Vector3(  141.4f,  141.4f,  -0.5f),
            new UnityEngine.Vector3(  193.2f,   51.8f,  -0.5f),
            new UnityEngine.Vector3(  193.2f,  -51.8f,  -0.5f),
            new UnityEngine.Vector3(  141.4f, -141.4f,  -0.5f),
            new UnityEngine.Vector3(   51.8f, -193.2f,  -0.5f),
            new UnityEngine.Vector3(  -51.8f, -193.2f,  -0.5f),
            new UnityEngine.Vector3( -141.4f, -141.4f,  -0.5f),
            new UnityEngine.Vector3( -193.2f,  -51.8f,  -0.5f),
            new UnityEngine.Vector3( -193.2f,   51.8f,  -0.5f),
            new UnityEngine.Vector3( -141.4f,  141.4f,  -0.5f),
            new UnityEngine.Vector3(  -51.8f,  193.2f,  -0.5f),
        };

        /// <summary>
        /// Reading kFloat.itemZPos here triggers kFloat's static initialization first, so all four
        /// z values are -8 whatever order the types load in.
        /// </summary>
        public static readonly UnityEngine.Vector3[] flyEndPos = new UnityEngine.Vector3[4]
        {
            new UnityEngine.Vector3(-613.0f, 500.0f, kFloat.itemZPos),
            new UnityEngine.Vector3(-352.0f, 500.0f, kFloat.itemZPos),
            new UnityEngine.Vector3( -96.0f, 500.0f, kFloat.itemZPos),
            new UnityEngine.Vector3( 412.0f, 440.0f, kFloat.itemZPos)
        };
    }
    public struct kFloatArr
    {
        //좀비가 생성될 수 있는 위치
        public static readonly float[] zombiePieAngle = new float[]
        {
            0,30,60,90,120,150,180,210,240,270,300,330,360
        };
        /// <summary>
        /// Six factors that rise from 1.4 to 3 and end with 1. kInt.priceRatio has the same layout
        /// (2 to 6, then 1), and kRank's six values also end with none.
        /// </summary>
        public static readonly float[] weaponRank =
            new float[]{ 1.4f, 1.8f, 2.2f, 2.6f, 3f, 1f };
    }
    public struct kShader
    {
        public static readonly string mainColor = "_MainColor";
        public static readonly string outLine = "_OnOutline";
    }
    public struct kInt
    {
        /// <summary>
        /// nsUZombiePie.CanWeaponLevelUp reports true only while the level is below 99.
        /// </summary>
        public static readonly int maxWeaponLv = 99;
        /// <summary>
        /// Read as seconds, timeLimit is 4 h 30 min and addTime is 30 min; together they make the 5
        /// hours named in kMsgBox.content_LimitTimeOver.
        /// </summary>
        public static readonly int timeLimit = 16200;
        /// <summary>
        /// Per-wall zombie caps: nsUZombiePie pauses spawning at 8 list entries in hell mode and
        /// never adds past zombieLimitCount, 13.
        /// </summary>
        public static readonly int zombieHellLimitCount = 8;
        public static readonly int zombieLimitCount = 13;
        /// <summary>
        /// Attack values are negative because nsUZombiePie.HellModeDamaged adds the value to the
        /// wall's HP.
        /// </summary>
        public static readonly int zombieAtk = -45;
        /// <summary>
        /// Each boss level adds 10, giving -150, -140, -130, -120, -110 and -100 for levels 1 to 6.
        /// Static fields initialize in textual order, so moving a line above the one it references
        /// would make it read 0.
        /// </summary>
        public static readonly int zombieBossAtkLv1 = -150;
        public static readonly int zombieBossAtkLv2 = zombieBossAtkLv1 + 10;
        public static readonly int zombieBossAtkLv3 = zombieBossAtkLv2 + 10;
        public static readonly int zombieBossAtkLv4 = zombieBossAtkLv3 + 10;
        public static readonly int zombieBossAtkLv5 = zombieBossAtkLv4 + 10;
        public static readonly int zombieBossAtkLv6 = zombieBossAtkLv5 + 10;
        public static readonly int[] priceRatio = new int[]{ 2, 3, 4, 5, 6, 1 };
        public static readonly int addTime = 1800;
    };
    public struct kFloat
    {
        /*아이템 사용 시의 각종 수치*/
        public static readonly float waitingTime = 1.0f / 30.0f;
        public static readonly float itemDurationTime = 60;
        public static readonly float itemZPos = -8;
        public static readonly float hellBossDistanceLv1 = 250;
        public static readonly float hellBossDistanceLv2 = 350;
        public static readonly float hellBossDistanceLv3 = 450;
        public static readonly float hellBossDistanceLv4 = 550;
        public static readonly float hellBossDistanceLv5 = 650;
    }
    public struct kItem
    {
        public static readonly int gold = 0;
        public static readonly int jewel = 1;
        public static readonly int collection= 2;
        public static readonly int repairKit = 3;
        /// <summary>
        /// length, 3, covers gold, jewel and collection; repairKit's value is also 3.
        /// </summary>
        public static readonly int length = 3;

        /// <summary>
        /// Six entries, the same count as kCollection's ranks; the amounts do not rise in order,
        /// since the fifth is 10000000 and the sixth 1000000.
        /// </summary>
        public static readonly long[] collectionRankGold = new long[]//각 등급의 수집품 당첨 시 획득할 골드
        {
            1000, 3000, 5000, 100000, 10000000, 1000000
        };
    }
    public struct kCollection//권역
    {
        public static readonly int d_Rank = 0;
        public static readonly int c_Rank = 1;
        public static readonly int b_Rank = 2;
        public static readonly int a_Rank = 3;
        public static readonly int s_Rank = 4;
        public static readonly int hell_Rank = 5;
        public static readonly int length = 6;
    }
    public struct kRank
    {
        public static readonly int a = 0;
        public static readonly int b = 1;
        public static readonly int c = 2;
        public static readonly int d = 3;
        public static readonly int e = 4;
        /// <summary>
        /// none (5) equals length (5). Loops up to length therefore cover a to e only, while arrays
        /// indexed by kRank, such as kString.hellRank, still need a sixth slot for none.
        /// </summary>
        public static readonly int none = 5;
        public static readonly int length = 5;
    }
    public struct kCollectionCut//수집품을 가질 때마다 수집으로 적용되는 효과가 상승하는 정도
    {
        public static readonly int c_Rank = 4000;
        public static readonly int b_Rank = 1000;
        public static readonly int a_Rank = 50;
        public static readonly int s_Rank = 1;
        public static readonly int hell_Rank = 1;
    }
    public struct kDrone
    {
        public static readonly int type_001 = 0;
        public static readonly int type_002 = 1;
        public static readonly int type_003 = 2;
        public static readonly int type_004 = 3;
        /// <summary>
        /// none is -1, outside every drone array, so it must be checked before indexing name or the
        /// drone message arrays.
        /// </summary>
        public static readonly int none = -1;
        public static readonly int length = 4;
        /// <summary>
        /// Order is type_001 to type_004, as in kMsgBox.content_Drone and
        /// kStringFormat.droneComplete. Each name carries its own single quotes, while
        /// kStringFormat.notice puts none around {0}.
        /// </summary>
        public static readonly string[] name = new string[]
        {
            "'전술 드론'",
            "'할로윈 드론'",
            "'UFO 드론'",
            "'용이다'"
        };
    }
    /// <summary>
    /// These values differ from kItem's (repairKit is 5 here and 3 there), so the two sets are not
    /// interchangeable.
    /// </summary>
    public struct kInfoBar
    {
        public static readonly int gold = 0;
        public static readonly int jewel = 1;
        public static readonly int collection = 2;
        public static readonly int kill = 3;
        public static readonly int hellScore = 4;
        public static readonly int repairKit = 5;
        public static readonly int length = 6;
    }
    /// <summary>
    /// Slot numbers match kPrice.shop entry by entry, and length, 14, is that array's size.
    /// </summary>
    public struct kShop
    {
        public static readonly int randomBox_N = 0;
        public static readonly int randomBox_P = 1;
        public static readonly int drone_01 = 2;
        public static readonly int drone_02 = 3;
        public static readonly int drone_03 = 4;
        public static readonly int drone_04 = 5;
        public static readonly int jewel_10 = 6;
        public static readonly int jewel_20 = 7;
        public static readonly int jewel_50 = 8;
        public static readonly int jewel_100 = 9;
        public static readonly int jewel_500 = 10;

        public static readonly int exchange_1 = 11;
        public static readonly int exchange_10 = 12;
        public static readonly int exchange_50 = 13;

        /// <summary>
        /// An exchange slot minus this gives its position in exchangeGold and
        /// kMsgBox.content_Exchange. For example, exchange_50 (13) - 11 = 2 selects 170000000 gold,
        /// for the 100 jewels that kPrice.shop[13] charges.
        /// </summary>
        public static readonly int correctionExchangeIdx = 11;
        public static readonly int length = 14;
        /// <summary>
        /// The same amounts are written as literal text in kMsgBox.content_Exchange, so changing
        /// one does not change the other.
        /// </summary>
        public static readonly int[] exchangeGold = new int[]
        {
            30000000, 75000000, 170000000
        };
    }
    /// <summary>
    /// Store product IDs for the five jewel packs, kShop slots 6 to 10.
    /// </summary>
    public struct kIAB
    {
        public static readonly string jewel_10 = "jewel_10";
        public static readonly string jewel_20 = "jewel_20";
        public static readonly string jewel_50 = "jewel_50";
        public static readonly string jewel_100 = "jewel_100";
        public static readonly string jewel_500 = "jewel_500";
    }
    public struct kMsgBox
    {
        /// <summary>
        /// Box kinds 0 to 4, with length as their count.
        /// </summary>
        public static readonly int apply = 0;
        public static readonly int applyCancel = 1;
        public static readonly int collection = 2;
        public static readonly int hellScore = 3;
        public static readonly int buff = 4;
        public static readonly int length = 5;
        public static readonly string title_BuyComplete = "구매 완료";
        public static readonly string title_BuyError = "구매 오류";
        public static readonly string title_BuyCheck = "구매 확인";
        public static readonly string title_QuitCheck = "게임 종료";
        public static readonly string title_Notice = "알림";
        public static readonly string content_NotEnoughGold = "'골드'가 부족해서 상품을 구매할 수 없습니다.";
        public static readonly string content_NotEnoughJewel = "'보석'이 부족해서 상품을 구매할 수 없습니다.";
        /// <summary>
        /// The 5 hour and 4 h 30 min figures here are literal; they agree with kInt.timeLimit and
        /// kInt.addTime but do not follow changes to them.
        /// </summary>
        public static readonly string content_LimitTimeOver = "아이템의 구매 후 누적시간이 5시간을 초과합니다.\n아이템의 남은 시간이 4시간 30분 이하일 때 구매가 가능합니다.";
        public static readonly string[] content_Randombox = new string[2]
        {
            "'두근두근 보물상자'를 구매하시겠습니까?\n두근두근 보물상자는\nD등급 ~ A등급 수집품이 랜덤하게 나옵니다.",
            "'두근두근 프리미엄 보물상자'를 구매하시겠습니까?\n두근두근 프리미엄 보물상자는\nC등급 ~ S등급 수집품이 랜덤하게 나옵니다."
        };
        public static readonly string[] content_Drone = new string[4]
        {
            "'전술 드론'을 구매하시겠습니까?",
            "'할로윈 드론'을 구매하시겠습니까?",
            "'UFO 드론'을 구매하시겠습니까?",
            "'용이다'를 구매하시겠습니까?"
        };
        public static readonly string content_DifferentDrone = "이미 사용 중인 드론이 있습니다.\n확인을 누르면 현재 드론의 남은 사용시간과 관계없이\n 남은 시간이 30분으로 시작됩니다.\n구매를 계속 진행하시려면 확인을 눌러주세요.";
        public static readonly string[] content_Exchange = new string[3]
        {
            "'보석 30개'를 골드 30000000으로 교환하시겠습니까?",
            "'보석 50개'를 골드 75000000으로 교환하시겠습니까?",
            "'보석 100개'를 골드 170000000으로 교환하시겠습니까?"
        };
        /// <summary>
        /// Same order as kWallEffects 0 to 7 and kPrice.wallEffect.
        /// </summary>
        public static readonly string[] content_WallEffect = new string[8]
        {
            "'무기 공격력 강화'를 구매하시겠습니까?",
            "'무기 관통력 강화'를 구매하시겠습니까?",
            "'골드를 부르는 부적'을 구매하시겠습니까?",
            "'더 많은 골드를 부르는 부적'을 구매하시겠습니까?",
            "'보석을 부르는 부적'을 구매하시겠습니까?",
            "'더 많은 보석을 부르는 부적'을 구매하시겠습니까?",
            "'수집품을 부르는 부적'을 구매하시겠습니까?",
            "'더 많은 수집품을 부르는 부적'을 구매하시겠습니까?"
        };
        public static readonly string content_DifferentWallEffect = "이미 사용 중인 효과가 있습니다.\n확인을 누르면 현재 효과의 남은 사용시간과 관계없이\n 남은 시간이 30분으로 시작됩니다.\n구매를 계속 진행하시려면 확인을 눌러주세요.";
        public static readonly string content_QuitGame = "게임을 종료하시겠습니까?";
        /// <summary>
        /// The '100E' in this text is fixed; kStringFormat.unitMenuLv builds such labels from a
        /// level and a kString.hellRank letter.
        /// </summary>
        public static readonly string content_CheckRankUp = "무기의 등급을 올립니다.\n등급이 올라가면 공격력과 지옥에서의 체력이 늘어나지만\n무기 레벨이 1레벨로 초기화됩니다.\n무기의 최고레벨은 100E입니다.";
        public static readonly string[] content_Buff = new string[4]
        {
            "광산 채취\n골드 2배",
            "획득 골드 2배",
            "공격력 2배",
            "방어력 2배"
        };
    }
    /// <summary>
    /// shop is indexed by kShop: row 0 costs gold, rows 6 to 10 are the money amounts of the
    /// billing packs, the other rows cost jewels. wallEffect follows kWallEffects 0 to 7.
    /// </summary>
    public struct kPrice
    {
        public static readonly int typeEffect = 0;
        public static readonly int typeShop = 1;
        public static readonly int[] shop = new int[]
        {
            10000, 10,
            3, 3, 3, 3,
            1100, 2200, 5500, 11000, 55000,
            30, 50, 100
        };
        /// <summary>
        /// Jewel costs by kWallEffects index: 0 and 1 cost 3, indices 2, 4 and 6 cost 2, and 3, 5
        /// and 7 cost 4.
        /// </summary>
        public static readonly int[] wallEffect = new int[]
        {
            3, 3, 2, 4, 2, 4, 2, 4
        };
        /// <summary>
        /// Jewels for ten repair kits.
        /// </summary>
        public static readonly int repair = 2;
        public static readonly int hell = 3;
    }
    public struct kStringFormat
    {
        public static readonly string repairKitCount = "x {0}";
        /// <summary>
        /// Shown level, then the rank letter: "100E".
        /// </summary>
        public static readonly string unitMenuLv = "{0}{1}";
        public static readonly string collection = "{0}";
        /// <summary>
        /// Eight templates in kWallEffects order; each takes hours, minutes and seconds as {0}, {1}
        /// and {2}.
        /// </summary>
        public static readonly string[] wallEffectComplete = new string[8]
        {
            "'무기 공격력 강화' 부적을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'무기 관통력 강화' 부적을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'골드를 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'더 많은 골드를 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'보석을 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'더 많은 보석을 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'수집품을 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'더 많은 수집품을 부르는 부적'을 붙였습니다.\n남은 시간: {0}시간 {1}분 {2}초"
        };
        public static readonly string[] droneComplete = new string[4]
        {
            "'전술 드론'을 구매했습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'할로윈 드론'을 구매했습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'UFO 드론'을 구매했습니다.\n남은 시간: {0}시간 {1}분 {2}초",
            "'용이다'를 구매했습니다.\n남은 시간: {0}시간 {1}분 {2}초"
        };
        /// <summary>
        /// Pack size, jewels before, jewels after, jewels added.
        /// </summary>
        public static readonly string jewelComplete = "'보석 {0}개'를 구매했습니다.\n보석: {1} → {2} (+{3})";
        /// <summary>
        /// Jewels paid, gold before, gold after, gold added.
        /// </summary>
        public static readonly string exchangeComplete = "'보석 {0}개'를 골드로 교환했습니다.\n골드: {1} → {2} (+{3})";
        public static readonly string notice = "{0}의 사용 시간이 끝났습니다.";
        /// <summary>
        /// Each part is padded to at least two digits, so 1, 5 and 9 give 01:05:09. A value over 99
        /// keeps all its digits, so 100 hours shows as 100:00:00.
        /// </summary>
        public static readonly string droneRemainTime = "{0:00}:{1:00}:{2:00}";
        public static readonly string effectRemainTime = "{0:00}:{1:00}:{2:00}";
    }
    public struct kString
    {
        /// <summary>
        /// Indexed by kRank: a to e, then "" for none.
        /// </summary>
        public static readonly string[] hellRank = new string[]
        {
            "A", "B", "C", "D", "E", ""
        };
    }
    /// <summary>
    /// Same order as kMsgBox.content_Buff.
    /// </summary>
    public struct kCollectionBuff
    {
        public static readonly int mining_001 = 0;
        public static readonly int gold_001 = 1;
        public static readonly int damage_001 = 2;
        public static readonly int defence_001 = 3;
        public static readonly int length = 4;
    }
    public struct kColor
    {
        public static readonly UnityEngine.Color gray = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
}
