/*
 * Runs a helper drone that flies to queued field items and collects them, and otherwise drifts to
 * random points. It also counts down its remaining lifetime on screen. Init or ActiveDrone starts
 * the TimeCheck countdown, which ticks once per second, refreshes the label and turns the drone
 * off with a notice at zero. DroneProcess starts whenever the object is enabled. Each frame it
 * animates the mesh UVs, chases the first queued target or idles and wanders. Targets come in
 * through AddTarget and leave through RemoveTarget. Hell mode pauses the countdown and hides the
 * drone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.UI;

namespace GALVETIX
{
    public class nsUItemDrone : MonoBehaviour
    {
        nsMain iMain;
        nsTextureManager iTex;
        nsMsgManager iMsg;
        /// <summary>
        /// Coroutines are started and stopped by this name, so StopCoroutine can find the countdown
        /// again.
        /// </summary>
        readonly string timeCheckCoroutine = "TimeCheck";

        GameObject droneGo;
        Text timeDisplay;
        MeshFilter mf;
        Material mat;
        RectTransform droneTransform;
        List<nsUFlyingItem> targetList;

        int targetIdx = -1;
        bool hellMode;
        int droneType, remainTime;
        int hour, minute, second;
        public int DroneType { get { return droneType; } }
        public int RemainTime { get { return remainTime; } }
        float totalDistance, deltaDistance;
        Vector3 deltaFlying, targetPos;
        StringBuilder combineText;

        private void Awake()
        {
            iMain = nsMain.Instance;
            iTex = nsTextureManager.Instance;
            iMsg = nsMsgManager.Instance;

            droneGo = gameObject;
            droneTransform = GetComponent<RectTransform>();
            mf = GetComponentInChildren<MeshFilter>();
            mf.mesh.uv = sUVs.uvFrame[0];
            mat = GetComponentInChildren<MeshRenderer>().material;
            timeDisplay = droneTransform.GetChild(1).GetComponentInChildren<Text>();
            targetList = new List<nsUFlyingItem>();

            combineText = new StringBuilder();
        }

        public void Init(nsSNewData _data)
        {
            droneType = _data.droneType;
            remainTime = _data.droneRemainTime;

            // A remaining time below 1 hides the drone. Otherwise the texture and label are set
            // and the countdown starts.
            if (remainTime < 1) { droneGo.SetActive(false); }
            else
            {
                mat.mainTexture = iTex.GetDroneTex(droneType);
                UpdateTime();
                StartCoroutine(timeCheckCoroutine);
            }
        }

        public void ActiveDrone(bool _active, int _type)
        {
            if (_active)
            {
                mat.mainTexture = iTex.GetDroneTex(_type);
                // Buying the same drone type again adds kInt.addTime to the time left. A different
                // type replaces the time left with kInt.addTime.
                if (Equals(droneType, _type)) { remainTime += kInt.addTime; }
                else { remainTime = kInt.addTime; }
                UpdateTime();
            }
            droneType = _type;
            // The object and countdown change only when visibility actually changes, so
            // reactivating an active drone does not start a second countdown.
            if (droneGo.activeSelf != _active)
            {
                droneGo.SetActive(_active);
                if (_active) { StartCoroutine(timeCheckCoroutine); }
                else { StopCoroutine(timeCheckCoroutine); }
            }
        }

        private void OnEnable()
        {
            StartCoroutine(DroneProcess());
        }

        IEnumerator DroneProcess()
        {
            int lvFrame = 0;
            float lvDroneSpeed = 0.0f;
            float changeTime = 0.25f;
            float waitingTime = UnityEngine.Random.Range(2.0f, 5.0f);
            float plusDeltaDistance = 0.0f;
            bool haveRandomPos = false;

            while (true)
            {
                if (changeTime < 0.0f)
                {
                    changeTime = 0.25f;
                    // The frame advances every 0.25 seconds and cycles through UV frames 0 to 3.
                    mf.mesh.uv = sUVs.uvFrame[lvFrame];
                    if(++lvFrame > 3) { lvFrame = 0; }
                }
                else { changeTime -= Time.deltaTime; }

                if (targetList.Count > 0)
                {
                    // A new target's z is set to the drone's own z, so distance and direction are
                    // measured in the plane only.
                    if (targetIdx.Equals(-1))
                    {
                        targetIdx = targetList[0].Idx;
                        Vector3 lvDronePos = droneTransform.localPosition;
                        targetPos = targetList[0].LocalPos;
                        targetPos.z = lvDronePos.z;
                        totalDistance = Vector3.Distance(targetPos, lvDronePos);
                        Vector3 direction = (targetPos - lvDronePos).normalized;
                        // Base speed is 420 units per second, or 421 beyond 300 units. It doubles
                        // to 840 or 842 when more than five targets are queued.
                        lvDroneSpeed = 420.0f;
                        if (totalDistance > 300.0f) { ++lvDroneSpeed; }
                        if (targetList.Count > 5) { lvDroneSpeed *= 2.0f; }
                        deltaFlying = direction * lvDroneSpeed;
                        deltaDistance = Vector3.Distance(Vector3.zero, deltaFlying);
                        haveRandomPos = false;
                        waitingTime = UnityEngine.Random.Range(2.0f, 5.0f);
                    }
                    else
                    {
                        plusDeltaDistance = deltaDistance * Time.deltaTime;
                        if (totalDistance > plusDeltaDistance)
                        {
                            totalDistance -= plusDeltaDistance;
                            droneTransform.Translate(deltaFlying * Time.deltaTime);
                        }
                        else
                        {
                            // If the last step would overshoot, the drone snaps onto the target
                            // and collects it through AddFly. Resetting targetIdx makes the next
                            // frame aim at whatever is first in the list.
                            droneTransform.localPosition = targetPos;
                            targetList[0].AddFly();
                            targetIdx = -1;
                        }
                    }
                }
                else if (waitingTime < 0.0f)
                {
                    if (haveRandomPos)
                    {
                        plusDeltaDistance = deltaDistance * Time.deltaTime;
                        if(totalDistance < plusDeltaDistance)
                        {
                            droneTransform.localPosition = targetPos;
                            haveRandomPos = false;
                            waitingTime = UnityEngine.Random.Range(2.0f, 5.0f);
                        }
                        else
                        {
                            totalDistance -= plusDeltaDistance;
                            droneTransform.Translate(deltaFlying * Time.deltaTime);
                        }
                    }
                    else
                    {
                        haveRandomPos = true;
                        Vector3 lvDronePos = droneTransform.localPosition;
                        targetPos.x = UnityEngine.Random.Range(-500.0f, 500.0f);
                        targetPos.y = UnityEngine.Random.Range(-400.0f, 400.0f);
                        targetPos.z = lvDronePos.z;
                        totalDistance = Vector3.Distance(targetPos, lvDronePos);
                        Vector3 direction = (targetPos - lvDronePos).normalized;
                        // Drift speed is 0.3 × 210 = 63 units per second, toward a point within
                        // ±500 in x and ±400 in y.
                        deltaFlying = direction * 0.3f * 210.0f;
                        deltaDistance = Vector3.Distance(Vector3.zero, deltaFlying);
                    }
                }
                else { waitingTime -= Time.deltaTime; }
                yield return iMain.OnlyNull();
            }
        }

        /// <summary>
        /// Each pass waits one second and then takes one second off. The wait is skipped while hell
        /// mode is on. At zero, the drone shows a notice naming its type, plays a sound and turns
        /// itself off.
        /// </summary>
        IEnumerator TimeCheck()
        {
            while (remainTime > 0) 
            {
                while (hellMode)
                {
                    yield return iMain.OnlyNull();
                }

                yield return iMain.Sync(1.0f);
                --remainTime;
                UpdateTime();
            }
            combineText.Remove(0, combineText.Length);
            combineText.AppendFormat(kStringFormat.notice, kDrone.name[droneType]);
            nsSound.Instance.SfxPlayOneShot(kAudioClip.SFX_Weapon_WallDown);
            iMsg.ShowMsg(kMsgBox.apply, kMsgBox.title_Notice, combineText.ToString());
            ActiveDrone(false, kDrone.none);
        }

        void UpdateTime()
        {
            combineText.Remove(0, combineText.Length);
            // Splits seconds into hours, minutes and seconds. For example, 3725 gives hour 1, a
            // remainder of 125, then minute 2 and second 5.
            hour = Math.DivRem(remainTime, 3600, out minute);
            minute = Math.DivRem(minute, 60, out second);
            combineText.AppendFormat(kStringFormat.droneRemainTime, hour, minute, second);
            timeDisplay.text = combineText.ToString();
        }

        public void AddTarget(nsUFlyingItem _item)
        {
            if (targetList.Contains(_item).Equals(false)) { targetList.Add(_item); }
        }

        /// <summary>
        /// Removing the current target clears targetIdx, so the drone picks a new target instead of
        /// flying on toward the removed one.
        /// </summary>
        public void RemoveTarget(nsUFlyingItem _item)
        {
            if (targetList.Contains(_item))
            {
                if (_item.Idx.Equals(targetIdx)) { targetIdx = -1; }
                targetList.Remove(_item);
            }
        }

        public void ActiveHellMode(bool _active)
        {
            // With no drone active, hell mode changes nothing.
            if(droneType.Equals(kDrone.none)) { return; }

            hellMode = _active;
            // Deactivating the object also stops its coroutines. On return, the object is enabled
            // first so that OnEnable restarts DroneProcess and the countdown can be started again.
            if (_active) { droneGo.gameObject.SetActive(false); }
            else
            {
                droneGo.gameObject.SetActive(true);
                StartCoroutine(timeCheckCoroutine);                
            }
        }
    }
}
