// Test helper: runs the player in its own process, as a user starts it, one command at a time,
// and reads and writes its save with the game's own nsSaveLoad.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace GALVETIX.Tests
{
	public sealed class nsGame : IDisposable
	{
		private static readonly string scratch = Path.Combine( Path.GetTempPath(), "galvetix-tests", "scratch-" + Environment.ProcessId );
		private static readonly object saveLock = new object();
		private static nsSaveLoad iXml;

		private readonly Process process;
		private readonly StringBuilder errors = new StringBuilder();
		public readonly string SaveFolder;

		/// <summary>
		/// Starts the player on a save folder (a new empty one by default); the billing host is the
		/// player with the test's own billing answer (nsBillingHost).
		/// </summary>
		public nsGame(string _saveFolder = null, bool _billingHost = false)
		{
			SaveFolder = _saveFolder ?? NewSaveFolder();
			ProcessStartInfo info = new ProcessStartInfo( "dotnet" )
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				StandardOutputEncoding = Encoding.UTF8
			};
			info.ArgumentList.Add( Path.Combine( AppContext.BaseDirectory, _billingHost ? "Tests.dll" : "player.dll" ) );
			info.ArgumentList.Add( SaveFolder );
			process = Process.Start( info );
			process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (errors) errors.AppendLine( e.Data ); };
			process.BeginErrorReadLine();
		}

		public static string NewSaveFolder()
		{
			return Path.Combine( Path.GetTempPath(), "galvetix-tests", Guid.NewGuid().ToString( "N" ) );
		}

		public string Errors { get { lock (errors) return errors.ToString(); } }

		/// <summary>
		/// Runs one command and returns what it printed: "wait 0" after it marks the end.
		/// </summary>
		public string Do(string _command)
		{
			process.StandardInput.WriteLine( _command );
			process.StandardInput.WriteLine( "wait 0" );
			StringBuilder sb = new StringBuilder();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != "> wait 0")
			{
				if (line == null)
					throw new InvalidOperationException( "the player ended:\n" + sb + Errors );
				sb.AppendLine( line );
			}
			return sb.ToString();
		}

		public string Show() { return Do( "show" ); }
		public string Tap(string _handle) { return Do( "tap " + _handle ); }
		public string Key(string _key) { return Do( "key " + _key ); }
		public string Wait(float _seconds) { return Do( "wait " + _seconds.ToString( CultureInfo.InvariantCulture ) ); }

		/// <summary>
		/// Lets time pass a second at a time until the screen shows what _until looks for.
		/// </summary>
		public string WaitFor(Func<string, bool> _until, int _seconds)
		{
			string screen = Show();
			for (int i = 0; i < _seconds && _until( screen ).Equals( false ); ++i)
			{
				Wait( 1 );
				screen = Show();
			}
			Assert.True( _until( screen ), screen );
			return screen;
		}

		/// <summary>
		/// Runs a command after which the game is expected to quit, and returns the rest it printed.
		/// </summary>
		public string DoUntilExit(string _command)
		{
			process.StandardInput.WriteLine( _command );
			string rest = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return rest;
		}

		public void Dispose()
		{
			try
			{
				process.StandardInput.WriteLine( "quit" );
			}
			catch (IOException)
			{
			}
			process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			process.Dispose();
		}

		#region Screen
		/// <summary>
		/// The line the screen shows for that handle, or null.
		/// </summary>
		public static string Line(string _screen, string _handle)
		{
			foreach (string line in _screen.Split( '\n' ))
			{
				if (line.StartsWith( _handle + "  " ))
					return line.TrimEnd();
			}
			return null;
		}

		public static string Text(string _screen, string _handle)
		{
			string line = Line( _screen, _handle );
			Match match = line == null ? Match.Empty : Regex.Match( line, "text=\"(.*?)\"" );
			return match.Success ? match.Groups[1].Value : null;
		}

		public static long Count(string _screen, string _handle)
		{
			return long.Parse( Text( _screen, _handle ) );
		}

		/// <summary>
		/// Handles of the shown objects whose line matches the pattern.
		/// </summary>
		public static string[] Handles(string _screen, string _pattern)
		{
			System.Collections.Generic.List<string> handles = new System.Collections.Generic.List<string>();
			foreach (string line in _screen.Split( '\n' ))
			{
				int end = line.IndexOf( "  " );
				if (end > 0 && Regex.IsMatch( line, _pattern ))
					handles.Add( line.Substring( 0, end ) );
			}
			return handles.ToArray();
		}
		#endregion

		#region Save
		/// <summary>
		/// A new game's save: the player starts once on the folder, which writes it.
		/// </summary>
		public static nsSNewData NewSave(string _saveFolder)
		{
			using (nsGame game = new nsGame( _saveFolder ))
			{
			}
			return ReadSave( _saveFolder );
		}

		public static nsSNewData ReadSave(string _saveFolder)
		{
			lock (saveLock)
			{
				nsSaveLoad iSaveLoad = SaveLoad();
				File.Copy( Path.Combine( _saveFolder, "Data", kSave.path_Ver001 ), Path.Combine( scratch, "Data", kSave.path_Ver001 ), true );
				return (nsSNewData)iSaveLoad.Load( kSave.path_Ver001, typeof( nsSNewData ), true );
			}
		}

		public static void WriteSave(string _saveFolder, object _data, string _fileName = null)
		{
			_fileName = _fileName ?? kSave.path_Ver001;
			lock (saveLock)
			{
				SaveLoad().Save( _fileName, _data, _data.GetType(), true );
				Directory.CreateDirectory( Path.Combine( _saveFolder, "Data" ) );
				File.Copy( Path.Combine( scratch, "Data", _fileName ), Path.Combine( _saveFolder, "Data", _fileName ), true );
			}
		}

		/// <summary>
		/// nsSaveLoad keeps the folder it is made with: a scratch folder of this test process.
		/// Called under saveLock.
		/// </summary>
		static nsSaveLoad SaveLoad()
		{
			if (iXml == null)
			{
				string previous = Application.persistentDataPath;
				RuntimePlatform platform = Application.platform;
				Directory.CreateDirectory( Path.Combine( scratch, "Data" ) );
				Application.persistentDataPath = scratch;
				Application.platform = RuntimePlatform.Android;
				iXml = nsSaveLoad.Instance;
				Application.persistentDataPath = previous;
				Application.platform = platform;
			}
			return iXml;
		}

		/// <summary>
		/// Starts a game on a new save changed by _change.
		/// </summary>
		public static nsGame Start(Action<nsSNewData> _change, bool _billingHost = false)
		{
			string folder = NewSaveFolder();
			nsSNewData data = NewSave( folder );
			_change( data );
			WriteSave( folder, data );
			return new nsGame( folder, _billingHost );
		}
		#endregion
	}
}
