/*
 * Static sound service backed by one scene object: Start adds the effect sources and loads one
 * clip for each SoundType before all from Resources/AudioClip, by enum name. Volume and on/off
 * settings live in PlayerPrefs, and every setter calls CheckBGM so the looping music source,
 * created once by PlayBGM, follows them.
 */
using UnityEngine;
using System.Collections.Generic;
public class SoundManager : MonoBehaviour {
	public enum SoundType{
		ball,
		bomb,
		gameOver,
		BGM,
		BBTAN_bo,
		color_coins,
		color_colorchange,
		fall,
		getItem,
		good1,
		good2,
		good3,
		good4,
		good5,
		scatter,
		clear,
		split,
		popup,
		/// <summary>
		/// Used as the count of loadable clips, so it must stay last for the load loop to cover
		/// every sound above it.
		/// </summary>
		all,
	};
	private static SoundManager Instance=null;
	static Dictionary<SoundType,AudioClip> Sounds=new Dictionary<SoundType, AudioClip>();
	static AudioSource AS=null;
	static AudioSource hitAS = null;
	static AudioSource BGMAS = null;

	void Awake()
	{
		Instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		AppUtils.Instance.UploadStatistic ("程序启动",AppUtils.OperateType.CLICK);

		AS = gameObject.AddComponent<AudioSource>();
		hitAS = gameObject.AddComponent<AudioSource>();
		for (int i = 0; i < (int)SoundType.all; ++i)
			Sounds[(SoundType)i] = Resources.Load<AudioClip>("AudioClip/"+(SoundType)i);
	}
	
	
	public static int SoundValue{
		get{return PlayerPrefs.GetInt("SoundValue",10);}
		// Stored from 0 to 10; e.g. 7 gives an effects volume of 0.7 and a music volume of 0.56.
		set{PlayerPrefs.SetInt("SoundValue",Mathf.Clamp(value,0,10));CheckBGM();}
	}
	
	public static bool SoundState{
		get{
			return PlayerPrefs.GetInt("SoundState",1)>0?true:false;
		}
		set{
			if(value)PlayerPrefs.SetInt("SoundState",1);
			else PlayerPrefs.SetInt("SoundState",0);
			CheckBGM();
		}
	}
	
	public static bool MusicState{
		get{
			return PlayerPrefs.GetInt("MusicState",1)>0 ? true : false;
		}
		set{
			if(value)PlayerPrefs.SetInt("MusicState",1);
			else PlayerPrefs.SetInt("MusicState",0);
			CheckBGM();
		}
	}

	public static void Play(SoundType st,float pitch=1){
		// Depends on Start having run, since AS and the clip table are filled there.
		if (SoundState && SoundValue > 0) {
			AS.volume = SoundValue / 10f;
			AS.pitch = pitch;
			AS.PlayOneShot (Sounds [st]);
		}

	}

	public static void PlayBGM(){
		if (BGMAS == null) {
			BGMAS = Instance.gameObject.AddComponent<AudioSource> ();
			BGMAS.clip = Sounds [SoundType.BGM];
			BGMAS.loop = true;
			BGMAS.Play ();
			CheckBGM ();
		}

	}
	public static void CloseBGM(){
		DestroyImmediate(BGMAS);
		BGMAS = null;
	}
	public static void CheckBGM(){
		if (BGMAS != null) {
			if (SoundState && MusicState && SoundValue > 0) {
				BGMAS.volume = SoundValue / 10f * 0.8f;
			}
			else {
				BGMAS.volume = 0;
			}
		
		}
	}
}
