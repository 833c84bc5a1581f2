/*
 * Central audio service that survives scene loads and is reached through the static Instance.
 * Music, the skid and beast-mode loops, and the end-game track each live on a child AudioSource
 * that is created on first use and reused afterwards. Effects go through Play2DSound, which
 * indexes the sounds list by eSounds value, spawns a throwaway source for each one-shot and caches
 * only looped ones in sound2D. Player settings are checked on each call and gate music and effects
 * separately, and the zombie and car-hit helpers draw from refillable bags so a clip doesn't
 * repeat until the others have played.
 */
using UnityEngine;
using System.Collections.Generic;
public class SoundManager : MonoBehaviour {
	public static SoundManager Instance;
	public AudioClip MenuMusic;
	public List<AudioClip> IngameMusic = new List<AudioClip>();
	
	public GameObject Sound2dSource;

	/// <summary>
	/// One slot per eSounds value; only looped sources are stored here, so stopSound and
	/// destroySounds reach only sounds started with loop set.
	/// </summary>
	AudioSource[] sound2D = new AudioSource[(int)eSounds.Count];
	/// <summary>
	/// Must be filled in eSounds order, because every lookup uses the enum value as the index.
	/// </summary>
	public List<AudioClip> sounds = new List<AudioClip>();

	AudioSource zombieAmbient;
	AudioSource weaponSource;
	AudioSource menuMusic,ingameMusic, endgameMusic;
	private float soundVolume = 1;
	private float musicVolume = 1;
	
	AudioSource carSkiddingLoop;
	AudioSource beastLoop;
	
	/// <summary>
	/// Count equals the number of real entries and sizes sound2D, so new sounds go before it and
	/// need a clip at the matching position in sounds.
	/// </summary>
	public enum eSounds{
		Ingame_Zombie01 = 0,
		Ingame_ZombieStiker,
		Ingame_CarHitCar,
		Ingame_CarHitZombie,
		Ingame_BloodSplat01,
		Ingame_BloodSplat02,
		Ingame_BloodSq,
		Ingame_Explosion,
		Ingame_ExplosionBig,
		Ingame_Helicopter,
		Ingame_MiniGun_Shoot,
		Ingame_Missile_Shoot,
		Menu_Button,
		Ingame_FlameThrower_Shoot,
		Ingame_ShotGun_Shoot,
		Ingame_MachineGun_Shoot,
		Ingame_Revive_Effect,
		Ingame_Coin,
		Ingame_Skid,
		Ingame_RepairKit,
		Ingame_Fuel,
		Ingame_AmmoPickUp,
		Ingame_NitroPickUp,
		Menu_Shot,
		Menu_Upgrade,
		Ingame_FallingPlane,
		Ingame_Truck_Horn,
		Ingame_Truck_Crash,
		Ingame_Car_Explosion,
		Ingame_Beast_Mode_On,
		Ingame_Beast_Mode_Loop,
		Ingame_Beast_Mode_Off,
		Ingame_Coin_Spin_Up,
		Ingame_Coin_Spin_Up_End,
		Ingame_Buy_Cash,
		Ingame_Zombie02,
		Ingame_Zombie03,
		Ingame_Revive_Counter,
		Ingame_Death_Music,
		Ingame_Combo_Alert,
		Ingame_Out_Of_Fuel,
		Ingame_Jumper_Hit,
		Ingame_CarHitCar2,
		Ingame_CarHitCar3,
		Ingame_Electric_Spark,
		Menu_Show_Metal_Popup,
		Ingame_Jumper_Hop,
		Ingame_Mission_Completed,
		Ingame_Mission_Completed2,
		Ingame_Jumper_Land,
		Ingame_Jumper_Pull,
		Ingame_Crown_Effect,
		Ingame_Meteor_Effect,
		Count
	}
	
	List<eSounds> ambients = new List<eSounds>();
	List<eSounds> carHitSounds = new List<eSounds>();
	
	/// <summary>
	/// Starts at 0.5, so the first zombie ambient plays about half a second after UpdateZombieSound
	/// starts being called.
	/// </summary>
	float soundTimer = 0.5f;

