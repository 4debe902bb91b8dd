/*
 * Drives one pooled item icon through two stages: lying clickable on the field, then flying to a
 * collection point. Display shows the item with an outline material and starts its lifetime. The
 * owner then calls DecreaseItemDurationTime on a timer until that lifetime runs out. A click
 * triggers AddFly, which reports the item through the shared addFly callback. StartFly then sets a
 * straight-line path, which the owner advances with repeated Fly calls until moveComplete fires.
 * Textures, materials and callbacks are static, so they are shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX
{
    public class nsUFlyingItem : MonoBehaviour
    {
        static nsTextureManager iTex = null;
        GameObject go;
        RectTransform itemTransform;
        nsUClickButton clickButton;
        Image img;
        int itemType = 0;
        int idx = 0;
        /// <summary>
        /// A value of -1 means the item is not a collection item. AddFly reports this as a flag.
        /// </summary>
        int collectItemIdx = -1;
        int collectionRank = 0;
        long gold = 0;

        public int Idx { get { return idx; } }
        public int ItemType { get { return itemType; } }
        public int CollectItemIdx { get { return collectItemIdx; } }
        public int CollectionRank { get { return collectionRank; } }
        public long Gold { get { return gold; } }

        float flyDeltaDistance;
        float flyRemainDistance;
        Vector3 deltaFlying;
        static Material normalMat, outlineMat;
        /// <summary>
        /// Static fields, so one InitCallback call sets the callbacks used by every instance.
        /// </summary>
        static VoidParameterInt1 moveComplete, timeDecreaseComplete;
        static VoidParameterInt2Vector1Bool1 addFly;
        float itemDurationTime = 0.0f;

        public Vector3 LocalPos { get { return itemTransform.localPosition; } }

        public void Init(int _idx)
        {
            if (Equals(iTex, null)) { iTex = nsTextureManager.Instance; }

            idx = _idx;
            go = gameObject;
            itemTransform = GetComponent<RectTransform>();
            img = GetComponent<Image>();
            clickButton = GetComponent<nsUClickButton>();
            clickButton.Enter = true;
            clickButton.enterCallBack = AddFly;
            // Both materials are loaded only once, by the first instance to initialise.
            if (Equals(null, outlineMat)) { outlineMat = Resources.Load<Material>("Textures/Item/DropItem_Material"); }
            if (Equals(null, normalMat)) { normalMat = Resources.Load<Material>("Textures/Item/Item_Material"); }

            // Items start hidden and unclickable until Display or StartFly shows them.
            clickButton.enabled = false;
            go.SetActive(false);
        }

        public void InitCallback(VoidParameterInt1 _moveCompleteCallback, VoidParameterInt1 _timeDecreaseCompleteCallback, VoidParameterInt2Vector1Bool1 _addFly)
        {
            moveComplete = _moveCompleteCallback;
            timeDecreaseComplete = _timeDecreaseCompleteCallback;
            addFly = _addFly;
        }

        public void StartFly(int _itemType, Vector3 _startPos, Vector3 _deltaFlying, long _gold = 0, bool _changeTex = true)
        {
            itemType = _itemType;
            deltaFlying = _deltaFlying;
            gold = _gold;

            if (_changeTex)
            {
                // Collection items reuse the rank and index stored by the most recent Display
                // call. Repair kits share normal item sprite 2, and other types use their item
                // type as the sprite index.
                if(itemType.Equals(kItem.collection)) { img.sprite = iTex.GetCollection(collectionRank, collectItemIdx); }
                else if (itemType.Equals(kItem.repairKit)) { img.sprite = iTex.GetNormalItem(2); }
                else { img.sprite = iTex.GetNormalItem(itemType); }
            }
            img.material = normalMat;
            // The step length is the size of deltaFlying. The remaining distance is a straight
            // line to the end point for this item type, so Fly knows when to stop.
            flyDeltaDistance = Vector3.Distance(Vector3.zero, _deltaFlying);
            flyRemainDistance = Vector3.Distance(_startPos, kVector3Arr.flyEndPos[itemType]);
            itemTransform.localPosition = _startPos;
            go.SetActive(true);
        }

        public void Display(int _itemType, Vector3 _startPos, bool _collectItem = false, int _collectionRank = 0, int _collectionIdx = -1)
        {
            itemType = _itemType;
            itemDurationTime = kFloat.itemDurationTime;

            if (_collectItem)
            {
                collectionRank = _collectionRank;
                collectItemIdx = _collectionIdx;
            }
            else
            {
                collectionRank = kCollection.d_Rank;
                collectItemIdx = -1;
            }

            if (itemType.Equals(kItem.collection)) { img.sprite = iTex.GetCollection(collectionRank, collectItemIdx); }
            else if (itemType.Equals(kItem.repairKit)) { img.sprite = iTex.GetNormalItem(2); }
            else { img.sprite = iTex.GetNormalItem(itemType); }
            img.material = outlineMat;
            itemTransform.localPosition = _startPos;
            go.SetActive(true);
            clickButton.enabled = true;            
        }

        /// <summary>
        /// The callback gets the item's index, position and type, plus whether it is a collection
        /// item. The click button is then turned off so a second click cannot report the item
        /// again.
        /// </summary>
        public void AddFly()
        {
            addFly(idx, itemTransform.localPosition, itemType, !Equals(collectItemIdx, -1));
            clickButton.enabled = false;
        }

        /// <summary>
        /// Each call moves one step and subtracts its length. For example, with 500 remaining and
        /// steps of 50, the remainder reaches 0 after ten calls. It goes negative on the eleventh,
        /// which fires moveComplete and hides the item.
        /// </summary>
        public void Fly()
        {
            itemTransform.Translate(deltaFlying);
            flyRemainDistance -= flyDeltaDistance;
            if (flyRemainDistance < 0.0f)
            {
                moveComplete(idx);
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Each call removes kFloat.waitingTime from the lifetime. With _forceQuit set, the
        /// lifetime drops straight below zero, so the item expires on that call.
        /// </summary>
        public void DecreaseItemDurationTime(bool _forceQuit = false)
        {
            if (_forceQuit) { itemDurationTime = -1.0f; }
            else { itemDurationTime -= kFloat.waitingTime; }
            if (itemDurationTime < 0.0f)
            {
                timeDecreaseComplete.Invoke(idx);
                go.SetActive(false);
                clickButton.enabled = false;
            }
        }
    }
}
