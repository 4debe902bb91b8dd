using UnityEngine;
using System.Collections;

namespace GALVETIX
{
	/// <summary>
	/// One zombie of a wall, or a boss (group none): it comes in from outside the screen along its
	/// angle, stops in front of the walls, strikes them at intervals, dies and comes back.
	/// </summary>
	public class nsUZombie : MonoBehaviour
	{
		/// <summary>
		/// none is a boss; the walls count from 1 as nsUZombiePie casts them.
		/// </summary>
		public enum kPieGroup
		{
			none,
			pie01, pie02, pie03, pie04, pie05, pie06,
			pie07, pie08, pie09, pie10, pie11, pie12
		}

		public enum kAction
		{
			None,
			Walk,
			Attack,
			Die
		}

		private static readonly string dieCoroutine = "DieCoroutine";
		/// <summary>
		/// Starts beyond the screen's corners (960, 540), up to four seconds' walk further so they
		/// don't come in step, and stops just outside the weapons' ring (weaponPos lies at about 256).
		/// </summary>
		private static readonly float startRadius = 1150.0f;
		private static readonly float startSpread = 320.0f;
		private static readonly float wallRadius = 280.0f;
		private static readonly float walkSpeed = 80.0f;
		private static readonly float attackInterval = 2.0f;
		private static readonly float fadeTime = 0.3f;
		private static readonly float frameTime = 0.25f;
		private static readonly float minRespawnTime = 1.0f;
		private static readonly float maxRespawnTime = 3.0f;
		private static readonly long zombieGold = 10;
		private static readonly long bossGold = 1000;
		// nsTextureManager.GetZombie indices, and the kZombie.scale presets
		private static readonly int normalLook = 0;
		private static readonly int hellLook = 1;
		private static readonly int bossLook = 2;
		private static readonly int hellBossLook = 3;

		private nsMain iMain;
		private nsSound iSound;
		private nsTextureManager iTex;
		private nsUZombieManager iZombie;
		private Transform tf;
		private MeshFilter mf;
		private Material mat;
		private nsUDamageEffect damageEffect;

		private kPieGroup myGroup;
		private kAction currentAction = kAction.None;
		private IntNoParameter maxHp;
		private IntNoParameter weaponLevel;
		private VoidParameterInt1 attackWall;
		private Vector3 outward;
		private Vector3 lookScale;
		[SerializeField] private int hp;
		private int atk = kInt.zombieAtk;
		private float radius;
		private float stopRadius = wallRadius;
		private bool withdrawn;
		private bool notRespawn;
		private bool hellBoss;

		public kAction CurrentAction { get { return currentAction; } }
		public int Hp { get { return hp; } }
		/// <summary>
		/// How far it still is from where it stops; beyond any range while it can't be shot.
		/// </summary>
		public float Distance
		{
			get
			{
				if (withdrawn || currentAction.Equals( kAction.Die ))
					return float.MaxValue;
				return radius - stopRadius;
			}
		}
		/// <summary>
		/// In the field's space: the centre of the walls is the origin.
		/// </summary>
		public Vector3 Position { get { return tf.localPosition; } }
		public long Gold
		{
			get { return (weaponLevel() + 1) * (myGroup.Equals( kPieGroup.none ) ? bossGold : zombieGold); }
		}
		public bool NotRespawn { set { notRespawn = value; } }

		void Awake()
		{
			iMain = nsMain.Instance;
			iSound = nsSound.Instance;
			iTex = nsTextureManager.Instance;
			iZombie = nsUZombieManager.Instance;
			tf = transform;
			mf = GetComponent<MeshFilter>();
			mat = GetComponent<MeshRenderer>().material;
			damageEffect = GetComponentInChildren<nsUDamageEffect>();
		}

		/// <summary>
		/// _direction is the euler angles of its angle, as nsUZombiePie.RandomDirection gives them.
		/// </summary>
		public void Init(Vector3 _direction, kPieGroup _group, IntNoParameter _maxHp, VoidParameterInt1 _attackWall, IntNoParameter _weaponLevel)
		{
			myGroup = _group;
			maxHp = _maxHp;
			attackWall = _attackWall;
			weaponLevel = _weaponLevel;
			SetDirection( _direction );
			Respawn();
			StartCoroutine( ActionCoroutine() );
		}

		/// <summary>
		/// A boss stops at _stopRadius from the centre and strikes with _atk.
		/// </summary>
		public void InitBoss(Vector3 _direction, IntNoParameter _maxHp, VoidParameterInt1 _attackWall, IntNoParameter _averageLevel, int _atk, float _stopRadius, bool _hellBoss)
		{
			atk = _atk;
			stopRadius = _stopRadius;
			hellBoss = _hellBoss;
			Init( _direction, kPieGroup.none, _maxHp, _attackWall, _averageLevel );
		}

		/// <summary>
		/// Returns true while it lives, and for a zombie that can't be shot.
		/// </summary>
		public bool DamageProcess(int _damage)
		{
			if (withdrawn || currentAction.Equals( kAction.Die ))
				return true;
			hp -= _damage;
			iSound.SfxPlayOneShot( kAudioClip.SFX_Zombie_Hit );
			if (damageEffect != null)
				damageEffect.EnabledEffect();
			return hp > 0;
		}

