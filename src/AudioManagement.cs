using UnityEngine;

/// <summary>
/// The battle's sound effects (GAME and TUTORIAL scenes). Each effect has its clip and plays on
/// its own channel: the engine, the heavy ships' engines, the siren and the electric shock loop,
/// the radio voices replace each other, and the short effects play as one-shots. Nothing plays
/// while Globals.nosfx is set.
/// </summary>
public class AudioManagement : MonoBehaviour {
	public static AudioManagement Instance { get; private set; }

	public AudioSource engine;
	public AudioSource shipengines;
	public AudioSource firech1;
	public AudioSource firech2;
	public AudioSource effects;
	public AudioSource siren;
	public AudioSource electrocute;
	public AudioSource interaction;

	public AudioClip clip_engine;
	public AudioClip clip_shipengines;
	public AudioClip clip_fire;
	public AudioClip clip_fireheavy;
	public AudioClip clip_fireenemy;
	public AudioClip clip_hitenemy;
	public AudioClip clip_hitplayer;
	public AudioClip clip_canon;
	public AudioClip clip_explosion;
	public AudioClip clip_bigexplosion;
	public AudioClip clip_smallexplosion;
	public AudioClip clip_crash;
	public AudioClip clip_environment;
	public AudioClip clip_electrocute;
	public AudioClip clip_siren;
	public AudioClip clip_siren2;
	/// <summary>
	/// The radio voices, indexed by the SFX_INTERACTION_ numbers of Plane (0..14).
	/// </summary>
	public AudioClip[] clip_interactions;

	void Awake() {
		Instance = this;
	}

	bool mute() {
		return Globals.Instance.nosfx;
	}

	/// <summary>
	/// Called every frame: starts the engine loop only when it is not running.
	/// </summary>
	public void playEngine() {
		if(mute() || engine.isPlaying) {
			return;
		}
		engine.clip = clip_engine;
		engine.loop = true;
		engine.Play();
	}

	public void stopEngine() {
		engine.Stop();
		shipengines.Stop();
	}

	/// <summary>
	/// The heavy ships' engines: full volume while one is on camera, a distant hum otherwise.
	/// </summary>
	public void engineFull(bool full) {
		if(mute()) {
			return;
		}
		shipengines.volume = full ? 1f : 0.25f;
		if(!shipengines.isPlaying) {
			shipengines.clip = clip_shipengines;
			shipengines.loop = true;
			shipengines.Play();
		}
	}

	void playOneShot(AudioSource source, AudioClip clip) {
		if(!mute()) {
			source.PlayOneShot(clip);
		}
	}

	public void playFireCh1() { playOneShot(firech1, clip_fire); }
	public void playFireCh2() { playOneShot(firech2, clip_fire); }
	public void playFireHeavyCh1() { playOneShot(firech1, clip_fireheavy); }
	public void playFireHeavyCh2() { playOneShot(firech2, clip_fireheavy); }
	public void playFireEnemy() { playOneShot(effects, clip_fireenemy); }
	public void playHitEnemy() { playOneShot(effects, clip_hitenemy); }
	public void playHitPlayer() { playOneShot(effects, clip_hitplayer); }
	public void playCanon() { playOneShot(effects, clip_canon); }
	public void playExplosion() { playOneShot(effects, clip_explosion); }
	public void playBigExplosion() { playOneShot(effects, clip_bigexplosion); }
	public void playSmallExplosion() { playOneShot(effects, clip_smallexplosion); }
	public void playCrash() { playOneShot(effects, clip_crash); }
	public void playEnvironment() { playOneShot(effects, clip_environment); }

	/// <summary>
	/// The sirens are called every frame of an alarm; a running siren goes on.
	/// </summary>
	public void playSiren() { playLoop(siren, clip_siren); }
	public void playSiren2() { playLoop(siren, clip_siren2); }

	public void playElectrocute() { playLoop(electrocute, clip_electrocute); }

	public void stopElectrocute() {
		electrocute.Stop();
	}

	void playLoop(AudioSource source, AudioClip clip) {
		if(mute() || (source.isPlaying && source.clip == clip)) {
			return;
		}
		source.clip = clip;
		source.Play();
	}

	/// <summary>
	/// A radio voice; a new one cuts off the one still talking.
	/// </summary>
	public void playInteraction(int id) {
		if(mute()) {
			return;
		}
		interaction.Stop();
		interaction.clip = clip_interactions[id];
		interaction.Play();
	}
}
