/*
 * Holds one weapon's level and derives its combat stats from it. CalculAtk sets attack from the
 * level, adds a bonus for each rank cutline the level is at or under, then applies the buff
 * multiplier; UpdateWeaponInfo also sets reload time, firing duration, firing rate and multi-shot
 * count. LoadData must run after Awake and before any stat update, as it supplies the cutline
 * array every rank check indexes. UpdateRank writes the level into the cutlines and resets it to
 * zero.
 */
using UnityEngine;

namespace GALVETIX
{
    public class nsUWeapon : MonoBehaviour
    {
        static nsSound iSound;
        static nsTextureManager iTex;

        public int Lv { get { return level; } }
        public int WeaponRank { get { return weaponRank; } }
        public int NextWeaponRank { get { return nextWeaponRank; } }
        public int Atk { get { return atk; } }
        public int MultipleShotCount { get { return multipleShotCount; } }
        public float FiringRate { get { return firingRate; } }
        public float ReloadTime { get { return reloadTime; } }
        public float Range { get { return range; } }
        /// <summary>
        /// Indexed by the current rank, so kFloatArr.weaponRank needs one entry for every kRank
        /// value, none included.
        /// </summary>
        public float HpRatio { get { return kFloatArr.weaponRank[weaponRank]; } }
        public int[] WeaponRankLevelCutline { get { return weaponRankLevelCutline; } }

        /// <summary>
        /// Level divided by five, plus one: level 12 gives 2 + 1 = 3.
        /// </summary>
        public int DivLv { get { return (int)(level * 0.2f) + 1; } }
        public int DamageBuffRatio { set { this.damageBuffRatio = value; } }

        [SerializeField]
        int level;                      // 레벨

        [SerializeField]
        int atk;                        // 공격력

        int multipleShotCount;          // 다연발 횟수

        float range = 200;              // 사정거리
        float firingDurationTime;       // 연사 지속 시간
        float firingRemainingTime;      // 연사 남은 시간
        float reloadTime;               // 장전 시간
        float firingRate;               // 연사속도

        int weaponFrame;
        int damageBuffRatio = 1;
        int weaponRank = kRank.none;

        int[] weaponRankLevelCutline;   // 계급 달성 레벨 값들 (d는 꽝임)
        int nextWeaponRank;             // 다음 계급

        Transform tf;
        MeshFilter mf;
        Material mat;

        // 무기 연사 삭감
        static readonly float deltaFiringRate = -0.04375f; 

        void Awake()
        {
            if (null == (object)iSound) { iSound = nsSound.Instance; }
            if (null == (object)iTex) { iTex = nsTextureManager.Instance; }

            tf = transform;

            // 무기 이펙트 애니메이션
            mf = gameObject.GetComponent<MeshFilter>();
            mat = gameObject.GetComponent<MeshRenderer>().material;

            if (mf != null)
            {
                mf.mesh.uv = sUVs.uvFrameWLong[0];
                weaponFrame = 0;
            }
        }

        void UpdateRankBuff()
        {
            // The bonus is 40% of the base attack before any bonus is added, so every rank adds
            // the same amount: base 17 gives 6 per rank.
            int upgrade = (int)(atk * 0.4f);

            weaponRank = kRank.none;
            // Each cutline the level is at or under adds a bonus, and the last one met in this
            // order sets the rank: with cutlines a=20, b=15, c=12, d=10, e=5, level 11 meets a, b
            // and c, so it gets three bonuses and rank c.
            if (level  <= weaponRankLevelCutline[kRank.a]) { atk += upgrade; weaponRank = kRank.a; }
            if (level  <= weaponRankLevelCutline[kRank.b]) { atk += upgrade; weaponRank = kRank.b; }
            if (level  <= weaponRankLevelCutline[kRank.c]) { atk += upgrade; weaponRank = kRank.c; }
            if (level  <= weaponRankLevelCutline[kRank.d]) { atk += upgrade; weaponRank = kRank.d; }
            if (level  <= weaponRankLevelCutline[kRank.e]) { atk += upgrade; weaponRank = kRank.e; }

            // The same checks for level + 1 give the rank the next level-up would reach, without
            // touching atk.
            int nextLv = level + 1;
            nextWeaponRank = kRank.none;
            if (nextLv <= weaponRankLevelCutline[kRank.a]) { nextWeaponRank = kRank.a; }
            if (nextLv <= weaponRankLevelCutline[kRank.b]) { nextWeaponRank = kRank.b; }
            if (nextLv <= weaponRankLevelCutline[kRank.c]) { nextWeaponRank = kRank.c; }
            if (nextLv <= weaponRankLevelCutline[kRank.d]) { nextWeaponRank = kRank.d; }
            if (nextLv <= weaponRankLevelCutline[kRank.e]) { nextWeaponRank = kRank.e; }
        }

        /// <summary>
        /// 쥬신 약속 등급 갱신
        /// </summary>
        public void UpdateRank()
        {
            // 1. 현재 무기 레벨이 됐을 때 등급 커트라인 보다 클경우
            for (int i = kRank.e; i > kRank.a; i--)
            {
                // Runs from e toward a and relies on each rank index being one above the previous
                // one, since it reads slot i - 1 before that slot changes.
                if (level > weaponRankLevelCutline[i])
                {
                    // 2. 자신의 레벨값을 최고 레벨값으로 저장한다.
                    //    단, 지나가는 계급일 경우에만, 즉 현재 레벨이 나보다 많은 경우에는 저장하지 않는다.
                    if (level > weaponRankLevelCutline[i - 1])
                    {
                        // The level is above the upper neighbour too, so that neighbour's value
                        // moves down one slot: with 20, 15, 10, 5, 0 and level 12, the result is
                        // 20, 15, 12, 10, 5 and the old e value drops out.
                        weaponRankLevelCutline[i] = weaponRankLevelCutline[i - 1];
                        continue;
                    }

                    weaponRankLevelCutline[i] = level;
                }
            }
            // Index a has no upper neighbour, so a higher level simply replaces it.
            if (level > weaponRankLevelCutline[kRank.a]) { weaponRankLevelCutline[kRank.a] = level; }

            level = 0;
        }

