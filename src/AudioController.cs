/*
 * Static audio hub that keeps lists of the AudioSources started as sound streams or as music, so
 * that their volume, mute state and pause can be changed together. Init restores the switches and
 * volumes from PlayerPrefs and must run before any Play or Set call, as it creates the lists. Each
 * setter saves its new value in PlayerPrefs, and the volume applied to a source is the stored
 * volume times 1 or 0 for that channel's switch.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AudioController
{
	/// <summary>
	/// Sources are added when played and removed only by StopStream, StopMusic or Release; one that
	/// ends on its own stays listed.
	/// </summary>
	static List<AudioSource> streams;
	static List<AudioSource> musics;

	static bool sounds_enabled = true;
	static bool music_enabled = true;

	static float sounds_volume = 1.0f;
	static float music_volume = 1.0f;


	public static void Init()
	{
        if ( PlayerPrefs.HasKey( "music_enabled" ) )
            music_enabled = PlayerPrefs.GetInt( "music_enabled" ) == 1;
        if ( PlayerPrefs.HasKey( "sounds_enabled" ) )
            sounds_enabled = PlayerPrefs.GetInt( "sounds_enabled" ) == 1;

        if ( PlayerPrefs.HasKey( "music_volume" ) )
            music_volume = PlayerPrefs.GetFloat( "music_volume" );
        if ( PlayerPrefs.HasKey( "sounds_volume" ) )
            sounds_volume = PlayerPrefs.GetFloat( "sounds_volume" );

		// Calling Init again replaces the lists, so sources registered before are no longer
		// reached by volume or pause calls.
		streams = new List<AudioSource>();
		musics = new List<AudioSource>();
	}

	public static void Release()
	{
		ReleaseSources( streams );
		ReleaseSources( musics );
	}

	/// <summary>
	/// Stops each source and empties the list; the list itself remains, so playing after Release
	/// needs no new Init.
	/// </summary>
	static void ReleaseSources( List<AudioSource> sources )
	{
		foreach( AudioSource _as in sources )
			_as.Stop();
		sources.Clear();
	}


	public static bool IsSoundsEnabled()
	{
		return sounds_enabled;
	}

	public static bool IsMusicEnabled()
	{
		return music_enabled;
	}

	/// <summary>
	/// Reapplies the stored volume through SetSoundsVolume: with volume 0.8, disabling sets every
	/// stream to 0.8*0 = 0 and enabling sets them back to 0.8.
	/// </summary>
	public static void EnableSounds( bool enable )
	{
		sounds_enabled = enable;
		SetSoundsVolume( sounds_volume );
        PlayerPrefs.SetInt( "sounds_enabled", enable ? 1 : 0 );
	}

	public static void EnableMusic( bool enable )
	{
		music_enabled = enable;
		SetMusicVolume( music_volume );
        PlayerPrefs.SetInt( "music_enabled", enable ? 1 : 0 );
	}


	public static void SetSoundsVolume( float volume = 1.0f )
	{
		// The raw volume is saved even while muted, so re-enabling restores it rather than 0.
		sounds_volume = volume;
        SetVolume( streams, sounds_volume * ( sounds_enabled ? 1 : 0 ) );
        PlayerPrefs.SetFloat( "sounds_volume", volume );
	}

	public static void SetMusicVolume( float volume = 1.0f )
	{
		music_volume = volume;
        SetVolume( musics, music_volume * ( music_enabled ? 1 : 0 ) );
        PlayerPrefs.SetFloat( "music_volume", volume );
	}


    /// <summary>
    /// Unpausing resumes only paused sources, so a stream that has played to its end stays stopped.
    /// A disabled channel resumes too, muted, so that enabling it later is heard.
    /// </summary>
    static void PauseSources( List<AudioSource> sources, bool pause )
    {
        foreach ( AudioSource _as in sources )
        {
            if ( pause )
                _as.Pause();
            else
                _as.UnPause();
        }
    }

	public static void PauseStreams( bool pause )
	{
        PauseSources( streams, pause );
	}

	public static void PauseMusics( bool pause )
	{
        PauseSources( musics, pause );
	}

	public static void Pause( bool pause )
	{
		PauseStreams( pause );
		PauseMusics( pause );
	}


    static void SetVolume( List<AudioSource> sources, float volume )
    {
        foreach ( AudioSource _as in sources )
            _as.volume = volume;
    }


    /// <summary>
    /// Skipping duplicates keeps a stream that is played again from appearing twice in the list.
    /// </summary>
    static void AddStream( AudioSource stream )
    {
        if ( !ExistsStream( stream ) )
            streams.Add( stream );
    }

    static bool ExistsStream( AudioSource stream )
    {
        return ( streams.Contains( stream ) );
    }

    static void RemoveStream( AudioSource stream )
    {
        if ( ExistsStream( stream ) )
            streams.Remove( stream );
    }

	public static void PlayStream( AudioSource stream, AudioClip clip = null, bool loop = false )
	{
		if ( clip != null )
			stream.clip = clip;

		stream.loop = loop;
		// Volume is set before Play so a muted channel starts silent.
		stream.volume = sounds_volume * ( sounds_enabled ? 1 : 0 );
        stream.Play();

		AddStream( stream );
	}

	/// <summary>
	/// Pausing leaves the source registered, so a global unpause resumes it.
	/// </summary>
	public static void PauseStream( AudioSource stream )
	{
		stream.Pause();
	}

	public static void StopStream( AudioSource stream )
	{
		stream.Stop();
        RemoveStream( stream );
	}


    static void AddMusic( AudioSource music )
    {
        if ( !ExistsMusic( music ) )
            musics.Add( music );
    }

    static bool ExistsMusic( AudioSource music )
    {
        return ( musics.Contains( music ) );
    }

    static void RemoveMusic( AudioSource music )
    {
        if ( ExistsMusic( music ) )
            musics.Remove( music );
    }

	public static void PlayMusic( AudioSource music, AudioClip clip = null, bool loop = true )
	{
		if ( clip != null )
			music.clip = clip;

		music.volume = music_volume * ( music_enabled ? 1 : 0 );
		music.loop = loop;

		music.Play();
        AddMusic( music );
	}

	public static void PauseMusic( AudioSource music )
	{
		music.Pause();
	}

	public static void StopMusic( AudioSource music )
	{
		music.Stop();
        RemoveMusic( music );
	}


	/// <summary>
	/// PlayClipAtPoint uses its own temporary source, which is not listed, so later volume, mute
	/// and pause calls don't reach it; a disabled channel plays nothing, and the default point is
	/// the origin.
	/// </summary>
	public static void PlaySound( AudioClip clip, Vector3 point = default( Vector3 ) )
	{
		if ( sounds_enabled )
            AudioSource.PlayClipAtPoint( clip, point, sounds_volume );
	}
}
