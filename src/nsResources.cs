/*
 * Loads assets from Resources by path and keeps each successful load in a list, returning the
 * stored object when an equal entry is already present. LoadObject, Instantiate and Exists all go
 * through AddLoadInfo, so each of them caches the asset as a side effect.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GALVETIX{
	public class nsResources : nsSingleton<nsResources>{
		private List<ieSLoadInfo> loadInfoList = new List<ieSLoadInfo>();
		
		~nsResources(){
			loadInfoList.Clear();
			loadInfoList.TrimExcess();

			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		private UnityEngine.Object AddLoadInfo(string _filePath){
			return AddLoadInfo(new ieSLoadInfo(_filePath));
		}

		private UnityEngine.Object AddLoadInfo(ieSLoadInfo _node){
			if(object.Equals(_node.obj, null)){ return null; }
			
			// Struct equality compares both path and obj. The ieSLoadInfo constructor has already
			// run Resources.Load before this lookup.
			if(loadInfoList.Contains(_node)){ return loadInfoList.Find(n => n.Equals(_node)).obj; }
			
			loadInfoList.Add(_node);
			
			return _node.obj;
		}

		public UnityEngine.Object LoadObject(string _filePath){ return AddLoadInfo(_filePath); }

		public GameObject Instantiate(string _filePath){
			UnityEngine.Object lvObj = AddLoadInfo(_filePath);
			
			if(lvObj != null){
				// The explicit cast throws InvalidCastException if the asset at that path is not a
				// GameObject.
				return (GameObject)UnityEngine.Object.Instantiate(lvObj);
			}
			
			return null;
		}
		
		public GameObject Instantiate(GameObject _go){ if(_go != null){ return UnityEngine.Object.Instantiate(_go); } return null; }

		public bool Exists(string _filePath){
			return AddLoadInfo(_filePath) != null;
		}

		private struct ieSLoadInfo{
			public string path;
			public UnityEngine.Object obj;

			public ieSLoadInfo(string _filePath){
				path = _filePath;
				obj  = Resources.Load(path);
				
				if(object.Equals(obj, null)){ Debug.LogError(_filePath + " Load Failed"); }
			}
		}
	}
}
