/*
 * Records mouse input frame by frame and plays it back, with the mode chosen from PlayerPrefs
 * developer flags. Init runs first: it loads a replay file from FOLDER if one is named, or
 * snapshots the save folder when recording is on. Start then fixes the active mode once. Push
 * appends one frame to records_, and Save turns those frames plus the snapshot into bytes. Load
 * fills replay_, which Pop drains front first. Load also swaps in the recorded saves, and Restore
 * later puts the player's own saves back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using java.io;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.util;
namespace bririlin.unity.ui {
public class ActionReplay {
	public enum Modes { None, Record, Play }
	/// <summary>
	/// One frame of mouse state; array index m is the button number passed to Input.GetMouseButton,
	/// so 0 and 1.
	/// </summary>
	internal class Record {
		public bool[] button_ = new bool[2];
		public bool[] buttonDown_ = new bool[2];
		public bool[] buttonUp_ = new bool[2];
		public Vector2 scrollDelta_;
		public Vector3 position_;
		public float wheel_;
		public bool capture_;
	}
	/// <summary>
	/// mode_ is the active mode and changes only in the first Start call; reserveMode_ is what Init
	/// chose for it.
	/// </summary>
	internal static Modes mode_ = Modes.None;
	internal static Modes reserveMode_ = Modes.None;
	internal static List<Record> records_ = new List<Record>();
	internal static List<Record> replay_ = new List<Record>();
	internal static bool captureEnable_ = false;
	/// <summary>
	/// Set by Load when the file uses the older layout, which has no version number and only one
	/// button.
	/// </summary>
	internal static bool oldVersion_ = false;
	internal static List<Record> oldReplay_ = null;
	static bool start_ = false;
	/// <summary>
	/// True only between a versioned Load, which filled backup_, and the Restore that writes it
	/// back.
	/// </summary>
	static bool backupExist_ = false;
	/// <summary>The folder of the recordings, relative to the working directory.</summary>
	internal static readonly string FOLDER = Path.Combine( "Assets", "Resources", "Replay" );
	//
	public static Modes Mode {
		// Recording wins: if the record flag is "on", a named replay file is ignored here.
		get {
			bool record = PlayerPrefs.GetString(
			  "DEVCMD_REPLAY_RECORD", "off") == "on";
			return record ? Modes.Record :
			  CheckReplayFile() ? Modes.Play : Modes.None;
		}
	}
	//
	internal static void Init() {
		// Debug overlays are turned off in both modes.
		if( Mode != Modes.None ) {
			Config.SHOW_DEBUG = Config.SHOW_FPS =
			  Config.SHOW_MEM = Config.DEBUG = false;
		}
		reserveMode_ = Modes.None;
		if( CheckReplayFile() ) {
			if( Directory.Exists( FOLDER ) ) {
				string file = Path.Combine( FOLDER, PlayerPrefs.GetString(
				  "DEVCMD_REPLAY_PLAY", "") + ".bin" );
				if( File.Exists( file ) ) {
					Load( File.ReadAllBytes( file ) );
					reserveMode_ = Modes.Play; } } }
		if( PlayerPrefs.GetString(
		  "DEVCMD_REPLAY_RECORD", "off") == "on" ) {
			reserveMode_ = Modes.Record;
			// A loaded older-layout replay is kept, because Push copies frames from it in that
			// case.
			if( !oldVersion_ ) {
				replay_.Clear();
			}
			// The recording holds the saves as they are at its start, from which its replay starts.
			string saveFolder = Application.persistentDataPath + "/" +
			  Application.productName + "/rs";
			Directory.CreateDirectory( saveFolder );
			// Keyed by file name only, since Load and Restore rebuild paths under the same folder.
			saves_ = Directory.GetFiles( saveFolder, "*.*" ).ToDictionary( Path.GetFileName, File.ReadAllBytes );
		}
		if( PlayerPrefs.GetString(
			  "DEVCMD_REPLAY_CAPTURE", "off") == "on" ) {
			captureEnable_ = true;
		}
		// The older-layout frames are held in oldReplay_ so that Start can hand them back once a
		// later screen opens.
		if( oldVersion_ && reserveMode_ != Modes.None ) {
			oldReplay_ = replay_;
			replay_ = new List<Record>();
		}
	}
	internal static void Start( FormBase form ) {
		// Matches any type name containing "Boot" or "Title", so the swap waits until another form
		// starts.
		if( oldVersion_ && oldReplay_ != null &&
		  !Regex.IsMatch( form.GetType().Name, "(Boot|Title)" ) ) {
			replay_ = oldReplay_;
			oldReplay_ = null;
		}
		// Later forms only run the older-layout check above; the mode is never changed again.
		if( start_ ) return;
		start_ = true;
		mode_ = reserveMode_;
	}
	internal static byte[] Save() {
		using( ByteArrayOutputStream output = new ByteArrayOutputStream() ) {
			// Layout: version 1, record count, six floats, a capture flag, three flags per button,
			// then every file that the save folder held when recording began as name and bytes.
			StreamUtil.WriteInt( output, 1 );
			StreamUtil.WriteInt( output, records_.Count );
			foreach( Record r in records_ ) {
				StreamUtil.WriteFloat( output, r.scrollDelta_.x );
				StreamUtil.WriteFloat( output, r.scrollDelta_.y );
				StreamUtil.WriteFloat( output, r.position_.x );
				StreamUtil.WriteFloat( output, r.position_.y );
				StreamUtil.WriteFloat( output, r.position_.z );
				StreamUtil.WriteFloat( output, r.wheel_ );
				StreamUtil.WriteBoolean( output, r.capture_ );
				for( int m = 0; m < r.button_.Length; m++ ) {
					StreamUtil.WriteBoolean( output, r.button_[m] );
					StreamUtil.WriteBoolean( output, r.buttonDown_[m] );
					StreamUtil.WriteBoolean( output, r.buttonUp_[m] ); } }
			// saves_ is filled only by Init in record mode, so Save needs Init to have run with
			// recording on.
			StreamUtil.WriteInt( output, saves_.Count );
			foreach( var f in saves_ ) {
				StreamUtil.WriteString( output, f.Key );
				StreamUtil.Write( output, f.Value, true );  }
			return output.ToByteArray();
		}
	}
	internal static void Load( byte[] data ) {
		string saveFolder = Application.persistentDataPath + "/" +
		  Application.productName + "/rs";
		Directory.CreateDirectory( saveFolder );
		string[] files = Directory.GetFiles( saveFolder, "*.*" );
		replay_.Clear();
		oldVersion_ = false;
		backupExist_ = false;
		ByteArrayInputStream input = new ByteArrayInputStream( data );
		int ver = StreamUtil.ReadInt( input );
		// The first int is either a version from 0 to 10, or, if larger, the frame count of an
		// older-layout file. For example, 1 reads as version 1, while 25 reads as 25 older-layout
		// frames.
		if( ver <= 10 ) {
			int n = StreamUtil.ReadInt( input );
			for( int i = 0; i < n; i++ ) {
				Record r = new Record();
				r.scrollDelta_.x = StreamUtil.ReadFloat( input );
				r.scrollDelta_.y = StreamUtil.ReadFloat( input );
				r.position_.x = StreamUtil.ReadFloat( input );
				r.position_.y = StreamUtil.ReadFloat( input );
				r.position_.z = StreamUtil.ReadFloat( input );
				r.wheel_ = StreamUtil.ReadFloat( input );
				// Version 0 files have no capture flag, so capture_ stays false.
				if( ver >= 1 ) r.capture_ = StreamUtil.ReadBoolean( input );
				for( int m = 0; m < r.button_.Length; m++ ) {
					r.button_[m] = StreamUtil.ReadBoolean( input );
					r.buttonDown_[m] = StreamUtil.ReadBoolean( input );
					r.buttonUp_[m] = StreamUtil.ReadBoolean( input ); }
				replay_.Add( r ); }
			// The player's current saves are kept in memory and deleted so that only the recorded
			// saves remain for playback.
			backup_.Clear();
			foreach( var f in files ) {
				backup_[Path.GetFileName( f )] = File.ReadAllBytes( f );
				File.Delete( f );  }
			backupExist_ = true;
			n = StreamUtil.ReadInt( input );
			for( int i = 0; i < n; i++ ) {
				string f = StreamUtil.ReadString( input );
				byte[] bytes = StreamUtil.Read( input, true );
				File.WriteAllBytes( saveFolder + "/" + f, bytes ); }
		} else {
			// Older layout: no wheel value, no capture flag, and only button 0 is stored.
			for( int i = 0, n = ver; i < n; i++ ) {
				Record r = new Record();
				r.scrollDelta_.x = StreamUtil.ReadFloat( input );
				r.scrollDelta_.y = StreamUtil.ReadFloat( input );
				r.position_.x = StreamUtil.ReadFloat( input );
				r.position_.y = StreamUtil.ReadFloat( input );
				r.position_.z = StreamUtil.ReadFloat( input );
				r.button_[0] = StreamUtil.ReadBoolean( input );
				r.buttonDown_[0] = StreamUtil.ReadBoolean( input );
				r.buttonUp_[0] = StreamUtil.ReadBoolean( input );
				replay_.Add( r ); }
			// No saves are stored in this layout, so backupExist_ stays false and Restore has
			// nothing to do.
			backup_.Clear();
			oldVersion_ = true;
		}
		input.Close();
	}
	internal static void Push( bool capture=false ) {
		Record r = new Record();
		// In the older layout, the front replay frame is recorded as it is instead of sampling
		// Input.
		if( oldVersion_ && replay_ != null && replay_.Count > 0 ) {
			records_.Add( replay_[0] );
		} else {
			for( int m = 0; m < 2; m++ ) {
				r.button_[m] = Input.GetMouseButton( m );
				r.buttonDown_[m] = Input.GetMouseButtonDown( m );
				r.buttonUp_[m] = Input.GetMouseButtonUp( m ); }
			r.position_ = Input.mousePosition;
			r.scrollDelta_ = Input.mouseScrollDelta;
			r.wheel_ = Input.GetAxis( "Mouse ScrollWheel" );
			r.capture_ = capture;
			records_.Add( r ); }
	}
	internal static Record Pop() {
		// Returns null once the replay has run out.
		if( replay_.Count <= 0 ) return null;
		Record r = replay_[0];
		replay_.RemoveAt( 0 );
		return r;
	}
	internal static void Restore() {
		if( !backupExist_ ) return;
		string saveFolder = Application.persistentDataPath + "/" +
		  Application.productName + "/rs";
		// Every file in the save folder is removed first, so saves made during playback do not
		// survive.
		foreach( string f in Directory.GetFiles( saveFolder, "*.*" ) ) {
			File.Delete( f ); }
		foreach( var kv in backup_ ) {
			File.WriteAllBytes( saveFolder + "/" + kv.Key, kv.Value ); }
		backupExist_ = false;
	}
	internal static bool CheckReplayFile() {
		string name = PlayerPrefs.GetString( "DEVCMD_REPLAY_PLAY", "" );
		// An empty name means no replay has been chosen.
		if( name.Length > 0 ) {
			if( Directory.Exists( FOLDER ) ) {
				if( File.Exists( Path.Combine( FOLDER, name + ".bin" ) ) ) {
					return true; } } }
		return false;
	}
	static Dictionary<string, byte[]> backup_ =
	  new Dictionary<string, byte[]>();
	static Dictionary<string, byte[]> saves_ =
	  new Dictionary<string, byte[]>();
}
}
