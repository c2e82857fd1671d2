using System;
using UnityEngine;

/// <summary>
/// 사운드 매니저
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region Sound Settings

	public const int SOUND_CHANNEL = 12;
	public const int MAX_SAME_SOUND = 2;
	private const string FOLDER_SOUND_DIR = "Sound_TW/";

	/// <summary>
	/// These flags are static, so every SoundManager instance shares one on/off state.
	/// </summary>
	private static bool bBGM_ON = true;
	private static bool bSOUND_ON = true;
	private string strBGMFileName;

	private AudioSource audioBGM;
	private AudioSource audioLoop1;
	private AudioSource audioLoop2;
	/// <summary>
	/// Holds SOUND_CHANNEL slots that are reused; each slot's audioSource is filled in Awake, so
	/// effects must not be played before Awake runs.
	/// </summary>
	private soundSource[] arySoundSource = new soundSource[SOUND_CHANNEL];

	void Awake()
	{
		// BGM 컴포넌트 생성
		audioBGM = ( AudioSource )gameObject.AddComponent( typeof( AudioSource ));
		audioLoop1 = ( AudioSource )gameObject.AddComponent( typeof( AudioSource ));
		audioLoop2 = ( AudioSource )gameObject.AddComponent( typeof( AudioSource ));

		// Each effect slot gets its own AudioSource, so up to 12 one-shot effects can sound
		// together beside the BGM and the two loop sources.
		for( int i=0; i<arySoundSource.Length; i++ )
		{
			arySoundSource[i].m_Source = ( AudioSource )gameObject.AddComponent( typeof( AudioSource ));
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// The saved settings must be read before any play call checks the flags; until then both
		// default to on.
		CheckSoundOnOff();
		CheckBGMOnOff();
	}

	/// <summary>
	/// Sound On/Off 설정을 불러온다
	/// </summary>
	public void CheckSoundOnOff()
	{
		// With no saved key the sound is on; any stored value other than "ON" counts as off.
		if( PlayerPrefs.HasKey( "SOUND" )==false )
		{
			bSOUND_ON = true;
		}
		else
		{
			string str = PlayerPrefs.GetString( "SOUND" );
			if( str == "ON" ) bSOUND_ON = true;
			else bSOUND_ON = false;
		}
	}
	
	/// <summary>
	/// BGM On/Off 설정을 불러온다
	/// </summary>
	public void CheckBGMOnOff()
	{
		if( PlayerPrefs.HasKey( "BGM" )==false )
		{
			bBGM_ON = true;
		}
		else
		{
			string str = PlayerPrefs.GetString( "BGM" );
			if( str == "ON" ) bBGM_ON = true;
			else bBGM_ON = false;
		}
	}
	
	/// <summary>
	/// Sound On/Off 설정을 얻는다
	/// </summary>
	public bool GetSoundOnOff()
	{
		return bSOUND_ON;
	}
	
	/// <summary>
	/// BGM On/Off 설정을 얻는다
	/// </summary>
	public bool GetBGMOnOff()
	{
		return bBGM_ON;
	}
	
	/// <summary>
	/// Sound On/Off 를 설정한다.
	/// </summary>
	public void SetSoundOnOff( bool bOnOff )
	{
		bSOUND_ON = bOnOff;
		
		string str = "OFF";
		if( bSOUND_ON ) str = "ON";
		
		PlayerPrefs.SetString( "SOUND", str );
	}
	
	/// <summary>
	/// BGM On/Off 를 설정한다.
	/// </summary>
	public void SetBGMOnOff( bool bOnOff )
	{
		bBGM_ON = bOnOff;
		
		// Turning BGM on restarts the current clip with looping; turning it off stops it rather
		// than pausing, so playback resumes from the start.
		if( bBGM_ON==false ) 
		{
			StopBGM();
		}
		else 
		{
			PlayBGM( true );
		}
		
		string str = "OFF";
		if( bBGM_ON ) str = "ON";
		
		PlayerPrefs.SetString( "BGM", str );
	}
	
	#endregion

	#region BGM
	/// <summary>
	/// 재생중인 BGM 파일명을 얻는다
	/// </summary>
	/// <returns></returns>
	public string GetBGMFileName()
	{
		return strBGMFileName;
	}
	
	/// <summary>
	/// BGM 재생 여부 체크
	/// </summary>
	/// <returns></returns>
	public bool IsPlayingBGM()
	{
		if( audioBGM != null && audioBGM.isPlaying == true )
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// 리소스폴더에서 BGM을 재생한다
	/// </summary>
	public void PlayBGMInApp( string fileName, bool repeat, float volume=1.0f)
	{
		DataManager.DebugLog("play BGM in Resource : " + fileName);
		
		strBGMFileName = "BGM/"+fileName;
		
		AudioClip clip = ( AudioClip )Resources.Load( strBGMFileName );
		audioBGM.clip = clip;
		audioBGM.loop = repeat;
		audioBGM.volume = volume;
		
		// The clip, loop and volume are set even while BGM is off, so a later PlayBGM(true) from
		// SetBGMOnOff plays this clip.
		if(bBGM_ON==false) return;
		
		audioBGM.Play();
	}
	
	/// <summary>
	/// 리소스 번들에서 BGM을 재생한다
	/// </summary>
	public void PlayBGMInResource( string fileName, bool repeat, float volume=1.0f )
	{
		DataManager.DebugLog("play BGM in Resource : " + fileName);
		
		strBGMFileName = "BGM/" + fileName;

		// Only the last path segment is used as the bundle asset name, e.g. "BGM/town/field" loads
		// "field".
		string[] splitPath = strBGMFileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];

		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleBGM.Load(LastName);
		audioBGM.clip = clip;
		audioBGM.loop = repeat;
		audioBGM.volume = volume;
		
		if(bBGM_ON==false) return;
		
		audioBGM.Play();
	}

	/// <summary>
	/// 리소스 번들에서 BGM을 불러오기만 한다.
	/// </summary>
	public void LoadBGMInResource( string fileName )
	{
		// Loads the clip without playing it and keeps the earlier loop and volume settings.
		strBGMFileName = "BGM/"+fileName;

		string[] splitPath = strBGMFileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleBGM.Load(LastName);
		audioBGM.clip = clip;
		
		DataManager.DebugLog("Load BGM in Resource: " + strBGMFileName);
	}

	/// <summary>
	/// 음악의 Pitch를 설정한다
	/// </summary>
	public void SetMusicPitch( float fPitch ) {
		audioBGM.pitch = fPitch;
	}
	
	/// <summary>
	/// 음악의 Pitch를 얻는다
	/// </summary>
	public float GetMusicPitch() {
		return audioBGM.pitch;
	}

	/// <summary>
	/// 배경음악을 재생한다
	/// </summary>
	public void PlayBGM( bool repeat )
	{
		DataManager.DebugLog("Play BGM");
		
		// Loop is set after Play, so it counts for the current playback too.
		if(bBGM_ON)
			audioBGM.Play();
		
		audioBGM.loop = repeat;
	}

	/// <summary>
	/// 배경음악 Loop1을 정지한다
	/// </summary>
	public void StopLoop1Sound()
	{
		if( audioLoop1 != null ) audioLoop1.Stop();
	}

	/// <summary>
	/// 배경음악 Loop2을 정지한다
	/// </summary>
	public void StopLoop2Sound()
	{
		if( audioLoop2 != null ) audioLoop2.Stop();
	}

	/// <summary>
	/// 배경음악을 정지한다
	/// </summary>
	public void StopBGM()
	{
		DataManager.DebugLog("Stop BGM");
		
		if( audioBGM != null ) audioBGM.Stop();
	}
	
	/// <summary>
	/// 배경음악을 일시적으로 멈춘다.
	/// </summary>
	public void PauseBGM()
	{
		DataManager.DebugLog("Pause BGM");
		
		if( audioBGM != null ) audioBGM.Pause();
	}
	/// <summary>
	/// TimeSamples, SetTimeSamples and Frequency work in samples; seconds equal samples divided by
	/// frequency, e.g. 88200 at 44100 Hz is 2 seconds.
	/// </summary>
	public int TimeSamples()
	{
		return audioBGM.timeSamples;
	}
	public float GetLength()
	{
		return audioBGM.clip.length;
	}
	public void SetTimeSamples( int ab )
	{
		audioBGM.timeSamples = ab;
	}
	public float Frequency()
	{
		return audioBGM.clip.frequency;
	}
	#endregion
	
	#region SE
	/// <summary>
	/// 비어있는 채널 검색하기
	/// </summary>
	/// <returns></returns>
	protected int GetEmptySoundChannel()
	{
		for( int i=0; i<SOUND_CHANNEL; i++ )
		{
			// A slot is free only when it is not looping and its clip has ended by
			// MainController.fCurTime; looping slots stay taken until StopSoundSource or
			// SoundAllStop clears loop.
			if( arySoundSource[i].m_Source.loop == false && MainController.curTime > arySoundSource[i].fStartTime + arySoundSource[i].fTime )
				return i;
		}
		
		// -1 means every channel is busy, and callers then play nothing.
		return -1;
	}
	
	/// <summary>
	/// 같은 사운드 채널 수 검색하기
	/// </summary>
	/// <returns></returns>
	protected int GetSameSoundChannel( string fileName )
	{
		int count = 0;
		
		for( int i=0; i<SOUND_CHANNEL; i++ )
		{
			// Only copies still inside their play time are counted, matched by the full fileName
			// passed in.
			if( fileName == arySoundSource[i].m_Name && MainController.curTime < arySoundSource[i].fStartTime + arySoundSource[i].fTime )
				count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// 소스를 받으면 그 사운드를 정지시킨다
	/// </summary>
	public void StopSoundSource( soundSource src )
	{
		// soundSource is copied by value, so a default one from a failed play has a null
		// audioSource and is skipped here.
		if( src.m_Source != null )
		{
			src.m_Source.Stop();
			src.m_Source.loop = false;
		}
	}
	
	/// <summary>
	/// 리소스폴더의 효과음 재생
	/// </summary>
	public void PlaySoundInApp( string fileName, float volume=1.0f )
	{
		string filePath = FOLDER_SOUND_DIR + fileName;
		AudioClip clip = ( AudioClip )Resources.Load( filePath );
		
		if( clip == null )
			return;
					
		if( bSOUND_ON )
		{
			// 같은 사운드 최대중첩 개수 체크
			int count = GetSameSoundChannel( fileName );
			// The check is strictly greater than, so a play is refused only once three copies are
			// sounding, and a fourth copy can start.
			if( count > MAX_SAME_SOUND ) 
				return;
					
			// 비어있는 사운드 채널 검색
			int channel = GetEmptySoundChannel();
			
			if( channel >= 0 && channel < SOUND_CHANNEL )
			{
				arySoundSource[channel].m_Name = fileName;
				arySoundSource[channel].m_Source.clip = clip;
				// fTime and fStartTime together mark when the slot becomes free again.
				arySoundSource[channel].fTime = clip.length;
				arySoundSource[channel].m_Source.loop = false;
				arySoundSource[channel].m_Source.volume = volume;
				arySoundSource[channel].fStartTime = MainController.curTime;
				arySoundSource[channel].m_Source.Play();
			}
		}
	}

	/// <summary>
	/// 리소스 번들에서 효과음 불러오기
	/// </summary>
	public void LoadSoundInResource( string fileName )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		// The clip is loaded and thrown away; nothing is stored or played.
		AudioClip clip = ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
	}
	
	/// <summary>
	/// 리소스 번들에서 효과음을 재생한다
	/// </summary>
	public void PlaySoundInResource( string fileName, float volume=1.0f )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		
		if( clip == null ) return;
		
		if( bSOUND_ON )
		{
			// 같은 사운드 최대중첩 개수 체크
			int count = GetSameSoundChannel( fileName );
			if( count > MAX_SAME_SOUND ) 
				return;

			// 비어있는 사운드 채널 검색
			int channel = GetEmptySoundChannel();				
			if( channel >= 0 && channel < SOUND_CHANNEL )
			{
				arySoundSource[channel].m_Name = fileName;
				arySoundSource[channel].m_Source.clip = clip;
				arySoundSource[channel].fTime = clip.length;
				arySoundSource[channel].m_Source.loop = false;
				arySoundSource[channel].m_Source.volume = volume;
				arySoundSource[channel].fStartTime = MainController.curTime;
				arySoundSource[channel].m_Source.Play();
			}
		}
	}
	
	public void SoundAllStop( ) {
		for( int i=0; i<SOUND_CHANNEL; i++ )
		{
			if( arySoundSource[i].m_Source == null )	continue;
			
			arySoundSource[i].m_Source.Stop();
			arySoundSource[i].m_Source.loop = false;
		}		
	}
	
	/// <summary>
	/// 리소스 번들에서 효과음을 재생한다
	/// </summary>
	public float PlaySoundInResourceGetLength( string fileName, float volume=1.0f )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		
		if( clip == null ) return 0;
		
		if( bSOUND_ON )
		{
			// 같은 사운드 최대중첩 개수 체크
			int count = GetSameSoundChannel( fileName );
			if( count > MAX_SAME_SOUND ) 
				return 0;
					
			// 비어있는 사운드 채널 검색
			int channel = GetEmptySoundChannel();
			
			if( channel >= 0 && channel < SOUND_CHANNEL )
			{
				arySoundSource[channel].m_Name = fileName;
				arySoundSource[channel].m_Source.clip = clip;
				arySoundSource[channel].fTime = clip.length;
				arySoundSource[channel].m_Source.loop = false;
				arySoundSource[channel].m_Source.volume = volume;
				arySoundSource[channel].fStartTime = MainController.curTime;
				arySoundSource[channel].m_Source.Play();
				// Returns the clip length in seconds only when a channel was found; every other
				// path returns 0.
				return clip.length;
			}
				
		}
		return 0;
	}
	
	/// <summary>
	/// 리소스 번들에서 효과음을 딜레이를 주고 재생한다
	/// </summary>
	public void PlaySoundInResourceWithDelay( string fileName, float volume=1.0f, float delay=0.0f)
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		
		if( clip == null ) return;
		
		if( bSOUND_ON )
		{
			// 같은 사운드 최대중첩 개수 체크
			int count = GetSameSoundChannel( fileName );
			if( count > MAX_SAME_SOUND ) 
				return;

			// 비어있는 사운드 채널 검색
			int channel = GetEmptySoundChannel();			

			if( channel >= 0 && channel < SOUND_CHANNEL )
			{
				arySoundSource[channel].m_Name = fileName;
				arySoundSource[channel].m_Source.clip = clip;
				// The free time does not include delay, so the slot may look free again before a
				// long delayed sound ends.
				arySoundSource[channel].fTime = clip.length;
				arySoundSource[channel].m_Source.loop = false;
				arySoundSource[channel].m_Source.volume = volume;
				arySoundSource[channel].fStartTime = MainController.curTime;
				arySoundSource[channel].m_Source.PlayDelayed(delay);
			}
		}
	}
	

	/// <summary>
	///  리소스 번들에서 효과음을 재생후 소스 리턴한다
	/// </summary>
	public soundSource PlaySoundInResourceLoop( string fileName, float volume=1.0f )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		
		if( clip == null ) return default( soundSource );
		
		if( bSOUND_ON )
		{
			// 같은 사운드 최대중첩 개수 체크
			int count = GetSameSoundChannel( fileName );
			if( count > MAX_SAME_SOUND ) 
				return default( soundSource );
			
			// 비어있는 사운드 채널 검색
			int channel = GetEmptySoundChannel();
			
			if( channel >= 0 && channel < SOUND_CHANNEL )
			{
				// fStartTime is left as it was, so the slot counts as busy through its loop flag
				// only.
				arySoundSource[channel].m_Name = fileName;
				arySoundSource[channel].m_Source.clip = clip;
				arySoundSource[channel].fTime = clip.length;
				arySoundSource[channel].m_Source.loop = true;
				arySoundSource[channel].m_Source.volume = volume;
				arySoundSource[channel].m_Source.Play();
				// The returned copy shares its AudioSource with the slot, so passing it to
				// StopSoundSource frees that channel.
				return arySoundSource[channel];
			}
		}
		return default( soundSource );
	}
	
	/// <summary>
	/// 리소스 번들에서 효과음 Loop1 재생
	/// </summary>
	public void PlayLoop1SoundInResource( string fileName, bool repeat = true )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		audioLoop1.clip = clip;
		audioLoop1.loop = repeat;

		// The loop sources obey the sound setting, not the BGM setting.
		if(bSOUND_ON==false) return;
		
		audioLoop1.Play();
	}
	
	/// <summary>
	/// 리소스 번들에서 효과음 Loop2 재생
	/// </summary>
	public void PlayLoop2SoundInResource( string fileName, bool repeat = true )
	{
		string[] splitPath = fileName.Split(new char[] { '/' });
		string LastName = splitPath[splitPath.Length - 1];
		AudioClip clip= ( AudioClip ) MainController.dataMgr.bundleSound.Load(LastName);
		audioLoop2.clip = clip;
		audioLoop2.loop = repeat;
		
		if(bSOUND_ON==false) return;
		
		audioLoop2.Play();
	}
	#endregion
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
