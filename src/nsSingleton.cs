/*
 * Gives each T one lazily created shared instance; the lock keeps concurrent first calls from
 * creating two.
 */
using UnityEngine;

namespace GALVETIX{
	public class nsSingleton<T> where T : class,new(){
		
		private static T _instance;
		private static object _lock = new object();
		
		public static T Instance{
			get	{
				lock(_lock){
					if(object.Equals(_instance, null)){
						_instance = new T();
					}
				}
				return _instance;
			}
		}
	}
}
