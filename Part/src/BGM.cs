/*
 * Plays a rotating eight-track background music playlist on an object that survives scene loads,
 * alongside a separate ambience source. On Awake, GetMusic picks the clip for the index saved in
 * the "M" pref and stores the following index. FadeIn is public and is otherwise started by
 * TurnOn. It starts the ambience and, unless the "GameMusic" pref is 2, plays the music and ramps
 * its volume up. When that clip ends, FadeIn hands over to Switch, which cycles through the
 * tracks. TurnOff sets dontPlay, which ends the fade-in and Switch loops and starts the fade-out.
 */
using UnityEngine;

using System.Collections;

public class BGM : MonoBehaviour {
	
	//////////////////////////////
	//Music Tracks
	/////////////////////////////		
	public AudioClip bg1;
	public AudioClip bg2;
	public AudioClip bg3;
	public AudioClip bg4;
	public AudioClip bg5;
	public AudioClip bg6;
	public AudioClip bg7;
	public AudioClip bg8;
	
	/////////////////////////////////////////////
	//Private Variables
	/////////////////////////////////////////////
	private float _volume						=	.75f;
	
	/// <summary>
	/// When paused is true, Switch starts no new clip even if the current one has stopped.
	/// </summary>
	public AudioPaused audPaused;
	private AudioSource aud;
	private AudioClip onClip;
	private Transform t;
	private float waitTime;
	private bool dontPlay;
	
	public AudioSource ambience;
	
	void Awake(){
		t									=	transform;
		aud									=	audio;
		
		DontDestroyOnLoad(t);
		GetMusic();
	}

	void GetMusic(){
		// Values outside 0 to 7 match no branch, so onClip stays unset and "M" is not advanced.
		int pick							=	PlayerPrefs.GetInt("M", 0);
		
		//Set Current Clip
		if(pick 						== 	0){
			// Example: a saved 0 plays bg1 now and stores 1, so a later GetMusic call starts on
			// bg2.
			onClip							=	bg1;
			
			//Set Next Clip
			PlayerPrefs.SetInt("M", 1);
		}
		
		else if(pick 					== 	1){
			onClip							=	bg2;
			
			PlayerPrefs.SetInt("M", 2);
		}
		
		else if(pick 					== 	2){
			onClip							=	bg3;
			
			PlayerPrefs.SetInt("M", 3);
		}

		else if(pick 					== 	3){
			onClip							=	bg4;
			
			PlayerPrefs.SetInt("M", 4);
		}

		else if(pick 					== 	4){
			onClip							=	bg5;
			
			PlayerPrefs.SetInt("M", 5);
		}

		else if(pick 					== 	5){
			onClip							=	bg6;
			
			PlayerPrefs.SetInt("M", 6);
		}

		else if(pick 					== 	6){
			onClip							=	bg7;
			
			PlayerPrefs.SetInt("M", 7);
		}

		else if(pick 					== 	7){
			onClip							=	bg8;
			
			// After the eighth track the index wraps back to 0.
			PlayerPrefs.SetInt("M", 0);
		}
		
		aud.clip							=	onClip;
		// Starts quiet so FadeIn has a range to ramp through.
		aud.volume							=	.2f;
	}
	
	public	IEnumerator FadeIn(){
		// Ambience is started before the GameMusic check, so it plays even when music is turned
		// off.
		StartCoroutine(PlayAmbience());
		int gameMusic = PlayerPrefs.GetInt("GameMusic", 0);
		// A value of 2 (stored by TurnOff) ends here without playing; 0 and 1 fall through to
		// playback.
		switch(gameMusic){
		case 0: break;
		case 1:break;
		case 2: yield break;
		}
		
		yield return new WaitForSeconds(.2f);
		aud.Play();

		// TurnOff setting dontPlay cuts the ramp short.
		while(aud.volume					<	_volume && dontPlay == false){			
			aud.volume						+=	.01f;
			yield return null;
		}
		
		while(aud.isPlaying) yield return new WaitForSeconds(.5f);
		StartCoroutine(Switch());
	}
	
	IEnumerator PlayAmbience(){
		yield return new WaitForSeconds(.2f);
		ambience.Play();
		while(ambience.volume < .35f){
			ambience.volume += .01f;
			yield return null;
		}
	}
	
	IEnumerator FadeOut(){
		// Drops .1 per frame, so from .75 it takes about 8 frames; TurnOn clearing dontPlay stops
		// it early.
		while(aud.volume 					>	0 && dontPlay == true){			
			aud.volume						-=	.1f;
			yield return null;
		}
		aud.Pause();
	}
	
	IEnumerator Switch(){
		while(dontPlay == false){
			// Unlike GetMusic, this stores the index of the clip now starting (bg2 stores 1), not
			// the next one.
			if(aud.isPlaying == false && audPaused.paused == false){
				if(aud.clip == bg1){
					aud.clip				=	bg2;
					PlayerPrefs.SetInt("M", 1);
				}
				
				else if(aud.clip == bg2){
					aud.clip				=	bg3;
					PlayerPrefs.SetInt("M", 2);
				}
				
				else if(aud.clip == bg3){
					aud.clip				=	bg4;
					PlayerPrefs.SetInt("M", 3);
				}

				else if(aud.clip == bg4){
					aud.clip				=	bg5;
					PlayerPrefs.SetInt("M", 4);
				}
				
				else if(aud.clip == bg5){
					aud.clip				=	bg6;
					PlayerPrefs.SetInt("M", 5);
				}
				
				else if(aud.clip == bg6){
					aud.clip				=	bg7;
					PlayerPrefs.SetInt("M", 6);
				}

				else if(aud.clip == bg7){
					aud.clip				=	bg8;
					PlayerPrefs.SetInt("M", 7);
				}
				
				else if(aud.clip == bg8){
					aud.clip				=	bg1;
					PlayerPrefs.SetInt("M", 0);
				}
				// Sleeps through the whole clip plus half a second; a 120 s clip gives 120.5 s.
				// Before the first switch waitTime is 0, so the loop rechecks every frame.
				waitTime					=	aud.clip.length + .5f;
				aud.Play();
			}
			
			yield return new WaitForSeconds(waitTime);
		}
	}
	
	public void TurnOff(){
		dontPlay							=	true; //Stops our Fade In
		StartCoroutine(FadeOut());
		// Makes later FadeIn calls skip the music until TurnOn stores 1.
		PlayerPrefs.SetInt("GameMusic", 2);
	}
	
	public void TurnOn(){
		PlayerPrefs.SetInt("GameMusic", 1);
		// Must be cleared before FadeIn starts, or its ramp and the Switch loop would exit at
		// once.
		dontPlay							=	false;
		StartCoroutine(FadeIn());
	}
	
}
