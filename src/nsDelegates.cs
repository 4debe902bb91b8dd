/*
 * Delegate types the game's objects pass each other as callbacks: nsUZombie takes an
 * IntNoParameter for its max hp and a VoidParameterInt1 to strike a wall, and nsUZombieManager's
 * hell score hook is a VoidParameterLong1.
 */
using UnityEngine;

namespace GALVETIX
{
	// Named by result, then parameter types and counts.
	public delegate void VoidNoParameter();
	public delegate void VoidParameterInt1(int _value);
	public delegate void VoidParameterLong1(long _value);
	public delegate void VoidParameterInt1Long1(int _value, long _count);
	public delegate void VoidParameterInt2Vector1Bool1(int _idx, Vector3 _pos, int _type, bool _flag);
	public delegate bool BoolNoParameter();
	public delegate bool BoolParameterInt2(int _value1, int _value2);
	public delegate Color ColorParameterInt2(int _value1, int _value2);
	public delegate int IntNoParameter();
	public delegate void PickingCallback(GameObject _go, float _time, Vector3 _mousePos);
}
