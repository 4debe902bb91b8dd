/*
 * Picks a random material for this object's mesh when the game starts, using the variant only if
 * the save shows its collection item, and swaps to a fixed material during hell mode.
 */
using UnityEngine;

namespace GALVETIX
{
    public class nsUBikiniManager : nsMonoSingleton<nsUBikiniManager>
    {
        [SerializeField] Material[] bikines;
        MeshRenderer mr;
        Material usedMaterial;

        public void Init(nsSNewData _data)
        {
            mr = GetComponent<MeshRenderer>();
            if (mr != null)
            {
                // The integer overload excludes its upper bound, so idx falls between 0 and Length
                // - 2.
                int idx = Random.Range(0, bikines.Length - 1);
                bool unlocked = false;
                // Variants 1, 2 and 3 need a-rank collection items 7, 8 and 9 respectively.
                // Without the item, the mesh keeps its current material.
                if (idx.Equals(1))
                {
                    if (_data.collected[kCollection.a_Rank][7]) { unlocked = true; }
                }
                else if (idx.Equals(2))
                {
                    if (_data.collected[kCollection.a_Rank][8]) { unlocked = true; }
                }
                else if (idx.Equals(3))
                {
                    if (_data.collected[kCollection.a_Rank][9]) { unlocked = true; }
                }

                if (unlocked) { mr.material = bikines[idx]; }
                // The material in effect is remembered so that ActiveHellMode can restore it.
                usedMaterial = mr.material;
            }
        }

        public void ActiveHellMode(bool _active)
        {
            // Material 4 is used while hell mode is active. Turning hell mode off restores the
            // material chosen in Init.
            if (_active) { mr.material = bikines[4]; }
            else { mr.material = usedMaterial; }
        }
    }
}
