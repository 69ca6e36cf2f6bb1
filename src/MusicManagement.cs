/*
 * Persistent music player that keeps one AudioSource and switches its clip on request. The first
 * instance survives scene loads, and any later copy destroys its own GameObject in Awake. MUpdate
 * chains non-looping tracks in the cycle head, makeit, breaktru, numb, head, advancing only once
 * the clip has stopped and a 10-second countdown has run out. The play methods choose a clip and,
 * except for intro and outro, reset that countdown. The nomusic flag blocks automatic playback and
 * the play calls, but pause and stop ignore it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManagement : MonoBehaviour {
  public static MusicManagement Instance { get; private set; }

	/// <summary>
	/// Seconds that must pass after a play call before MUpdate may advance the cycle.
	/// </summary>
	private const float WAITTIME = 10;

  private AudioSource audio;
  private float musicvolume;

  public AudioClip numb;
  public AudioClip newtom;
  public AudioClip head;
  public AudioClip makeit;
  public AudioClip breaktru;

  public AudioClip intro;
  public AudioClip outro;

	private float waitforit = WAITTIME;

	void Awake() {
    if(Instance != null) { 
      Destroy(gameObject);
      return;
    }
		Instance = this;
    audio = gameObject.GetComponent<AudioSource>();
    musicvolume = 0.75f;
    // Looping starts on, so the clip assigned in the scene repeats until a play method turns
    // looping off.
    audio.volume = musicvolume;
    audio.loop = true;

		DontDestroyOnLoad(gameObject);
	}

  private void Start() {
    if(!Globals.Instance.nomusic) {
      playMusic();
    }
  }

	public void MUpdate() {
    if(!Globals.Instance.nomusic) {
      if(audio != null) {
				// The countdown drops on every frame the condition fails, including while a track
				// plays, so a track longer than 10 s is followed straight after it ends. newtom,
				// intro and outro are not in the cycle, so nothing follows them.
				if(waitforit < 0 && !audio.isPlaying){
					waitforit = WAITTIME;
					if(audio.clip == head) {
						audio.clip = makeit;
						audio.Play();
					}
					else if(audio.clip == makeit) {
            audio.clip = breaktru;
            audio.Play();
          }
					else if(audio.clip == breaktru) {
						audio.clip = numb;
						audio.Play();
					}
					else if(audio.clip == numb) {
						audio.clip = head;
						audio.Play();
					}
				} else {
					waitforit -= Time.deltaTime;
				}
      }
    }
  }

  public void setVolume(float volume) {
    musicvolume = volume;
    audio.volume = musicvolume;
  }

	/// <summary>
	/// Switching clips turns looping off so MUpdate can chain to the next track; calling this for
	/// the clip already loaded only restarts it if it has stopped.
	/// </summary>
	public void playNumb() {
    if(audio != null) {
      if(audio.clip != numb) {
				audio.loop = false;
        if(audio.isPlaying) { audio.Stop(); }
        audio.clip = numb;
      }
      if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
			waitforit = WAITTIME;
    }
	}

	public void playMakeit() {
    if(audio != null) {
      if(audio.clip != makeit) {
				audio.loop = false;
				if(audio.isPlaying) { audio.Stop(); }
        audio.clip = makeit;
      }
      if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
			waitforit = WAITTIME;
    }
	}

	public void playHead() {
    if(audio != null) {
			if(audio.clip != head) {
				audio.loop = false;
				if(audio.isPlaying) { audio.Stop(); }
        audio.clip = head;
      }
      if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
			waitforit = WAITTIME;
    }
	}
	
	public void playBreakTru() {
    if(audio != null) {
			if(audio.clip != breaktru) {
				audio.loop = false;
				if(audio.isPlaying) { audio.Stop(); }
        audio.clip = breaktru;
      }
			if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
			waitforit = WAITTIME;
    }
	}

  /// <summary>
  /// newtom is the one clip set to loop, so it plays until another play method replaces it.
  /// </summary>
  public void playNewTomorrow() {
    if(audio != null) {
      if(audio.clip != newtom) {
        audio.loop = true;
        if(audio.isPlaying) { audio.Stop(); }
        audio.clip = newtom;
      }
      if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
      waitforit = WAITTIME;
    }
  }
	
	public void playIntro() {
    if(audio != null) {
			if(audio.clip != intro) {
				audio.loop = false;
				if(audio.isPlaying) { audio.Stop(); }
        audio.clip = intro;
      }
			if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
    }
	}
	
	public void playOutro() {
    if(audio != null) {
			if(audio.clip != outro) {
				audio.loop = false;
				if(audio.isPlaying) { audio.Stop(); }
        audio.clip = outro;
      }
			if(!Globals.Instance.nomusic) {
        if(!audio.isPlaying) {
          audio.Play();
        }
      }
    }
	}
	
	/// <summary>
	/// Resumes whatever clip is loaded and restarts the countdown; unlike the named play methods it
	/// does not check nomusic itself.
	/// </summary>
	public void playMusic() {
    if(audio != null && !audio.isPlaying) {
      audio.Play();
    }
		waitforit = WAITTIME;
	}
	
	public void pauseMusic() {
    if(audio != null && audio.isPlaying) {
      audio.Pause();
    }
	}
	
	public void stopMusic() {
    if(audio != null && audio.isPlaying) {
      audio.Stop();
    }
	}
}
