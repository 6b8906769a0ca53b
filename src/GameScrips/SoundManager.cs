/*
 * Keeps a persistent singleton whose AudioSource components act as numbered tracks: track 0 plays
 * BGM and higher indices play effects. Play methods look clips up by name in a table filled
 * through Init or Add, so a clip must be loaded before SePlay or BgmPlay can find it.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	private static SoundManager s_Instance			= null;
	
	/// <summary>
	/// Creates the manager from Resources "Prefab/prefSM" on first use and collects its
	/// AudioSources.
	/// </summary>
	public static SoundManager getInstance(){
		if( s_Instance == null ){
			GameObject obj =
				(GameObject)Instantiate(Resources.Load("Prefab/prefSM"));
			s_Instance = obj.GetComponent<SoundManager>();
			if( s_Instance == null ){
				Debug.LogError("SoundManager getInstance() is null");
			}else {
				s_Instance.CommonInit();
			}
		}
		return s_Instance;
	}

	private AudioSource[] m_Tracks;
	
	
	private Hashtable m_Clips = new Hashtable();
	
	// Dont Destroy Check
	public bool dontDestroy = true;


	private void Awake(){
		 if( s_Instance == null ){
			s_Instance = this;
			CommonInit();
		}
 
		// Persistence follows this object's dontDestroy flag, but it is applied to the singleton.
		if( dontDestroy ){
			DontDestroyOnLoad( s_Instance );
		}
	}
	
	// 音を再生したり止めたり(キレイにポーズ)
	private void OnApplicationPause (bool pauseStatus)
	{
		// Sounds are stopped rather than paused, and nothing restarts them when the app resumes.
		if(pauseStatus){		// ポーズ処理
			StopAll();	// 停止。
		}
		else {
		}
	}
	
	private void CommonInit(){
		// Track numbers follow the order of the AudioSource components on the GameObject.
		m_Tracks = GetComponents<AudioSource>();
	}
	private void Start () {
	}
	
	private void Update () {
	}

	public void Init( AssetBundle p_Bundle, String[] p_SoundList, bool p_Append )
	{
		// Without p_Append the table is cleared first. Clips come from Resources "Audio/"+name or
		// from the bundle by name; names that fail to load are skipped, and a duplicate name keeps
		// the last clip.
		if(!p_Append)
		{
			m_Clips.Clear();
		}
		
		if(p_Bundle == null)
		{
			foreach(string l_Name in p_SoundList)
			{
				AudioClip l_Clip = (AudioClip)Resources.Load("Audio/"+l_Name, typeof(AudioClip));
				if( l_Clip != null )
				{
					m_Clips[ l_Name ] = l_Clip;
				}
			}
		}
		else
		{
			foreach(string l_Name in p_SoundList)
			{
				AudioClip l_Clip = (AudioClip)p_Bundle.Load( l_Name, typeof( AudioClip ) );
				if( l_Clip != null )
				{
					m_Clips[ l_Name ] = l_Clip;
					Debug.Log("AudioCLip Loaded "+l_Name);
				}
			}
		}
	}
	
	public void Remove( String[] p_SoundList )
	{
		foreach(string l_Name in p_SoundList)
		{
			if( m_Clips.ContainsKey( l_Name ) )
			{
				m_Clips.Remove( l_Name );
			}
		}
	}
		
	public void Add( string sound )
	{
		// Unlike Init, the path is used as given, with no "Audio/" prefix, and it also serves as
		// the lookup key.
		AudioClip l_Clip = (AudioClip)Resources.Load( sound, typeof( AudioClip ) );
		if( l_Clip != null )
		{
			m_Clips[ sound ] = l_Clip;
		}
	}
	
	public void Remove( String sound )
	{
		if( m_Clips.ContainsKey( sound ) )
		{
			m_Clips.Remove( sound );
		}
	}
	
	public void StopAll()
	{
		BgmStop();
		// Starts at 1 because BgmStop already handles track 0.
		for(int i=1; i<m_Tracks.Length; i++){
			if(m_Tracks[i] != null){
				SeStop (i);
			}
		}
	}
	
	//************************************************ 
	//*** 非公開メソッド
	//************************************************ 
	private AudioClip AudioClipGet( String p_Name )
	{
		if( m_Clips.ContainsKey( p_Name ) )
		{
			return (AudioClip)m_Clips[p_Name];
		}
		
		return null;
	}
		
	public void SePlay(int p_nTrackNo, String p_Name ){
		// The track's clip is replaced even when the name is unknown; in that case the error is
		// logged and nothing plays.
		m_Tracks[p_nTrackNo].clip = AudioClipGet( p_Name );
		if(m_Tracks[p_nTrackNo].clip == null){
			Debug.LogError("SePlay Error. AUdioCLip is null :"+p_Name);
			return;
		}
		m_Tracks[p_nTrackNo].Play();
	}

	public void SeStop(int p_nTrackNo ){
		if(m_Tracks[p_nTrackNo] != null){
			m_Tracks[p_nTrackNo].Stop();
		}
	}

	public void BgmPlay( String p_Name ){
		BgmPlay( p_Name, true );
	}

	public void BgmPlay( String p_Name, bool p_Loop ){
		m_Tracks[0].clip = AudioClipGet( p_Name );
		if(m_Tracks[0].clip == null){
			Debug.LogError("BgmPlay Error. AudioCLip is null:"+p_Name);
			return;
		}
		
		m_Tracks[0].loop = p_Loop;
		
		// Play is called only when track 0 is idle.
		if(!m_Tracks[0].isPlaying)
			m_Tracks[0].Play();
	}

	public void BgmStop( ){
		if(m_Tracks[0] != null){
			m_Tracks[0].Stop();
		}
	}

}
