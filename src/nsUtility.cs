using UnityEngine;

namespace GALVETIX
{
    /// <summary>
    /// Single scene-wide helper; Awake must run before any Instantiate or LoadFont call, since both
    /// use the cached iResources.
    /// </summary>
    public class nsUtility : nsMonoSingleton<nsUtility>
    {
        #region Maker
        nsUtility() { }
        #endregion

        nsResources iResources;
        readonly string fontPath = "Font/BusanFont_Provisional";

        void Awake()
        {
            // Cached once here; every prefab and font load goes through this reference.
            iResources = nsResources.Instance;
        }

        #region GameObject

        /// <summary>
        /// GameObject생성
        /// </summary>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public GameObject NewGameObject(Vector3 _localPos, GameObject _parent = null, string _name = null, int _layer = 0, string _tag = null)
        {
            // new GameObject() never yields null, so the null branch below is only defensive.
            GameObject go = new GameObject();
            if (go != null)
            {
                // With no name and no parent, the default name from the constructor is kept.
                if (null == _name)
                { if (_parent != null) { go.name = _parent.name + "_Child"; } }
                else { go.name = _name; }

                // Parenting comes before the position so the position below is relative to the
                // parent, not the world.
                if (_parent != null) { go.transform.parent = _parent.transform; }

                // Applied after parenting, so this is an offset inside the parent, or a world
                // position when there is no parent.
                go.transform.localPosition = _localPos;

                // The tag must already exist in the project's tag list; Unity throws on an
                // undefined tag.
                if (_tag != null) { go.tag = _tag; }

                // Layer 0 means inherit from the parent; with no parent the object stays on layer
                // 0.
                if (_layer != 0) { go.layer = _layer; }
                else if (_parent != null) { go.layer = _parent.layer; }

                return go;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T NewGameObjectGetComponent<T>(Vector3 _localPos, GameObject _parent = null, string _name = null, int _layer = 0, string _tag = null)
            where T : Component
        {
            // The object is created even if the component lookup below fails, so a null result can
            // still leave a new object in the scene.
            GameObject go = this.NewGameObject(_localPos, _parent, _name, _layer, _tag);
            if (go != null)
            {
                // A fresh GameObject carries only a Transform, so this returns null for any other
                // T and leaves the created object behind.
                T tt = go.GetComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return null;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T NewGameObjectAddComponent<T>(Vector3 _localPos, GameObject _parent = null, string _name = null, int _layer = 0, string _tag = null)
            where T : Component
        {
            GameObject go = this.NewGameObject(_localPos, _parent, _name, _layer, _tag);
            if (go != null)
            {
                // If AddComponent returns nothing, an existing component of T is looked up
                // instead.
                T tt = go.AddComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return go.GetComponent(typeof(T)) as T;
            }

            return null;
        }

        /// <summary>
        /// Prefab을 활용해서 GameObjec생성
        /// </summary>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public GameObject Instantiate(string _path,
                                      GameObject _parent = null,
                                      string _name = null,
                                      int _layer = 0,
                                      string _tag = null)
        {
            // Returns null when the prefab at the path cannot be created; every caller handles
            // that null.
            GameObject go = iResources.Instantiate(_path);

            if (go != null)
            {
                if (null == _name && _parent != null) { go.name = _parent.name + "_Child"; }
                else if (null != _name)               { go.name = _name; }

                // SetParent keeps the world position by default, so the prefab's own position is
                // carried over in world space.
                if (_parent != null) { go.transform.SetParent(_parent.transform); }

                if (_tag  != null) { go.tag = _tag; }

                // As in NewGameObject, layer 0 keeps the prefab's own layer when there is no parent.
                if (0 == _layer && _parent != null)  { go.layer = _parent.layer; }
                else if (_layer != 0) { go.layer = _layer; }

                return go;
            }

            return null;
        }

        /// <summary>
        /// Prefab을 활용해서 GameObjec생성
        /// </summary>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public GameObject Instantiate(string _path, 
                                      Vector3 _localPos, 
                                      GameObject _parent = null, 
                                      string _name = null, 
                                      int _layer = 0, 
                                      string _tag = null)
        {
            GameObject go = iResources.Instantiate(_path);

            if (go != null)
            {
                if (null == _name && _parent != null) { go.name = _parent.name + "_Child"; }
                else if (null != _name) { go.name = _name; }

                // Parent first, then localPosition, so the given position is relative to the
                // parent.
                if (_parent != null) { go.transform.SetParent(_parent.transform); }

                // This replaces any position that SetParent kept.
                go.transform.localPosition = _localPos;

                if (_tag != null)   { go.tag = _tag; }

                // Layer 0 inherits the parent's layer; without a parent, the prefab keeps its own.
                if (0 == _layer && _parent != null) { go.layer = _parent.layer; }
                else if (_layer != 0) { go.layer = _layer; }

                return go;
            }

            return null;
        }

        /// <summary>
        /// GameObjec를 활용해서 Instantiate함수생성
        /// </summary>
        /// <param name="_go">GameObject오브젝트</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public GameObject Instantiate(GameObject _go, 
                                      GameObject _parent = null, 
                                      string _name = null, 
                                      int _layer = 0, 
                                      string _tag = null)
        {
            // Clones the given object, children and components included.
            GameObject go = iResources.Instantiate(_go);

            if (go != null)
            {
                if (null == _name && _parent != null) { go.name = _parent.name + "_Child"; }
                else if (null != _name) { go.name = _name; }
                
                // Assigning parent keeps the clone's world position, the same as SetParent with
                // default arguments.
                if (_parent != null) { go.transform.parent = _parent.transform; }

                if (_tag != null)   { go.tag = _tag; }

                if (0 == _layer && _parent != null) { go.layer = _parent.layer; }
                else if (_layer != 0) { go.layer = _layer; }

                return go;
            }

            return null;
        }

        /// <summary>
        /// GameObjec를 활용해서 Instantiate함수생성
        /// </summary>
        /// <param name="_go">GameObject오브젝트</param>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public GameObject Instantiate(GameObject _go, 
                                      Vector3 _localPos, 
                                      GameObject _parent = null, 
                                      string _name = null, 
                                      int _layer = 0, 
                                      string _tag = null)
        {
            GameObject go = iResources.Instantiate(_go);

            if (go != null)
            {
                if (null == _name && _parent != null) { go.name = _parent.name + "_Child"; }
                else if (null != _name) { go.name = _name; }
                
                // Parented first so that localPosition below is measured in the parent's space.
                if (_parent != null) { go.transform.parent = _parent.transform; }

                go.transform.localPosition = _localPos;

                if (_tag != null)   { go.tag = _tag; }

                if (0 == _layer && _parent != null) { go.layer = _parent.layer; }
                else if (_layer != 0) { go.layer = _layer; }

                return go;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateGetComponent<T>(string _path,
                                            GameObject _parent = null, 
                                            string _name = null, 
                                            int _layer = 0, 
                                            string _tag = null)
                                            where T : Component
        {
            // Same naming, tag and layer rules as the path overload of Instantiate.
            GameObject go = this.Instantiate(_path, _parent, _name, _layer, _tag);
            if (go != null)
            {
                // Returns null when the prefab lacks T; the instantiated object stays in the scene
                // either way.
                T tt = go.GetComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return null;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateGetComponent<T>(string _path,
                                            Vector3 _localPos,
                                            GameObject _parent = null,
                                            string _name = null,
                                            int _layer = 0,
                                            string _tag = null)
                                            where T : Component
        {
            GameObject go = this.Instantiate(_path, _localPos, _parent, _name, _layer, _tag);
            if (go != null)
            {
                T tt = go.GetComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return null;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_go">GameObject오브젝트</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateGetComponent<T>(GameObject _go,
                                            GameObject _parent = null,
                                            string _name = null,
                                            int _layer = 0,
                                            string _tag = null)
                                            where T : Component
        {
            GameObject go = this.Instantiate(_go, _parent, _name, _layer, _tag);
            if (go != null)
            {
                T tt = go.GetComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return null;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_go">GameObject오브젝트</param>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateGetComponent<T>(GameObject _go,
                                            Vector3 _localPos,
                                            GameObject _parent = null,
                                            string _name = null,
                                            int _layer = 0,
                                            string _tag = null)
                                            where T : Component
        {
            GameObject go = this.Instantiate(_go, _localPos, _parent, _name, _layer, _tag);
            if (go != null)
            {
                T tt = go.GetComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return null;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateAddComponent<T>(string _path,
                                            GameObject _parent = null,
                                            string _name = null,
                                            int _layer = 0,
                                            string _tag = null)
                                            where T : Component
        {
            // The component is added on top of whatever the prefab already has.
            GameObject go = this.Instantiate(_path, _parent, _name, _layer, _tag);
            if (go != null)
            {
                // For a T that is already on the prefab, this may add a second copy.
                T tt = go.AddComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return go.GetComponent(typeof(T)) as T;
            }

            return null;
        }

        /// <summary>
        /// GameObject(컴포넌트 포함)생성
        /// </summary>
        /// <typeparam name="T">컴포넌트 타입</typeparam>
        /// <param name="_path">Prefab경로</param>
        /// <param name="_localPos">트랜스폼 위치 정보</param>
        /// <param name="_parent">부모 오브젝트</param>
        /// <param name="_name">자기 이름</param>
        /// <param name="_layer">레이어(0 = 자동, 1 = Default)</param>
        /// <param name="_tag">태그(명시하지 않으면 기본값(Untegged))</param>
        /// <returns></returns>
        public T InstantiateAddComponent<T>(string _path,
                                            Vector3 _localPos,
                                            GameObject _parent = null,
                                            string _name = null,
                                            int _layer = 0,
                                            string _tag = null)
                                            where T : Component
        {
            GameObject go = this.Instantiate(_path, _localPos, _parent, _name, _layer, _tag);
            if (go != null)
            {
                T tt = go.AddComponent(typeof(T)) as T;
                if (tt != null) { return tt; }
                return go.GetComponent(typeof(T)) as T;
            }

            return null;
        }

        #endregion

        #region Forfficial - Text

        /// <summary>
        /// 사이즈별로 폰트사이즈(fontSize)와 문자간격(characterSize) 조정하여 크기 조절해야함
        /// 
        /// 기본 1300 px 에 최대한 가깝게
        /// 폰트 사이즈는   기본 40            문자 간격은  기본 4.0
        /// 사이즈 늘릴때   폰트 사이즈 +10    문자 간격 +0.3
        /// 사이즈 줄일때   폰트 사이즈 -5     문자 간격 -0.2
        /// 
        /// 권장
        /// width <= 15000  -->  폰트 사이즈  +10  ~ +750  |  문자 간격  +0.3  ~  +25.0
        /// width  = 10000  -->  폰트 사이즈  +0   ~ +700  |  문자 간격  +0.0  ~  +21.0
        /// width  =  5000  -->  폰트 사이즈  -5   ~ +610  |  문자 간격  -0.2  ~  +18.0
        /// width  <=  2000 -->  폰트 사이즈  -5   ~  -10  |  문자 간격  -0.4  ~  -0.8
        /// </summary>
        /// <param name="_tm"></param>
        /// <param name="_text"></param>
        /// <param name="_anchor"></param>
        /// <param name="_alignment"></param>
        /// <param name="_font"></param>
        /// <param name="_fontSize"></param>
        /// <param name="_characterSize"></param>
        public void DefaultTextMesh(ref TextMesh _tm,
                                    string _text,
                                    TextAnchor _anchor,
                                    TextAlignment _alignment,
                                    Font _font = null,
                                    int _fontSize = 40,
                                    float _characterSize = 4)
        {
            // Defaults 40 and 4 match the base size described above; callers scale both together
            // for other widths.
            _tm.text        = _text;
            _tm.characterSize = _characterSize;
            _tm.anchor      = _anchor;
            _tm.alignment   = _alignment;
            _tm.fontSize    = _fontSize;

            // The object cast skips Unity's null overload, so a destroyed Font is still assigned
            // instead of being replaced by the default.
            if (null == (object)_font) { _tm.font = this.LoadFont(); }
            else                    { _tm.font = _font; }
        }
        
        /// <summary>
        /// Font 리소스 가져오기
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        public Font LoadFont(string _path=null)
        {
            // Only null selects the default font; an empty string is passed through as a path.
            if (null == _path)
            {
                // Loaded on every call with no caching here, so each DefaultTextMesh without a
                // font does a fresh lookup.
                return iResources.LoadObject(fontPath) as Font;
            }

            return iResources.LoadObject(_path) as Font;
        }
        
        /// <summary>
        /// Font 리소스에서 Material 가져오기
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        public Material LoadFontMaterial(string _path = null)
        {
            // Returns null when the font fails to load or the loaded asset is not a Font.
            Font f = this.LoadFont(_path);

            if (f != null)
            {
                return f.material;
            }

            return null;
        }

        #endregion
    }
}
