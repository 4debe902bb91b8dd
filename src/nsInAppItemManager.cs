/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace GALVETIX
{
	public class nsInAppItemManager : MonoBehaviour
	{
	}
}
