/*
 * Drives one unit's UI panel: its level text, weapon sprite, selection tint and a timed wall
 * effect with an hour-minute-second countdown. Init loads the effect and its remaining seconds
 * from saved data. ChangeWallEffect applies, replaces or extends an effect and starts the
 * TimeCheck coroutine, which counts down once per Sync(1f) wait. When time runs out, TimeCheck
 * resets to the default wall and raises effectTimeOver. UpdateSaveData copies the current effect
 * and time back into the save data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Text;

namespace GALVETIX
{

    public class nsUUnitInfo : MonoBehaviour
    {
        private Text lv;
        private Text timeDisplay;
        private Image backImg;
        private Image weaponImg;
        private Image wallIcon;

        private static nsTextureManager iTex = null;
        private int durationEffectIdx = kWallEffects.defaultWall;
        private int pieIdx;
        private int remainTime = 0;

        private int hour;
        private int minute;
        private int second;
        private StringBuilder combineText;
        private static readonly Color selectedColor = new Color(0.4609375f, 0.43359375f, 0.43359375f);
        public VoidParameterInt1 effectTimeOver;

        /// <summary>
        /// Static, so setting HellMode on any instance pauses the countdowns of every instance.
        /// </summary>
        private static bool hellMode = false;
        public int DurationEffectIdx { get { return durationEffectIdx; } }
        /// <summary>
        /// True whenever remaining time is at or below kInt.timeLimit, including zero.
        /// </summary>
        public bool CanBuyEffect { get { return remainTime <= kInt.timeLimit; } }
        public int RemainTime { get { return remainTime; } }
        /// <summary>
        /// Looked up on each access; the child order is time text 0, weapon 1, level 2, wall icon 3
        /// and gauge 4, as Awake also relies on.
        /// </summary>
        public nsUBossHp Gauge { get { return transform.GetChild(4).GetComponent<nsUBossHp>(); } }
        public bool HellMode { set { hellMode = value; } }

        void Awake()
        {
            // The texture manager is fetched once into a static shared by all instances.
            if (object.Equals(null, iTex)) { iTex = nsTextureManager.Instance; }

            Transform tf = this.transform;
            backImg = this.GetComponent<Image>();
            timeDisplay = tf.GetChild(0).GetComponent<Text>();
            weaponImg = tf.GetChild(1).GetComponent<Image>();
            lv = tf.GetChild(2).GetComponent<Text>();
            wallIcon = tf.GetChild(3).GetComponent<Image>();
            combineText = new StringBuilder();
        }

        public void Init(int _idx, nsSNewData _data)
        {
            weaponImg.transform.localEulerAngles = kVector3Arr.weaponAngleAfterMove[_idx];
            remainTime = _data.wallRemainTime[_idx];
            ChangeWallEffect(_data.wallType[_idx], true);
            // pieIdx is the slot index plus one, so slot 0 reports 1 to effectTimeOver.
            pieIdx = ++_idx;
        }

        public void UpdateLv(string _lv) { lv.text = _lv; }
        public void UpdateWeaponImage(int _idx) { weaponImg.sprite = iTex.GetWeaponSprite(_idx); }

        public void ChangeColor(bool _selected)
        {
            if (_selected)
            {
                backImg.color = selectedColor;
                weaponImg.color = selectedColor;
                wallIcon.color = selectedColor;
            }
            else
            {
                backImg.color = Color.white;
                weaponImg.color = Color.white;
                wallIcon.color = Color.white;
            }
        }

        public void ChangeWallEffect(int _wallEffectIdx, bool _init = false)
        {
            if (_wallEffectIdx.Equals(kWallEffects.defaultWall))
            {
                remainTime = 0;
                durationEffectIdx = kWallEffects.defaultWall;
                wallIcon.gameObject.SetActive(false);
                timeDisplay.gameObject.SetActive(false);
            }
            else
            {
                wallIcon.sprite = iTex.GetWallEffectIcon(_wallEffectIdx);

                if (_init)
                {
                    // Runs for any saved non-default effect, even with zero seconds left; the loop
                    // then ends at once and resets to the default wall.
                    StartCoroutine(TimeCheck());
                    durationEffectIdx = _wallEffectIdx;
                    wallIcon.gameObject.SetActive(true);
                    timeDisplay.gameObject.SetActive(true);
                }
                else
                {
                    // 同効果だったら時間を増やす
                    if (_wallEffectIdx.Equals(durationEffectIdx)) { remainTime += kInt.addTime; }
                    else
                    {
                        // A different effect replaces the old one, and its time restarts at
                        // kInt.addTime rather than adding to it.
                        remainTime = kInt.addTime;
                        // A new coroutine starts only when leaving the default wall. If an effect
                        // was already active, its running coroutine continues with the new time.
                        if (durationEffectIdx.Equals(kWallEffects.defaultWall)) { StartCoroutine(TimeCheck()); }
                        durationEffectIdx = _wallEffectIdx;
                        wallIcon.gameObject.SetActive(true);
                        timeDisplay.gameObject.SetActive(true);
                    }
                }
                UpdateTime();
            }
        }

        IEnumerator TimeCheck()
        {
            nsMain iMain = nsMain.Instance;
            while (remainTime > 0)
            {
                // While hell mode is on, it waits frame by frame, so no seconds are counted down
                // during it.
                while(hellMode) { yield return iMain.OnlyNull(); }
                yield return iMain.Sync(1f);
                remainTime--;
                UpdateTime();
            }
            // Hides the icon and timer and zeroes the time before the listener is notified.
            ChangeWallEffect(kWallEffects.defaultWall);
            if (effectTimeOver != null) { effectTimeOver(pieIdx); }
        }

        public void UpdateSaveData(ref nsSNewData _data, int _idx)
        {
            // 使わないデータは更新しなくていい
            _data.wallType[_idx] = durationEffectIdx;
            _data.wallRemainTime[_idx] = remainTime;
        }

        private void UpdateTime()
        {
            // The builder is cleared and reused on every tick instead of being reallocated.
            combineText.Remove(0, combineText.Length);
            // Example: 3725 seconds gives hour 1 with 125 left over, then minute 2 and second 5.
            hour = Math.DivRem(remainTime, 3600, out minute);
            minute = Math.DivRem(minute, 60, out second);
            combineText.AppendFormat(kStringFormat.effectRemainTime, hour, minute, second);
            timeDisplay.text = combineText.ToString();
        }

        public void ActiveHellMode(bool _active)
        {
            // With no effect active, the icon and timer are already hidden, so they are left
            // alone.
            if(durationEffectIdx.Equals(kWallEffects.defaultWall)) { return; }
            if(_active)
            {
                timeDisplay.gameObject.SetActive(false);
                wallIcon.gameObject.SetActive(false);
            }
            else
            {
                timeDisplay.gameObject.SetActive(true);
                wallIcon.gameObject.SetActive(true);
            }
        }
    }
}