		/// <summary>
		/// Die fades it out and brings it back later; None stops it where it is. Without _force a
		/// dying or withdrawn zombie keeps what it does.
		/// </summary>
		public void UpdateAction(kAction _action, bool _force)
		{
			if (_force.Equals( false ) && (withdrawn || currentAction.Equals( kAction.Die )))
				return;
			StopCoroutine( dieCoroutine );
			currentAction = _action;
			if (_action.Equals( kAction.Die ))
				StartCoroutine( dieCoroutine );
		}

		/// <summary>
		/// Leaves for a boss: out of sight, can't be shot, doesn't come back until InactiveBossTime.
		/// </summary>
		public void ActiveBossTime()
		{
			StopCoroutine( dieCoroutine );
			withdrawn = true;
			currentAction = kAction.None;
			radius = startRadius;
			UpdatePosition();
		}

		public void InactiveBossTime()
		{
			withdrawn = false;
			Respawn();
		}

		/// <summary>
		/// Undoes a death, a withdrawal and NotRespawn.
		/// </summary>
		public void RollbackResurrection()
		{
			StopCoroutine( dieCoroutine );
			withdrawn = false;
			notRespawn = false;
			UpdateLook();
			hp = MaxHp();
			currentAction = kAction.Walk;
		}

		/// <summary>
		/// A new angle inside its wall's slice, starting over from outside the screen.
		/// </summary>
		public void UpdateDirection()
		{
			int group = (int)myGroup;
			if (group > 0)
			{
				SetDirection( Quaternion.AngleAxis( Random.Range( kFloatArr.zombiePieAngle[group - 1], kFloatArr.zombiePieAngle[group] ), Vector3.back ).eulerAngles );
			}
			StartOver();
		}

		public void ResetZombieHp()
		{
			hp = MaxHp();
		}

		void SetDirection(Vector3 _direction)
		{
			tf.localEulerAngles = _direction;
			outward = Quaternion.Euler( _direction ) * Vector3.up;
		}

		void StartOver()
		{
			radius = startRadius + Random.Range( 0.0f, startSpread );
			UpdatePosition();
		}

		void UpdatePosition()
		{
			tf.localPosition = outward * radius;
		}

		int MaxHp()
		{
			if (myGroup.Equals( kPieGroup.none ) || iZombie.HellMode.Equals( false ))
				return maxHp();
			return kZombie.hellModeHp;
		}

		void UpdateLook()
		{
			int look = normalLook;
			if (myGroup.Equals( kPieGroup.none ))
				look = hellBoss ? hellBossLook : bossLook;
			else if (iZombie.HellMode)
				look = hellLook;
			mat.mainTexture = iTex.GetZombie( look );
			lookScale = kZombie.scale[look < bossLook ? look : bossLook];
			tf.localScale = lookScale;
		}

		void Respawn()
		{
			UpdateLook();
			hp = MaxHp();
			StartOver();
			currentAction = kAction.Walk;
		}

		IEnumerator ActionCoroutine()
		{
			int frame = 0;
			float frameRemainTime = frameTime;
			float attackRemainTime = 0.0f;

			while (true)
			{
				if (currentAction.Equals( kAction.Walk ) && withdrawn.Equals( false ))
				{
					radius -= walkSpeed * Time.deltaTime;
					if (radius <= stopRadius)
					{
						radius = stopRadius;
						currentAction = kAction.Attack;
						attackRemainTime = attackInterval;
					}
					UpdatePosition();
				}
				else if (currentAction.Equals( kAction.Attack ))
				{
					// nsUZombiePie.HellModeDamaged ignores the strikes outside hell mode.
					attackRemainTime -= Time.deltaTime;
					if (attackRemainTime <= 0.0f)
					{
						attackRemainTime = attackInterval;
						attackWall( atk );
					}
				}

				if (currentAction.Equals( kAction.Walk ) || currentAction.Equals( kAction.Attack ))
				{
					frameRemainTime -= Time.deltaTime;
					if (frameRemainTime < 0.0f)
					{
						frameRemainTime = frameTime;
						if (++frame > 3)
							frame = 0;
						mf.mesh.uv = sUVs.uvFrame[frame];
					}
				}
				yield return iMain.OnlyNull();
			}
		}

		IEnumerator DieCoroutine()
		{
			float time = 0.0f;
			while (time < fadeTime)
			{
				time += Time.deltaTime;
				tf.localScale = Vector3.Lerp( lookScale, Vector3.zero, time / fadeTime );
				yield return iMain.OnlyNull();
			}
			yield return iMain.Sync( Random.Range( minRespawnTime, maxRespawnTime ) );
			// A boss on the field holds the respawn until the walls' zombies come back.
			while (iZombie.CreatedBoss)
				yield return iMain.OnlyNull();
			if (notRespawn || withdrawn)
				yield break;
			Respawn();
		}
	}
}
