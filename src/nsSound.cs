/*
 * Plays audio clips through AudioSource components that it adds to its own GameObject. Clips sit
 * in a list in load order and are addressed by that index. Sources are also addressed by index: 0
 * is the bgm source and 1 is the sfx source. AddSource must run before any play call, because the
 * source list starts empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GALVETIX{
	public struct nsKAudioSourceIdx{
		public static readonly Int32 bgm = 0;
		public static readonly Int32 sfx = 1;
		public static readonly Int32 length = 2;
	}

	public enum nsKAudioType{ bgm, sfx }
	
	public class nsSound : nsMonoSingleton<nsSound>{
		private nsResources iResources;
		
		[SerializeField]
		private List<AudioClip> clips;
		private List<AudioSource> source;
		
		private nsSound(){ }

		void Awake(){
			iResources = nsResources.Instance;
			// Replaces any clips list assigned in the Inspector with an empty one.
			clips = new List<AudioClip>();
			source = new List<AudioSource>();
		}
		
		public void AddSource(Int32 _count = 0, Single _volume = 1.0f){
			// The two fixed sources are always added on top of _count; for example, AddSource(3)
			// creates five sources, indices 0 to 4.
			_count += nsKAudioSourceIdx.length;
			
			for(Int32 i=0; i<_count; i++){
				source.Add(gameObject.AddComponent<AudioSource>());
				
				source[i].volume = _volume;
			}
		}
		
		public void InitSource(Int32 _sourceIdx, nsKAudioType _type){
			if(_type.Equals(nsKAudioType.bgm)){
				source[_sourceIdx].loop = true;
			}else{
				source[_sourceIdx].loop = false;
			}
		}
		
		/// <summary>
		/// The as-cast stores null when the load fails or the asset is not an AudioClip, and that
		/// null still takes an index slot.
		/// </summary>
		public void LoadAudioClip(String _path){ clips.Add(iResources.LoadObject(_path) as AudioClip); }
		
		public void LoadAllAudioClipForFolder(string _path){
			AudioClip[] lvArray = Resources.LoadAll<AudioClip>(_path);
			
			for(int i=0; i<lvArray.Length; i++){
				clips.Add(lvArray[i]);
			}			
		}
		
		public void BgmPlay(Int32 _playIdx){
			source[nsKAudioSourceIdx.bgm].clip = clips[_playIdx];
			source[nsKAudioSourceIdx.bgm].Play();
		}
		
		public void SfxPlay(Int32 _playIdx){
			// Play replaces whatever the sfx source is playing, while SfxPlayOneShot layers clips
			// on the same source.
			source[nsKAudioSourceIdx.sfx].clip = clips[_playIdx];
			source[nsKAudioSourceIdx.sfx].Play();
		}
		
		/* AddSource()로 Source를 추가한 후에 낮은 Index의 SFX를 PlayOneShot 하는게 가능 */
		public void SfxPlayOneShot(Int32 _playIdx){ source[nsKAudioSourceIdx.sfx].PlayOneShot(clips[_playIdx]); }
		
		public void TypeSelectPlay(Int32 _sourceIdx, Int32 _playIdx){
			source[_sourceIdx].clip = clips[_playIdx];
			source[_sourceIdx].Play();
		}
		
		public void TypeSelectStop(Int32 _sourceIdx){ source[_sourceIdx].Stop(); }
		
		public void TypeSelectPause(Int32 _sourceIdx, Boolean _pause){
			if(_pause){ source[_sourceIdx].Pause(); }
			else{ source[_sourceIdx].UnPause(); }
		}
		
		public void Mute(Boolean _mute){ for(int i=0; i<source.Count; i++){	source[i].mute = _mute;	} }
		
		public void Mute(Int32 _sourceIdx, Boolean _mute){ source[_sourceIdx].mute = _mute;	}
		
		public AudioClip GetAudioClip(Int32 _idx){ return clips[_idx]; }
	}
}
