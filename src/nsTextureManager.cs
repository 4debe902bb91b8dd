/*
 * Loads every texture and sprite the game shows once, in Awake, and serves them by index. Each
 * getter returns the matching entry when the index is below that array's length. Otherwise it
 * returns a shared placeholder: nullTex for textures or nullSprite for sprites. The count
 * properties expose array lengths so that other code can size arrays to match. For example, the
 * save data sizes its collection flags with CollectionRankCount and CollectionCountForRank. Weapon
 * sprites are cut out of the weapon textures rather than loaded separately. Wall textures reserve
 * their last three entries for special wall states.
 */
using UnityEngine;

namespace GALVETIX
{
    public class nsTextureManager : nsMonoSingleton<nsTextureManager>
    {
        /// <summary>
        /// Placeholder texture returned by the Texture getters for any index that is out of range.
        /// </summary>
        Texture nullTex;
        Texture[] zombies;
        Texture[] weaponTex;
        Texture[] wall;
        Texture[] drones;

        /// <summary>
        /// Sprite over the placeholder texture, returned by the Sprite getters for indices that are
        /// out of range.
        /// </summary>
        Sprite nullSprite;
        Sprite[] weaponSpr;
        Sprite[] itemSpr;
        /// <summary>
        /// Outer index is a kCollection rank constant, and the inner index is the item within that
        /// rank.
        /// </summary>
        Sprite[][] collectionSpr;
        Sprite[] uiCollectionRankSpr;
        Sprite[] wallIconSpr;
        Sprite[] shopSpr;
        Sprite[] hellHelpSpr;
        Sprite[] buffIconSpr;

        public int ZombiesCount { get { return zombies.Length; } }
        public int WeaponCount { get { return weaponTex.Length; } }
        public int WallCount { get { return wall.Length; } }
        public int WallIconCount { get { return wallIconSpr.Length; } }
        public int CollectionCountForRank(int _rank) { return collectionSpr[_rank].Length; }
        public int CollectionRankCount { get { return collectionSpr.Length; } }
        public int UIRankCount { get { return uiCollectionRankSpr.Length; } }
        public int ShopCount { get { return shopSpr.Length; } }
        public int DroneCount { get { return drones.Length; } }
        public int HellHelpCount { get { return hellHelpSpr.Length; } }        

        public Texture NullTex { get { return nullTex; } }

        private void Awake()
        {
            nullTex = nsResources.Instance.LoadObject("Textures/null") as Texture;
            // Covers a 32 by 32 region from the bottom-left of the placeholder texture, pivoted at
            // its centre.
            nullSprite = Sprite.Create((Texture2D)nullTex, new Rect(0.0f, 0.0f, 32.0f, 32.0f), new Vector2(0.5f, 0.5f));
            zombies = Resources.LoadAll<Texture>("Textures/Character/Zombie");
            weaponTex = Resources.LoadAll<Texture>("Textures/Weapons/");
            drones = Resources.LoadAll<Texture>("Textures/Item/Drone");
            wall = Resources.LoadAll<Texture>("Textures/Wall/Wall/");
            wallIconSpr = Resources.LoadAll<Sprite>("Textures/Wall/Icon");
            itemSpr = Resources.LoadAll<Sprite>("Textures/Item/Normal");            
            // Each rank folder fills the slot named by its kCollection constant, so the outer
            // array has kCollection.length entries.
            collectionSpr = new Sprite[kCollection.length][];
            collectionSpr[kCollection.d_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/01_D");
            collectionSpr[kCollection.c_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/02_C");
            collectionSpr[kCollection.b_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/03_B");
            collectionSpr[kCollection.a_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/04_A");
            collectionSpr[kCollection.s_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/05_S");
            collectionSpr[kCollection.hell_Rank] = Resources.LoadAll<Sprite>("Textures/Item/Collection/06_Hell");
            uiCollectionRankSpr = Resources.LoadAll<Sprite>("Textures/UI/CollectionRank");
            shopSpr = Resources.LoadAll<Sprite>("Textures/UI/Shop");
            hellHelpSpr = Resources.LoadAll<Sprite>("Textures/UI/Help/Hell");
            buffIconSpr = Resources.LoadAll<Sprite>("Textures/UI/InfoBar/Buff");

            // One sprite per weapon texture, so weaponSpr and weaponTex share indices.
            weaponSpr = new Sprite[weaponTex.Length];
            // Sprite rects are measured from the texture's bottom-left corner, so this takes the
            // 128 by 128 square that starts 128 pixels up. Pixels per unit is 1.
            Rect rect = new Rect(0.0f, 128.0f, 128.0f, 128.0f);
            Vector2 pivot = new Vector2(0.5f, 0.5f);
            // The cast requires each loaded weapon texture to be a Texture2D.
            for (int i = 0; i < weaponSpr.Length; ++i) { weaponSpr[i] = Sprite.Create((Texture2D)weaponTex[i], rect, pivot, 1.0f); }
        }

        public Texture GetZombie(int _idx)
        {
            if (_idx < zombies.Length) { return zombies[_idx]; }
            return nullTex;
        }

        public Texture GetWeaponTex(int _idx)
        {
            if (_idx < weaponTex.Length) { return weaponTex[_idx]; }
            return nullTex;
        }

        public Texture GetDroneTex(int _idx)
        {
            if (_idx < drones.Length) { return drones[_idx]; }
            return nullTex;
        }

        public Sprite GetWeaponSprite(int _idx)
        {
            if (_idx < weaponSpr.Length) { return weaponSpr[_idx]; }
            return nullSprite;
        }
        
        /// <summary>
        /// Indices below the texture count map directly to that texture. For indices at or beyond
        /// the count, the three kWallEffects constants select, in order, the third-last,
        /// second-last and last texture. Any other index gets the placeholder.
        /// </summary>
        public Texture GetWall(int _idx)
        {
            if (_idx < wall.Length) { return wall[_idx]; }
            else if (_idx.Equals(kWallEffects.defaultWall)) { return wall[wall.Length - 3]; }
            else if (_idx.Equals(kWallEffects.wallHellNormal)) { return wall[wall.Length - 2]; }
            else if (_idx.Equals(kWallEffects.wallHellDestroy)) { return wall[wall.Length - 1]; }
            return nullTex;
        }

        public Sprite GetWallEffectIcon(int _idx)
        {
            if (_idx < wallIconSpr.Length) { return wallIconSpr[_idx]; }            
            return nullSprite;
        }
        
        public Sprite GetNormalItem(int _idx)
        {
            if (_idx < itemSpr.Length) { return itemSpr[_idx]; }
            return nullSprite;
        }

        public Sprite GetCollection(int _rank, int _idx)
        {
            // Both the rank and the item index are checked, so an unknown rank also yields the
            // placeholder sprite.
            if(_rank < collectionSpr.Length && _idx < collectionSpr[_rank].Length) { return collectionSpr[_rank][_idx]; }
            return nullSprite;
        }

        public Sprite GetUICollectionRank(int _idx)
        {
            if (_idx < uiCollectionRankSpr.Length) { return uiCollectionRankSpr[_idx]; }
            return nullSprite;
        }

        public Sprite GetShop(int _idx)
        {
            if (_idx < shopSpr.Length) { return shopSpr[_idx]; }
            return nullSprite;
        }

        public Sprite GetHellHelp(int _idx)
        {
            if (_idx < hellHelpSpr.Length) { return hellHelpSpr[_idx]; }
            return nullSprite;
        }

        public Sprite GetBuff(int _idx)
        {
            if (_idx < buffIconSpr.Length) { return buffIconSpr[_idx]; }
            return nullSprite;
        }
    }
}