	private void Awake(){
		DontDestroyOnLoad(transform.gameObject);
		Instance = this;
	}
	
	void Start(){
	}
	
	public void PlayMusics( int appLevel)
	{
		// Scene index 1 is treated as the menu; every other loaded level switches to in-game
		// music.
		if(appLevel == 1)
		{
			//ingame ->menu
			StopIngameMusic();
			PlayMenuMusic();
		}else{
			// menu->ingame
			StopMenuMusic();
			PlayIngameMusic();
		}
	}

	void OnLevelWasLoaded(int level)
	{
		Debug.Log("LoadLevel" + level);
		PlayMusics(level);
	}

	public void PauseIngameMusic()
	{
		if( ingameMusic != null && ingameMusic.isPlaying )
		{ 
			ingameMusic.Pause();
		}
	}

	public void PlayMenuMusic()
	{
		if( !CGame.Instance.player.IsMusicEnabled ) return;

		// Falls back to a Resources clip when none was assigned in the Inspector.
		if( MenuMusic == null )
			MenuMusic = Resources.Load("menu_music", typeof(AudioClip) ) as AudioClip;
				
		if( menuMusic == null )
		{
			GameObject mObj = new GameObject("menuMusic");
			mObj.transform.parent = transform;
			menuMusic = mObj.AddComponent<AudioSource>();
			menuMusic.clip = MenuMusic;
			menuMusic.volume = musicVolume;
			menuMusic.loop = true;
		}
		// Repeated calls while the track is already playing don't restart it.
		if( menuMusic.isPlaying )
			return;
		
		menuMusic.Play();
	}
	
	public void PlayCarSkidding()
	{
		if( !CGame.Instance.player.IsVoiceEnabled ) return;
		
		if( carSkiddingLoop == null )
		{
			GameObject carSkid = new GameObject("carSkiddingLoop");
			carSkid.transform.parent = transform;
			carSkiddingLoop = carSkid.AddComponent<AudioSource>();
			carSkiddingLoop.clip = sounds[(int)eSounds.Ingame_Skid];
			carSkiddingLoop.volume = 1.0f;
			carSkiddingLoop.loop = true;
		}
		if(carSkiddingLoop.isPlaying) return;
		
		carSkiddingLoop.Play();
	}
	
	public void MuteCarSkidding(bool pause)
	{
		if(carSkiddingLoop != null)
		carSkiddingLoop.mute = pause;
	}
	

	public void refreshMusic()
	{
		if( !CGame.Instance.player.IsMusicEnabled )
			StopMenuMusic();
	}
	
	public void StopCarSkidding()
	{
		if( carSkiddingLoop == null || !carSkiddingLoop.isPlaying) return;
		carSkiddingLoop.Stop();
	}
	
	public void playBeastLoop()
	{
		if( !CGame.Instance.player.IsVoiceEnabled ) return;
		
		if( beastLoop == null )
		{
			GameObject beast = new GameObject("beastLoop");
			beast.transform.parent = transform;
			beastLoop = beast.AddComponent<AudioSource>();
			beastLoop.clip = sounds[(int)eSounds.Ingame_Beast_Mode_Loop];
			beastLoop.volume = 1.0f;
			beastLoop.loop = true;
		}
		
		if(beastLoop.isPlaying) return;
		
		beastLoop.Play();
	}


	
	public void stopBeastLoop()
	{
		if(beastLoop == null || !beastLoop.isPlaying) return;
		beastLoop.Stop();
	}
	
	public void PlayIngameMusic()
	{
		if( !CGame.Instance.player.IsMusicEnabled ) return;
		
		if( ingameMusic == null )
		{
			GameObject mObj = new GameObject("ingameMusic");
			mObj.transform.parent = transform;
			ingameMusic = mObj.AddComponent<AudioSource>();
			ingameMusic.volume = musicVolume;
			ingameMusic.loop = true;
		}
		
		if(ingameMusic.isPlaying) return;

		// A random track is chosen only when nothing is playing, so starting again after a stop
		// may change the song.
		int idx = Random.Range(0,IngameMusic.Count);
		if(idx >= 0)
		{
			ingameMusic.clip = IngameMusic[idx];
		}
		ingameMusic.Play();
	}
	
