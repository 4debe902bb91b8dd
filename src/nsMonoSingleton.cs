using UnityEngine;

namespace GALVETIX
{
	/// <summary>
	/// Component singleton: the scene's existing T when there is one, otherwise a new GameObject
	/// named after T carrying a new T. The billing bridge sends its answers to that name.
	/// </summary>
	public class nsMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				// Unity's null check also catches an instance destroyed with its scene.
				if (instance == null)
				{
					instance = (T)FindObjectOfType( typeof( T ) );
					if (instance == null)
						instance = new GameObject( typeof( T ).Name ).AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
