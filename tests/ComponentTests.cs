/*
 * Exercises engine components one at a time: each test builds the GameObjects it needs through
 * Make, drives input with Input settings and advances time with Frames, then checks positions,
 * callbacks, files or text. Objects built through Make are kept in made and destroyed by Dispose,
 * which also releases the mouse button and steps two frames so the next test starts from a quiet
 * engine. Singletons such as nsPicking, nsSound and nsMain outlive a test, so tests that change
 * their callbacks, or global values such as Screen size and Application.platform, put them back in
 * finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GALVETIX.Tests
{
	/// <summary>
	/// Engine state is global (Input, Screen, Application, singletons), so this collection is kept
	/// from running in parallel with any other collection; a test that moved the mouse or resized
	/// the screen would otherwise disturb another mid-run.
	/// </summary>
	[CollectionDefinition( "engine", DisableParallelization = true )]
	public class nsEngineCollection
	{
	}

	/// <summary>
	/// The components that nothing in src/ calls, each used as its caller would, on the
	/// stand-in engine in this test process. Each test removes what it made.
	/// </summary>
	[Collection( "engine" )]
	public class ComponentTests : IDisposable
	{
		/// <summary>
		/// Everything built through Make, plus clones added by hand, so Dispose can destroy them
		/// after the test; objects made with new GameObject directly are not listed here.
		/// </summary>
		private readonly List<GameObject> made = new List<GameObject>();

		/// <summary>
		/// xUnit builds a fresh instance for every test, so each test gets dataPath pointed at the
		/// Assets folder beside the test binaries before it loads any resource.
		/// </summary>
		public ComponentTests()
		{
			Application.dataPath = Path.Combine( AppContext.BaseDirectory, "Assets" );
		}

		/// <summary>
		/// Runs after every test. The button is released so no later test starts with a held click,
		/// and two frames are stepped because Destroy takes effect at the end of a frame rather
		/// than at once.
		/// </summary>
		public void Dispose()
		{
			foreach (GameObject go in made)
				UnityEngine.Object.Destroy( go );
			Input.SetMouseButton( 0, false );
			Frames( 2 );
		}

		/// <summary>
		/// The only way tests should create top-level objects, so cleanup cannot be forgotten.
		/// </summary>
		GameObject Make(string _name, params Type[] _components)
		{
			GameObject go = new GameObject( _name, _components );
			made.Add( go );
			return go;
		}

		/// <summary>
		/// One Engine.Step is one frame; the tests treat a frame as 0.02 s, so Frames(50) is one
		/// second of game time.
		/// </summary>
		static void Frames(int _count)
		{
			for (int i = 0; i < _count; ++i)
				Engine.Step();
		}

		/// <summary>
		/// A main camera showing 1 unit a pixel, centred on the origin.
		/// </summary>
		Camera MainCamera()
		{
			// The MainCamera tag lets Camera.main find it; at z = -10 the origin is in front of
			// it.
			GameObject go = Make( "Main Camera" );
			go.tag = "MainCamera";
			go.transform.position = new Vector3( 0.0f, 0.0f, -10.0f );
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			// Half the view height is 540 units, so a 1080-pixel-high screen maps one pixel to one
			// unit and screen (960, 540) lands on world (0, 0).
			camera.orthographicSize = 540.0f;
			return camera;
		}

		GameObject Box(string _name)
		{
			GameObject go = Make( _name );
			// A 100-unit square at the origin, so with MainCamera it covers screen pixels 910 to
			// 1010 across and 490 to 590 up.
			go.AddComponent<BoxCollider2D>().size = new Vector2( 100.0f, 100.0f );
			return go;
		}

		[Fact]
		public void PickingReportsOverPickHoldDropAndNothing()
		{
			MainCamera();
			Box( "Target" );
			List<string> seen = new List<string>();
			nsPicking picking = nsPicking.Instance;
			picking.mouseOverCallback = (go, time, pos) => seen.Add( "over " + go.name );
			picking.leftPickingCallback = (go, time, pos) => seen.Add( "pick " + go.name );
			picking.leftStayCallback = (go, time, pos) => seen.Add( "stay " + go.name );
			picking.leftDropCallback = (go, time, pos) => seen.Add( "drop " + go.name );
			picking.mousePickNothingCallback = (go, time, pos) => seen.Add( "nothing" );
			try
			{
				// The screen centre, which is inside the box under MainCamera.
				Input.SetMousePosition( new Vector3( 960.0f, 540.0f, 0.0f ) );
				Frames( 2 );
				Assert.Equal( "Target", picking.CurMouseOverObject.name );
				Input.SetMouseButton( 0, true );
				Frames( 2 );
				Input.SetMouseButton( 0, false );
				Frames( 1 );
				// Only the first four events are compared, since further frames may add more stay
				// or over entries after these.
				Assert.Equal( new string[] { "over Target", "pick Target", "stay Target", "drop Target" }, seen.GetRange( 0, 4 ).ToArray() );

				seen.Clear();
				// Screen (10, 10) is world (-950, -530), far outside the box, so no object is
				// under the mouse.
				Input.SetMousePosition( new Vector3( 10.0f, 10.0f, 0.0f ) );
				Frames( 1 );
				Assert.Contains( "nothing", seen );
				Assert.Null( picking.CurMouseOverObject );
			}
			finally
			{
				// The callbacks live on a shared singleton; leaving them set would keep adding to
				// this test's list from later tests.
				picking.mouseOverCallback = picking.leftPickingCallback = picking.leftStayCallback = picking.leftDropCallback = picking.mousePickNothingCallback = null;
			}
		}

		[Fact]
		public void DraggedObjectFollowsTheMouse()
		{
			MainCamera();
			nsUDragGameObject drag = Box( "Dragged" ).AddComponent<nsUDragGameObject>();
			Input.SetMousePosition( new Vector3( 960.0f, 540.0f, 0.0f ) );
			Input.SetMouseButton( 0, true );
			Frames( 1 );
			Assert.True( drag.IsDrag );
			// A move of +100 and -50 pixels; at one unit a pixel the object should end at world
			// (100, -50), checked to three decimals.
			Input.SetMousePosition( new Vector3( 1060.0f, 490.0f, 0.0f ) );
			Frames( 2 );
			Assert.Equal( 100.0f, drag.transform.position.x, 3 );
			Assert.Equal( -50.0f, drag.transform.position.y, 3 );
			Input.SetMouseButton( 0, false );
			Frames( 2 );
			Assert.False( drag.IsDrag );
		}

		[Fact]
		public void DraggedCameraScrollsThenCoastsInsideItsLimit()
		{
			MainCamera();
			// The camera that the drag scrolls; it starts at the origin, so its y is the scroll
			// distance.
			Camera scrolled = Make( "Achievement Camera", typeof( Camera ) ).GetComponent<Camera>();
			nsUDragCamera drag = Box( "Handle" ).AddComponent<nsUDragCamera>();
			drag.achivementCamera = scrolled;
			Input.SetMousePosition( new Vector3( 960.0f, 540.0f, 0.0f ) );
			Input.SetMouseButton( 0, true );
			Frames( 1 );
			Assert.True( drag.IsDrag );
			// Dragging up 20 pixels moves the scrolled camera down 20 units, the opposite way.
			Input.SetMousePosition( new Vector3( 960.0f, 560.0f, 0.0f ) );
			Frames( 1 );
			Assert.Equal( -20.0f, scrolled.transform.position.y );
			Input.SetMouseButton( 0, false );
			// 100 frames give the coasting motion time to settle after release.
			Frames( 100 );
			Assert.False( drag.IsDrag );
			// The last move carries on 30 times as far, smoothed.
			Assert.InRange( scrolled.transform.position.y, -621.0f, -600.0f );
		}

		[Fact]
		public void ScreenshotIsSavedAsPng()
		{
			string folder = nsGame.NewSaveFolder();
			RuntimePlatform platform = Application.platform;
			string persistent = Application.persistentDataPath;
			// Elsewhere, and on an Android device without the card's Pictures folder, it goes to
			// the app's own folder as in the editor.
			foreach (RuntimePlatform other in new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.LinuxPlayer, RuntimePlatform.Android })
			{
				Application.platform = other;
				Application.persistentDataPath = folder;
				try
				{
					nsScreenshot.Instance.TakeScreenshotWithSave();
					Frames( 1 );
				}
				finally
				{
					// Restored before asserting, so a failed assertion cannot leave the platform
					// or path changed for other tests.
					Application.platform = platform;
					Application.persistentDataPath = persistent;
				}
				string[] files = Directory.GetFiles( Path.Combine( folder, "bOingbOing" ), "*.png" );
				byte[] png = File.ReadAllBytes( Assert.Single( files ) );
				// Removing the file lets Assert.Single on the next platform see only that
				// platform's screenshot.
				File.Delete( files[0] );
				// The first four bytes of the PNG signature.
				Assert.Equal( new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4] );
				// IHDR: width and height, big-endian.
				Assert.Equal( 1920, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19] );
				// Width sits at bytes 16 to 19 and height at 20 to 23, after the 8-byte signature
				// and the IHDR chunk's length and type; 1920 by 1080 matches the screen size.
				Assert.Equal( 1080, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23] );
			}
		}

		[Fact]
		public void InterstitialAdLoadsAndShowsOnAndroidOnly()
		{
			// Received is shared, so it is cleared first to count only this test's requests.
			StandIn.Received.Clear();
			nsAdmob ad = Make( "Ad", typeof( nsAdmob ) ).GetComponent<nsAdmob>();
			ad.InitAd( true );
			ad.RequestInterstitialAd();
			Assert.True( ad.IsLoaded );
			ad.ShowInterstitialAd();
			Assert.False( ad.IsLoaded );
			// A load followed by a show yields a single recorded request carrying the unit id, and
			// IsLoaded drops once the ad is shown.
			Assert.Equal( new string[] { "ad ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX" }, StandIn.Received.ToArray() );

			nsAdmob none = Make( "No Ad", typeof( nsAdmob ) ).GetComponent<nsAdmob>();
			none.InitAd( false );
			none.RequestInterstitialAd();
			none.ShowInterstitialAd();
			// An ad initialised with false records nothing, so the list still holds the one
			// earlier entry.
			Assert.Single( StandIn.Received );
			StandIn.Received.Clear();
		}

		[Fact]
		public void DebugLogAndFpsAreDrawn()
		{
			nsDebugLog.Instance.AddLog( "first" );
			nsDebugLog.Instance.AddLog( "second" );
			Text fps = Make( "FPS", typeof( Text ) ).GetComponent<Text>();
			fps.gameObject.AddComponent<nsUShowFPS>();
			// 100 frames give the FPS readout time to update and the log time to be drawn.
			Frames( 100 );
			Assert.Contains( "\nfirst\nsecond", GUI.Labels );
			// Frames are 0.02 s.
			Assert.Equal( "20.0 ms (50 fps)", fps.text );
		}

		[Fact]
		public void MessageBoxShowsAndClosesByItsButton()
		{
			GameObject box = Make( "Box" );
			// Children are added in the order Close, Content, Title, which is why Content is child
			// 1 and Title child 2 below.
			GameObject close = new GameObject( "Close", typeof( nsUClickButton ) );
			close.transform.SetParent( box.transform );
			new GameObject( "Content", typeof( Text ) ).transform.SetParent( box.transform );
			new GameObject( "Title", typeof( Text ) ).transform.SetParent( box.transform );
			nsUMsgBox msg = box.AddComponent<nsUMsgBox>();
			// Initialising hides the box until ShowMsgBox is called.
			msg.InitMsgBox();
			Assert.False( box.activeSelf );
			msg.ShowMsgBox( "content", "title" );
			Assert.True( box.activeSelf );
			Assert.Equal( "content", box.transform.GetChild( 1 ).GetComponent<Text>().text );
			Assert.Equal( "title", box.transform.GetChild( 2 ).GetComponent<Text>().text );
			ExecuteEvents.Tap( close );
			Assert.False( box.activeSelf );

			int closed = 0;
			// Initialising again with a callback; tapping Close must call it exactly once.
			msg.InitMsgBox( () => ++closed );
			msg.ShowMsgBox( "again" );
			ExecuteEvents.Tap( close );
			Assert.Equal( 1, closed );
		}

		[Fact]
		public void CommonCoroutinesMoveScaleAndFade()
		{
			nsCommonIEumerator common = nsCommonIEumerator.Instance;
			Transform moved = Make( "Moved" ).transform;
			Transform scaled = Make( "Scaled" ).transform;
			SpriteRenderer faded = Make( "Faded", typeof( SpriteRenderer ) ).GetComponent<SpriteRenderer>();
			common.StartCoroutine( common.MoveTo( moved, new Vector3( 10.0f, 20.0f, 0.0f ), 0.2f ) );
			// The true argument makes ScaleTo deactivate the object when it reaches its scale, as
			// the activeSelf check below shows.
			common.StartCoroutine( common.ScaleTo( scaled, Vector3.zero, 0.2f, true ) );
			common.StartCoroutine( common.AlphaTo( faded, new Vector4( 1.0f, 1.0f, 1.0f, 0.0f ), 0.2f ) );
			// Five frames are 0.1 s of a 0.2 s move, so x is about halfway to 10; the range 4 to 6
			// allows for how the step is counted.
			Frames( 5 );
			Assert.InRange( moved.localPosition.x, 4.0f, 6.0f );
			common.isPause = true;
			// While isPause is set the coroutines make no progress, so x stays where it was.
			Frames( 20 );
			Assert.InRange( moved.localPosition.x, 4.0f, 6.0f );
			common.isPause = false;
			// 20 frames are 0.4 s, more than the 0.1 s left, so all three coroutines finish on
			// their exact targets.
			Frames( 20 );
			Assert.Equal( new Vector3( 10.0f, 20.0f, 0.0f ), moved.localPosition );
			Assert.Equal( Vector3.zero, scaled.localScale );
			Assert.False( scaled.gameObject.activeSelf );
			Assert.Equal( 0.0f, faded.color.a );
		}

		[Fact]
		public void FixedResolutionLetterboxesToSixteenByNine()
		{
			Camera camera = MainCamera();
			try
			{
				// As a scene loads it: the bars' prefab is set before Awake.
				Screen.width = 2560;
				camera.gameObject.SetActive( false );
				camera.gameObject.AddComponent<FixedResolution>().m_objBackScissor = Resources.Load<GameObject>( "Prefabs/BackScissor" );
				camera.gameObject.SetActive( true );
				// 2560 x 1080 keeps 1920 pixels in the middle: bars of 320 each side.
				Assert.Equal( 0.125f, camera.rect.x, 4 );
				Assert.Equal( 0.75f, camera.rect.width, 4 );
				// Two bar cameras are added as children, one on each side; the second starts where
				// the kept area ends.
				Assert.Equal( 2, camera.transform.childCount );
				// Right bar starts at (320 + 1920) / 2560 = 0.875.
				Assert.Equal( 0.875f, camera.transform.GetChild( 1 ).GetComponent<Camera>().rect.x, 4 );

				Screen.width = 1080;
				Screen.height = 2340;
				Camera tall = MainCamera();
				tall.gameObject.SetActive( false );
				tall.gameObject.AddComponent<FixedResolution>().m_objBackScissor = Resources.Load<GameObject>( "Prefabs/BackScissor" );
				// The first camera is switched off before the tall one wakes, so only one main
				// camera is active while the tall one lays itself out.
				camera.gameObject.SetActive( false );
				tall.gameObject.SetActive( true );
				// 1080 x 2340 keeps 607.5 rows in the middle.
				Assert.Equal( 607.5f / 2340.0f, tall.rect.height, 4 );
				Assert.Equal( 1.0f, tall.rect.width );
			}
			finally
			{
				// Screen size is global; restoring it keeps the 1920 by 1080 that other tests'
				// coordinates assume.
				Screen.width = 1920;
				Screen.height = 1080;
			}
		}

		[Fact]
		public void SoundPlaysPausesStopsAndMutesBySource()
		{
			nsSound sound = nsSound.Instance;
			sound.AddSource( 1 );
			// first + 2 is the last index after AddSource(1), so the source just added is the one
			// driven below.
			int first = sound.GetComponents<AudioSource>().Length - 3;
			AudioSource[] sources = sound.GetComponents<AudioSource>();
			sound.LoadAudioClip( "Audio/SFX_Gun" );
			AudioClip gun = Resources.Load<AudioClip>( "Audio/SFX_Gun" );
			// The clip's slot among the loaded clips, which is what the play calls take.
			int idx = IndexOf( sound, gun );

			sound.SfxPlay( idx );
			Assert.Same( gun, sources[nsKAudioSourceIdx.sfx].clip );
			Assert.True( sources[nsKAudioSourceIdx.sfx].isPlaying );
			sound.TypeSelectPlay( first + 2, idx );
			// TypeSelectPlay plays the clip on the chosen source, separate from the sfx source.
			Assert.True( sources[first + 2].isPlaying );
			sound.TypeSelectPause( first + 2, true );
			Assert.False( sources[first + 2].isPlaying );
			sound.TypeSelectPause( first + 2, false );
			Assert.True( sources[first + 2].isPlaying );
			sound.TypeSelectStop( first + 2 );
			Assert.False( sources[first + 2].isPlaying );

			// Muting one source leaves the sfx source unmuted; the one-argument Mute(false) then
			// clears that source too.
			sound.Mute( first + 2, true );
			Assert.True( sources[first + 2].mute );
			Assert.False( sources[nsKAudioSourceIdx.sfx].mute );
			sound.Mute( false );
			Assert.False( sources[first + 2].mute );
		}

		/// <summary>
		/// Where the loaded clip landed among the sound's clips.
		/// </summary>
		static int IndexOf(nsSound _sound, AudioClip _clip)
		{
			for (int i = 0; ; ++i)
			{
				if (_sound.GetAudioClip( i ) == _clip)
					return i;
			}
		}

		[Fact]
		public void MainLoopPausesAndControlsFrames()
		{
			nsMain main = nsMain.Instance;
			int loops = 0;
			main.mainLoopCallback = () => ++loops;
			try
			{
				Frames( 50 );
				// Once every 0.0333 s, that is every second frame.
				Assert.InRange( loops, 20, 30 );
			}
			finally
			{
				main.mainLoopCallback = null;
			}

			// OnlyNull returns null, the value a coroutine yields to wait a single frame.
			Assert.Null( main.OnlyNull() );
			List<string> steps = new List<string>();
			main.StartCoroutine( Waiting( main, steps ) );
			main.IsPause = true;
			// 30 paused frames are 0.6 s, well past the 0.1 s wait, yet the coroutine stays on its
			// first step.
			Frames( 30 );
			Assert.Equal( new string[] { "start" }, steps.ToArray() );
			main.IsPause = false;
			// Ten unpaused frames are 0.2 s, enough for the 0.1 s Sync to finish.
			Frames( 10 );
			Assert.Equal( new string[] { "start", "waited" }, steps.ToArray() );

			// With frame control, even a bare Sync waits one controlled frame (0.1 s here).
			main.SetFrameControl( true, 10.0f );
			try
			{
				Assert.NotNull( main.Sync() );
			}
			finally
			{
				// Put back to no frame control at 30, so Sync returns null again and later tests
				// see normal timing.
				main.SetFrameControl( false, 30.0f );
			}
			Assert.Null( main.Sync() );
		}

		/// <summary>
		/// Records a step before and after a 0.1 s Sync, so the list shows whether the wait has
		/// ended.
		/// </summary>
		static IEnumerator Waiting(nsMain _main, List<string> _steps)
		{
			_steps.Add( "start" );
			yield return _main.Sync( 0.1f );
			_steps.Add( "waited" );
		}

		[Fact]
		public void UtilityMakesObjectsAndTextMeshes()
		{
			nsUtility utility = nsUtility.Instance;
			GameObject parent = Make( "Parent" );
			parent.layer = 5;

			Transform child = utility.NewGameObjectGetComponent<Transform>( new Vector3( 1.0f, 2.0f, 3.0f ), parent );
			// With no name given, the new object is named after its parent plus "_Child" and takes
			// the parent's layer.
			Assert.Equal( "Parent_Child", child.name );
			Assert.Same( parent.transform, child.parent );
			Assert.Equal( new Vector3( 1.0f, 2.0f, 3.0f ), child.localPosition );
			Assert.Equal( 5, child.gameObject.layer );
			// A fresh object has no Text, so the Get variant returns null where the Add variant
			// below creates one.
			Assert.Null( utility.NewGameObjectGetComponent<Text>( Vector3.zero, parent, "No Text" ) );
			Assert.NotNull( utility.NewGameObjectAddComponent<Text>( Vector3.zero, parent, "Text", 0, "Label" ) );
			Assert.Equal( "Label", parent.transform.Find( "Text" ).tag );

			// The position given is local to the parent; the loaded prefab carries an nsUBossHp,
			// checked next.
			Image gauge = utility.InstantiateGetComponent<Image>( "Prefabs/UI/Gauge", new Vector3( 0.0f, 50.0f, 0.0f ), parent, "Gauge" );
			Assert.Equal( new Vector3( 0.0f, 50.0f, 0.0f ), gauge.transform.localPosition );
			Assert.NotNull( gauge.GetComponent<nsUBossHp>() );
			GameObject copy = utility.Instantiate( gauge.gameObject, new Vector3( 0.0f, -50.0f, 0.0f ), parent, "Copy" );
			Assert.Equal( "Copy", copy.name );
			Assert.Equal( new Vector3( 0.0f, -50.0f, 0.0f ), copy.transform.localPosition );
			Assert.NotNull( utility.InstantiateGetComponent<nsUBossHp>( gauge.gameObject, parent ) );
			Assert.NotNull( utility.InstantiateAddComponent<nsUMsgBox>( "Prefabs/UI/Gauge", Vector3.zero, parent ) );

			// With neither a name nor a parent, the clone keeps its own name and layer.
			GameObject loose = utility.Instantiate( parent );
			// Clones made without a parent are registered by hand so Dispose removes them too.
			made.Add( loose );
			Assert.Equal( "Parent(Clone)", loose.name );
			Assert.Equal( 5, loose.layer );
			loose = utility.Instantiate( "Prefabs/UI/Gauge" );
			made.Add( loose );
			// A clone takes the prefab root's name with "(Clone)" appended.
			Assert.Equal( "Boss Hp Gauge(Clone)", loose.name );

			TextMesh mesh = Make( "Mesh", typeof( TextMesh ) ).GetComponent<TextMesh>();
			// DefaultTextMesh sets text, anchor and alignment from its arguments and fills in
			// size, character size and the font, whose material is the one LoadFontMaterial
			// returns.
			utility.DefaultTextMesh( ref mesh, "hello", TextAnchor.MiddleCenter, TextAlignment.Center );
			Assert.Equal( "hello", mesh.text );
			Assert.Equal( 40, mesh.fontSize );
			Assert.Equal( 4.0f, mesh.characterSize );
			Assert.Equal( "BusanFont_Provisional", mesh.font.name );
			Assert.Same( mesh.font.material, utility.LoadFontMaterial() );
		}
	}
}