	public void StopMenuMusic()
	{
		if( menuMusic != null )
			menuMusic.Stop();
	}
	
	public void StopIngameMusic()
	{
		if(ingameMusic!=null) ingameMusic.Stop();
	}
	
	public void PauseIngameMusic(bool pause)
	{
		if( !CGame.Instance.player.IsMusicEnabled ) return;
		if(ingameMusic != null)
		{
			if(pause)
				ingameMusic.Pause();
			else ingameMusic.Play();
		}
	}
	
	public void playEndGameMusic(){
		if( !CGame.Instance.player.IsMusicEnabled ) return;
		
		if( endgameMusic == null ){
			GameObject mObj = new GameObject("endGameMusic");
			mObj.transform.parent = transform;
			endgameMusic = mObj.AddComponent<AudioSource>();
			endgameMusic.clip = sounds[(int)eSounds.Ingame_Death_Music];
			endgameMusic.volume = 1.0f;
			endgameMusic.loop = false;
			endgameMusic.Play();
		}else if(!endgameMusic.isPlaying)
			endgameMusic.Play();
		
	}
	
	public void stopEndGameMusic(){
		if(endgameMusic != null && endgameMusic.isPlaying)
			endgameMusic.Stop();
	}
	

	public void SetSoundVolume(float vol)
	{
		soundVolume = vol;
	}
	
	public void PlayWeaponSound( eSounds sound, Transform emitter, float vol = 0.5f, bool loop = false )
	{
		// A one-shot weapon sound replaces the previous weapon source outright; a looped request
		// keeps an existing source, so repeated looped calls leave the current one running instead
		// of stacking copies.
		if(weaponSource != null && !loop)
		{
			GameObject.Destroy( weaponSource.gameObject );
			weaponSource = null;
		}
		
		if( weaponSource == null )
		{
			weaponSource = Play2DSound(sound, emitter, vol, 1, loop);
		}
	}
	
	public void PlayRandomBloodSplat(Transform emitter)
	{
		int idx = (int)eSounds.Ingame_BloodSplat01;
		// Random.Range with ints excludes the upper bound, so this picks BloodSplat01,
		// BloodSplat02 or BloodSq, the three entries that follow in the enum.
		idx += Random.Range(0,3);
		Play2DSound((eSounds)idx, emitter,0.5f,1,false);
	}

	void PlayRandomZombieSound()
	{
		if(zombieAmbient==null||!zombieAmbient.isPlaying)
		{
			// Shuffle bag: refilled with the three zombie clips when empty and drained by one per
			// play, so each clip sounds once before any repeats.
			if(ambients.Count==0)
				ambients=new List<eSounds>{eSounds.Ingame_Zombie01,eSounds.Ingame_Zombie02,eSounds.Ingame_Zombie03};
			int idx=Random.Range(0,ambients.Count);
			int gotcha=(int)ambients[idx];
			ambients.RemoveAt(idx);
			GameObject aud=new GameObject();
			aud.name="zombieSfx";
			aud.transform.parent=transform;
			zombieAmbient=aud.AddComponent<AudioSource>();
			zombieAmbient.clip=sounds[gotcha];
			zombieAmbient.volume=soundVolume;
			zombieAmbient.loop=false;
			zombieAmbient.Play();
			// The temporary object is destroyed after the clip's length, after which zombieAmbient
			// compares equal to null and the next tick can start another.
			GameObject.Destroy(aud,sounds[gotcha].length);
		}
	}

	public void playCarHitSounds()
	{
		// Uses the same bag scheme as the zombie ambients, over the three car-hit clips.
		if(carHitSounds.Count==0)
			carHitSounds=new List<eSounds>{eSounds.Ingame_CarHitCar,eSounds.Ingame_CarHitCar2,eSounds.Ingame_CarHitCar3};
		int idx=Random.Range(0,carHitSounds.Count);
		eSounds gotcha=carHitSounds[idx];
		carHitSounds.RemoveAt(idx);
		PlaySound(gotcha);
	}