        /// <summary>
        /// 세이브 파일 불러오기
        /// </summary>
        /// <param name="_pieIdx">파이 조각 번호</param>
        /// <param name="_data">세이브 파일 데이터</param>
        public void LoadData(int _pieIdx, nsSNewData _data)
        {
            level = _data.weaponLevel[_pieIdx];
            // Arrays are reference types, so UpdateRank later writes into the save data's own
            // array.
            weaponRankLevelCutline = _data.weaponRankLevelCutline[_pieIdx];
            tf.localPosition = kVector3Arr.weaponPos[_pieIdx];
            tf.localEulerAngles = kVector3Arr.weaponAngleAfterMove[_pieIdx];

            UpdateWeaponInfo();
        }

        /// <summary>
        /// 무기 강화
        /// </summary>
        /// <param name="_updateTexture">텍스처 갱신 여부</param>
        public void UpdateWeaponInfo(bool _updateTexture = true)
        {
            CalculAtk();

            // 기본공격 다연발 횟수
            if (level < 50) { multipleShotCount = 0; firingDurationTime = 10; firingRemainingTime = firingDurationTime; reloadTime = 2.0f; }
            else { multipleShotCount = 0; firingDurationTime = 13; firingRemainingTime = firingDurationTime; reloadTime = 3.0f; }

            // Position within each block of five unlocks bonuses in turn: 1 or more halves reload,
            // 2 or more stretches firing duration by 1.3 (10 to 13), and 4 also lowers the
            // multi-shot count by one.
            int lvInBlock = level % 5;

            // 1. 장전속도
            if (lvInBlock > 0) { reloadTime *= 0.5f; }

            // 2. 연사모드
            if (lvInBlock > 1) { firingDurationTime *= 1.3f; firingRemainingTime = firingDurationTime; }

            // 3. 관통탄
            if (lvInBlock > 3) { multipleShotCount -= 1; }

            // Rate drops by 0.04375 per step of (int)(level * 0.2 + 0.4): level 2 gives 0 steps
            // and a rate of 1.0, level 12 gives 2 steps and 0.9125.
            firingRate = 1.0f + deltaFiringRate * (int)(level * 0.2f + 0.4f);

            if (_updateTexture) { mat.mainTexture = iTex.GetWeaponTex(level); }
        }

        /// <summary>
        /// 무기 연사시간연산
        /// </summary>
        /// <returns></returns>
        public bool ReloadWeapon()
        {
            // Called once per shot tick: at level 12 the duration is 13 and the rate 0.9125, so
            // the fifteenth call takes the remainder below zero, refills it and returns true.
            firingRemainingTime -= firingRate;

            if (firingRemainingTime <= 0)
            {
                firingRemainingTime = firingDurationTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 무기 레벨 올리기
        /// </summary>
        /// <returns></returns>
        public bool LevelUp()
        {
            if (++level > kInt.maxWeaponLv)
            {
                level = kInt.maxWeaponLv;
                return false;
            }

            this.UpdateWeaponInfo();

            return true;
        }

        public void UpdateFiringAnimation()
        {
            // 애니메이션
            if (++weaponFrame > 1)
            {
                // Frames cycle 0, 1, 0, 1, and the gun sound plays only on the step to frame 1, so
                // once per two calls.
                weaponFrame = 0;
            }
            else
            {
                // 총 소리 재생
                iSound.SfxPlayOneShot(kAudioClip.SFX_Gun);

            }

            mf.mesh.uv = sUVs.uvFrameWLong[weaponFrame];
        }

        public void WallEffectDamage(bool _active)
        {
            // Rebuilds attack from the level first, so repeated calls never stack the doubling.
            CalculAtk();

            if(_active)
            {
                atk = atk << 1;
            }
        }

        void CalculAtk()
        {
            if (level < 5)
            {
                atk = 10 + level % 5;
            }
            else
            {
                // Level is rounded down to a multiple of five, tripled, and its position in the
                // block added: level 7 gives 5 * 3 + 2 = 17.
                atk = ((level / 5) * 5) * 3 + (level % 5);
            }

            this.UpdateRankBuff();

            atk *= damageBuffRatio;
        }

        public void WallEffectMultipleShot(bool _active)
        {
            if ((level % 5).Equals(4))
            {
                // Only the fourth level of a block grants shots, one plus (int)(level * 0.031):
                // level 4 gives 1, level 34 gives 2. This replaces the count UpdateWeaponInfo set.
                multipleShotCount = (int)(level * 0.031f) + 1; 
            }
            else
            {
                multipleShotCount = 0;
            }

            if(_active)
            {
                multipleShotCount++;
            }
        }

        public void UpdateTextureHell(bool _destroyed)
        {
            if (_destroyed)
            {
                mat.mainTexture = iTex.NullTex;
            }
            else
            {
                mat.mainTexture = iTex.GetWeaponTex(level);
            }
        }

        public bool CanRankUp()
        {
            // No further rank-up once the e cutline equals kInt.maxWeaponLv.
            if (weaponRankLevelCutline[kRank.e].Equals(kInt.maxWeaponLv))
            {
                return false;
            }

            return true;
        }
    }
}
