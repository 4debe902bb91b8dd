// The start: a console stand-in for Unity's player. It builds the scene the scripts expect, runs
// frames of 0.02 s, feeds taps and keys, and prints the screen. Commands, one a line:
//   wait <seconds> | tap <handle> | key <KeyCode> | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GALVETIX
{
	/// <summary>
	/// Keeps the two canvases that commands search and print, and the writer that all command
	/// output goes to; the static Main drives one instance from standard input.
	/// </summary>
	public class nsPlayer
	{
		public static readonly string defaultSaveFolder = "save";
		/// <summary>
		/// NonPublic is included so private serialized fields such as "bikines" and "pieHp" can be
		/// reached; only instance fields match.
		/// </summary>
		private static readonly BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		/// <summary>
		/// The array order sets both the search order of Find and the print order of Show; index 0
		/// is also passed to the game as its UI canvas.
		/// </summary>
		private GameObject[] canvases;
		private TextWriter output;

		public static int Main(string[] _args)
		{
			nsPlayer player = new nsPlayer( _args.Length > 0 ? _args[0] : defaultSaveFolder, Console.Out );
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// The loop ends on end of input, on a quit command, or once the game itself has
				// asked to quit.
				if (player.Do( line ).Equals( false ))
					break;
			}
			return 0;
		}

		/// <summary>
		/// Builds the scene on a save folder (Data/ and PlayerPrefs go there) and runs its first frame.
		/// </summary>
		public nsPlayer(string _saveFolder, TextWriter _output)
		{
			output = _output;
			// Assets are looked up beside the executable, while the save folder is made absolute
			// against the working directory and created if missing.
			Application.dataPath = Path.Combine( AppContext.BaseDirectory, "Assets" );
			Application.persistentDataPath = Path.GetFullPath( _saveFolder );
			Directory.CreateDirectory( Application.persistentDataPath );

			GameObject cameraGo = new GameObject( "Main Camera" );
			// Components are added while the object is inactive, so the back scissor prefab is set
			// before the object wakes, as with the game manager below.
			cameraGo.SetActive( false );
			cameraGo.tag = "MainCamera";
			cameraGo.transform.position = new Vector3( 0.0f, 0.0f, -100.0f );
			Camera camera = cameraGo.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 540.0f;
			cameraGo.AddComponent<FixedResolution>().m_objBackScissor = Resources.Load<GameObject>( "Prefabs/BackScissor" );
			cameraGo.SetActive( true );

			canvases = new GameObject[] { new GameObject( "UI Canvas" ), new GameObject( "Gold Canvas" ) };

			// 0 and 1 are the normal backgrounds, 2 and 3 the hell ones.
			GameObject[] backgrounds = new GameObject[4];
			for (int i = 0; i < backgrounds.Length; ++i)
			{
				// For example, i = 2 gives "Hell Background 0" and i = 3 gives "Hell Background
				// 1".
				backgrounds[i] = new GameObject( i < 2 ? "Background " + i : "Hell Background " + (i - 2) );
				backgrounds[i].AddComponent<SpriteRenderer>();
				backgrounds[i].SetActive( i < 2 );
			}

			GameObject title = new GameObject( "Title" );
			title.transform.SetParent( canvases[0].transform );
			title.AddComponent<Image>().sprite = Resources.Load<Sprite>( "Textures/UI/Title" );
			title.AddComponent<nsUTitleManager>();

			GameObject character = new GameObject( "Character" );
			character.AddComponent<MeshFilter>();
			character.AddComponent<MeshRenderer>();
			Material[] bikinis = new Material[5];
			for (int i = 0; i < bikinis.Length; ++i)
				bikinis[i] = Resources.Load<Material>( "Character/Bikini_" + i );
			SetField( character.AddComponent<nsUBikiniManager>(), "bikines", bikinis );

			// The scene's serialized fields are set before Awake, as a scene load does.
			GameObject gameGo = new GameObject( "Game Manager" );
			gameGo.SetActive( false );
			nsGameManager game = gameGo.AddComponent<nsGameManager>();
			SetField( game, "uiCanvas", canvases[0] );
			SetField( game, "goldCanvas", canvases[1] );
			SetField( game, "backgrounds", backgrounds );
			gameGo.SetActive( true );

			Engine.Step();
		}

		static void SetField(object _target, string _name, object _value)
		{
			// If the field name is misspelt, GetField returns null and this line throws instead of
			// silently skipping the field.
			_target.GetType().GetField( _name, fieldFlags ).SetValue( _target, _value );
		}

		/// <summary>
		/// Runs one command; false once the game has quit or on quit.
		/// </summary>
		public bool Do(string _line)
		{
			// The line is split into at most two parts, so a handle with spaces stays whole: "tap
			// UI Canvas/Title" gives "tap" and "UI Canvas/Title". A blank line returns true
			// without echoing anything.
			string[] words = _line.Trim().Split( new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries );
			if (words.Length.Equals( 0 ))
				return true;
			output.WriteLine( "> " + _line.Trim() );
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0].ToLowerInvariant())
			{
				case "wait":
					float seconds;
					// The invariant culture makes "0.5" parse the same way in every locale.
					if (float.TryParse( argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds ))
						Wait( seconds );
					else
						output.WriteLine( "wait <seconds>" );
					break;
				case "tap":
					GameObject target = Find( argument );
					if (target == null)
					{
						output.WriteLine( "nothing to tap at " + argument );
					}
					else
					{
						ExecuteEvents.Tap( target );
						// One frame runs after the tap so its effects are visible to the next
						// show.
						Engine.Step();
					}
					break;
				case "key":
					KeyCode key;
					// The match ignores case, so "space" works as well as "Space".
					if (Enum.TryParse( argument, true, out key ))
					{
						Input.PressKey( key );
						Engine.Step();
					}
					else
					{
						output.WriteLine( "no key " + argument );
					}
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					output.WriteLine( "commands: wait <seconds>, tap <handle>, key <KeyCode>, show, quit" );
					break;
			}
			// This check runs after every command, including unknown ones, so a quit raised by the
			// game during any frame flushes the received lines and ends the run.
			if (StandIn.QuitRequested)
			{
				PrintReceived();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Lets game time pass, a frame per 0.02 s.
		/// </summary>
		public void Wait(float _seconds)
		{
			// For example, wait 1 gives 50 frames; a negative or very small value gives no frames
			// at all.
			int frames = Mathf.RoundToInt( _seconds / Time.fixedDeltaTime );
			for (int i = 0; i < frames && StandIn.QuitRequested.Equals( false ); ++i)
				Engine.Step();
		}

		#region Screen
		/// <summary>
		/// The handle of an object under a canvas: the names from the canvas down, a repeated name
		/// among siblings numbered from #2 ("UI Canvas/Right Unit Parent/Right Unit Parent_Child#3").
		/// </summary>
		static string Handle(Transform _tf)
		{
			string name = _tf.name;
			Transform parent = _tf.parent;
			// A root object's handle is just its name, so every handle starts with a canvas name.
			if (parent == null)
				return name;
			// Only earlier siblings with the same name are counted, so the first keeps the plain
			// name and the third becomes "name#3".
			int same = 1;
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform sibling = parent.GetChild( i );
				if (sibling == _tf)
					break;
				if (sibling.name.Equals( name ))
					++same;
			}
			if (same > 1)
				name += "#" + same;
			return Handle( parent ) + "/" + name;
		}

		GameObject Find(string _handle)
		{
			foreach (GameObject canvas in canvases)
			{
				foreach (Transform tf in canvas.GetComponentsInChildren<Transform>())
				{
					// Every transform's handle is rebuilt and compared without regard to case; the
					// first match in canvas order wins.
					if (string.Equals( Handle( tf ), _handle, StringComparison.OrdinalIgnoreCase ))
						return tf.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Prints what a player would see: the canvases' visible objects, the music, the field, and
		/// what the stand-ins received.
		/// </summary>
		public void Show()
		{
			output.WriteLine( string.Format( CultureInfo.InvariantCulture, "--- screen at {0:0.00} s ---", Time.time ) );
			foreach (GameObject canvas in canvases)
			{
				foreach (Transform tf in canvas.GetComponentsInChildren<Transform>())
				{
					string looks = Looks( tf.gameObject );
					// Objects with nothing visible to report are skipped, which keeps the printout
					// to what a player would notice.
					if (looks.Length > 0)
						output.WriteLine( Handle( tf ) + looks );
				}
			}
			ShowMusic();
			ShowField();
			PrintReceived();
		}

		static string Looks(GameObject _go)
		{
			StringBuilder sb = new StringBuilder();
			Text text = _go.GetComponent<Text>();
			if (text != null && text.enabled && string.IsNullOrEmpty( text.text ).Equals( false ))
				sb.Append( "  text=\"" ).Append( text.text.Replace( "\n", "\\n" ) ).Append( '"' );
			Image image = _go.GetComponent<Image>();
			if (image != null && image.enabled)
			{
				if (image.sprite != null)
					sb.Append( "  sprite=" ).Append( image.sprite.name );
				if (image.fillAmount < 1.0f)
					sb.Append( string.Format( CultureInfo.InvariantCulture, "  fill={0:0.00}", image.fillAmount ) );
			}
			Graphic graphic = _go.GetComponent<Graphic>();
			// White is left out because it is a graphic's plain colour.
			if (graphic != null && graphic.enabled && graphic.color != Color.white)
				sb.Append( "  color=" ).Append( graphic.color.ToString() );
			foreach (MonoBehaviour handler in _go.GetComponents<MonoBehaviour>())
			{
				// Any one enabled event handler marks the object as tappable; the break prints the
				// mark only once.
				if (handler.enabled && handler is IEventSystemHandler)
				{
					sb.Append( "  [tap]" );
					break;
				}
			}
			return sb.ToString();
		}

		void ShowMusic()
		{
			// nsMonoSingleton names a created object after its type, so the sound singleton is
			// found by the name "nsSound".
			GameObject sound = GameObject.Find( "nsSound" );
			AudioSource bgm = sound == null ? null : sound.GetComponent<AudioSource>();
			if (bgm == null || bgm.clip == null || bgm.isPlaying.Equals( false ))
				output.WriteLine( "bgm: none" );
			else
				output.WriteLine( "bgm: " + bgm.clip.name + (bgm.mute ? " (muted)" : string.Empty) );
		}

		void ShowField()
		{
			nsUZombieManager iZombie = nsUZombieManager.Instance;
			output.WriteLine( "field:" + (iZombie.HellMode ? " hell" : string.Empty) );
			for (int idx = 1; idx <= 12; ++idx)
			{
				Transform pie = iZombie.transform.Find( "Pie_" + idx );
				StringBuilder sb = new StringBuilder( "  wall " + idx + ": lv " );
				// The stored level is zero-based, so one is added to show it, followed by the hell
				// rank's text.
				sb.Append( iZombie.GetWeaponLevel( idx ) + 1 ).Append( kString.hellRank[iZombie.GetWeaponHellRank( idx )] );
				foreach (MeshRenderer renderer in pie.GetComponentsInChildren<MeshRenderer>())
				{
					// Weapons, zombies and damage effects are skipped, so the textures listed are
					// those of the wall's own renderers.
					if (renderer.GetComponent<nsUWeapon>() == null && renderer.GetComponent<nsUZombie>() == null
						&& renderer.GetComponent<nsUDamageEffect>() == null && renderer.material.mainTexture != null)
						sb.Append( ", " ).Append( renderer.material.mainTexture.name );
				}
				// The wall's hp is a serialized field, as Unity's inspector shows it.
				if (iZombie.HellMode)
					sb.Append( ", hp " ).Append( typeof( nsUZombiePie ).GetField( "pieHp", fieldFlags ).GetValue( pie.GetComponent<nsUZombiePie>() ) );
				int coming = 0;
				int atWall = 0;
				int stopped = 0;
				int gone = 0;
				foreach (nsUZombie zombie in pie.GetComponentsInChildren<nsUZombie>())
				{
					// Gone is checked first because a withdrawn zombie has action None and would
					// otherwise be counted as stopped.
					if (zombie.Distance.Equals( float.MaxValue ))
						++gone;
					else if (zombie.CurrentAction.Equals( nsUZombie.kAction.Attack ))
						++atWall;
					else if (zombie.CurrentAction.Equals( nsUZombie.kAction.Walk ))
						++coming;
					else
						++stopped;
				}
				sb.Append( ", zombies " ).Append( coming ).Append( " coming, " ).Append( atWall ).Append( " at the wall, " ).Append( gone ).Append( " away" );
				if (stopped > 0)
					sb.Append( ", " ).Append( stopped ).Append( " stopped" );
				output.WriteLine( sb.ToString() );
			}
			// SpawnBoss names the boss object "Boss"; its Attack action means it has reached its
			// stop radius.
			Transform boss = iZombie.transform.Find( "Boss" );
			if (boss != null)
			{
				nsUZombie zombie = boss.GetComponent<nsUZombie>();
				output.WriteLine( "  boss: hp " + zombie.Hp + ", " + (zombie.CurrentAction.Equals( nsUZombie.kAction.Attack ) ? "in place" : "coming") );
			}
		}

		void PrintReceived()
		{
			foreach (string line in StandIn.Received)
				output.WriteLine( "received: " + line );
			// The list is cleared so that each received line is printed only once.
			StandIn.Received.Clear();
		}
		#endregion
	}
}