	public void PlayMenuButtonSound()
	{
		if(Gamelogic.GameMode() != null && Gamelogic.GameMode().vehicle != null)
		{
			Play2DSound(eSounds.Menu_Button, Gamelogic.GameMode().vehicle.transform);
		}
		else {
			Play2DSound(eSounds.Menu_Button, Instance.transform );
		}
	}

	public void playShowMetalPopupSound(){
		PlaySound(eSounds.Menu_Show_Metal_Popup);
	}

	public AudioSource PlaySound(eSounds idx, bool loop=false){
		return Play2DSound(idx,gameObject.transform,1f,1f,loop);
	}

	public AudioSource Play2DSound(eSounds idx, Transform emitter, float volume = 1, float pitch = 1, bool loop = false)
	{
		// Returns null when the player isn't set up or effects are off, so callers must tolerate a
		// null source.
		if( CGame.Instance.player == null ) return null;
		
		if( !CGame.Instance.player.IsVoiceEnabled ) return null;
		
		int i = (int)idx;
		AudioClip clip = sounds[i];
		AudioSource src = sound2D[i];
		GameObject go = null;

		// With no cached source, a new one is built at the emitter and parented to it so the sound
		// follows the emitter.
		if( src == null )
		{
			go = new GameObject("Audio: " + clip.name);
			go.transform.position = emitter.position;
			go.transform.parent = emitter;
			
			src = go.AddComponent<AudioSource>();
			src.clip = clip;

			// Only looping sources are remembered; a later call for the same sound reuses and
			// restarts that source.
			if(loop)
				sound2D[i] = src;
		}
		
		// Volume is recomputed on every play, so SetSoundVolume affects only sounds started after
		// it; for example, volume 0.5 with soundVolume 0.8 plays at 0.4.
		src.volume = volume * soundVolume;
		src.pitch = pitch;
		src.loop = loop;
		
		src.Play();
		
		// go is set only when a new object was made here, so a reused looping source is never
		// scheduled for destruction.
		if(!loop && go!=null)
			GameObject.Destroy(go, clip.length);

		return src;
	}
	
	public void stopSound(eSounds idx)
	{
		AudioSource src = sound2D[(int)idx];
		if( src != null && src.isPlaying)
			src.Stop();
	}
	
	public void UpdateZombieSound()
	{
		if( !CGame.Instance.player.IsVoiceEnabled ) return;
		
		// Meant to be called every frame: it counts down, and at zero it rolls a new 3 to 6 second
		// wait and tries an ambient, which is skipped if one is still playing.
		if(soundTimer<=0)
		{
			soundTimer=Random.Range(3f,6f);
			PlayRandomZombieSound();
		}else
			soundTimer-=Time.deltaTime;
	}
	
	//toggle sound on and off
	public void Mute(bool mute)
	{
		// Scales the global listener, silencing every source, music included, without stopping
		// any.
		AudioListener.volume = mute ? 0 : 1;
	}
	
	public void pauseSound(eSounds sound)
	{
		switch(sound)
		{
		case eSounds.Ingame_MiniGun_Shoot:
		case eSounds.Ingame_Missile_Shoot:
		case eSounds.Ingame_FlameThrower_Shoot:
		case eSounds.Ingame_ShotGun_Shoot:
		case eSounds.Ingame_MachineGun_Shoot:
			// Weapon sounds are not paused; clearing loop lets the current pass finish and then
			// stop.
			if(weaponSource!=null)weaponSource.loop=false;
			break;
		case eSounds.Ingame_Zombie01:
			if(zombieAmbient!=null)
			zombieAmbient.Pause();
			break;
		}
	}
	
	public void stopSounds()
	{
		if(weaponSource != null && weaponSource.isPlaying)
			weaponSource.Stop();
		if(zombieAmbient!=null && zombieAmbient.isPlaying)
			zombieAmbient.Stop();

		if(ingameMusic != null && ingameMusic.isPlaying)
			ingameMusic.Stop();
	}
	
	public void destroySounds()
	{
		// Destroys every cached looping source and clears its slot, so the next Play2DSound for
		// that sound builds a new one.
		for(int i=0; i<sound2D.Length;i++)
		{
			if(sound2D[i]!=null)
			{
				GameObject.Destroy(sound2D[i].gameObject);
				sound2D[i]=null;
			}
		}
	}
}
