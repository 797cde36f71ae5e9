/*
 * Animates the starting official. Each public call plays a voice clip, picks a phrase on the
 * DataBoard by position in EVENT_PHRASES, starts a sprite animation and shows the background. Most
 * calls also set setToStand and a timer so Update returns the official to Stand when the timer
 * ends. Start must load the phrases before any call selects one.
 */
using UnityEngine;

public class Starter : MonoBehaviour {
	const string ANM_STAND = "arbitro_stand";
	const string ANM_SPEECH = "arbitro_speech";
	const string ANM_FIRE = "arbitro_fire";

	const string ANM_FLAG_STAND = "arbitro_2_idle";
	const string ANM_FLAG_FAULT = "arbitro_2_fault";


	/// <summary>
	/// Chosen by position: 0 OnYourMark, 1 Ready, 2 Set, 3 Go, and 5 for Fault and both flag calls;
	/// entry 4 is never chosen here.
	/// </summary>
	string[] EVENT_PHRASES = new string[] { "STARTER_ON_YOUR_MARK", "STARTER_READY", "STARTER_SET", "STARTER_GO", "STARTER_STOP", "STARTER_FAULT", string.Empty };
	public Game.SportType type;
	public DataBoard speech;

	public exSprite sprite;
	public exSprite background;
	/// <summary>
	/// When true, Update calls Stand once the timer ends, then clears it so Stand runs once.
	/// </summary>
	bool setToStand;
	EventTimer timer = new EventTimer();

	public AudioClip fire;
	public AudioClip voiceReady;
	public AudioClip voiceSet;
	public AudioClip onYourMarks;
	public AudioClip fault;
	public AudioClip faultFlag;
	public AudioClip validFlag;

	// --------------------------------------------------------------------------
	// --------------------------------------------------------------------------
	
	public void Stand() {
		speech.ListLast();
		sprite.spanim.Play(ANM_STAND);
		background.gameObject.SetActiveRecursively(false);
	}

	// --------------------------------------------------------------------------
	
	public void OnYourMark() {
		SoundManager.Instance.Play2DSound(onYourMarks);
		speech.ListSet(0);
		sprite.spanim.Play(ANM_SPEECH);
		setToStand = true;
		// OnYourMark holds 1.5 s, Ready, Set and Go 1 s, and faults and flags 2.5 s.
		timer.Set(1.5f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------
	
	public void Ready() {
		SoundManager.Instance.Play2DSound(voiceReady);
		speech.ListSet(1);
		sprite.spanim.Play(ANM_SPEECH);
		setToStand = true;
		timer.Set(1f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------
	
	public void Set() {
		SoundManager.Instance.Play2DSound(voiceSet);
		speech.ListSet(2);
		sprite.spanim.Play(ANM_SPEECH);
		setToStand = true;
		timer.Set(1f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------
	
	public void Fault() {
		SoundManager.Instance.Play2DSound(fault);
		speech.ListSet(5);
		sprite.spanim.Play(ANM_SPEECH);
		setToStand = true;
		timer.Set(2.5f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------
	
	public void Go() {
		SoundManager.Instance.Play2DSound(fire);
		speech.ListSet(3);
		sprite.spanim.Play(ANM_FIRE);
		setToStand = true;
		timer.Set(1f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------

	public void StandWithFlags() {
		speech.ListLast();
		// Speed 0.001 and WrapMode.Once nearly freeze the flag pose; the 999 s timer with
		// setToStand false keeps Update from reverting it.
		sprite.spanim.GetAnimation(ANM_FLAG_STAND).speed = 0.001f;
		sprite.spanim.Play(ANM_FLAG_STAND);
		sprite.spanim.GetAnimation(ANM_FLAG_STAND).wrapMode = WrapMode.Once; 
		timer.Set(999f);
		setToStand = false;
		background.gameObject.SetActiveRecursively(false);
	}

	// --------------------------------------------------------------------------

	public void SetFaultFlag() {
		SoundManager.Instance.Play2DSound(faultFlag);
		speech.ListSet(5);
		sprite.spanim.Play(ANM_FLAG_FAULT);
		// The fault flag doesn't revert; it stays until another call replaces it.
		setToStand = false;
		timer.Set(2.5f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------

	public void SetValidFlag() {
		SoundManager.Instance.Play2DSound(validFlag);
		speech.ListSet(5);
		// A valid call uses the speech clip and reverts to the plain Stand pose, not the flag
		// pose.
		sprite.spanim.Play(ANM_SPEECH);
		setToStand = true;
		timer.Set(2.5f);
		background.gameObject.SetActiveRecursively(true);
	}

	// --------------------------------------------------------------------------
	// --------------------------------------------------------------------------

	void Start() {
		speech.ListSetup(0, EVENT_PHRASES);
		speech.ListLast();
	}

	// --------------------------------------------------------------------------
	// Update

	void Update() {
		// Checks the flag first, so after StandWithFlags or SetFaultFlag the timer is never
		// polled.
		if (setToStand && timer.End()) {
			setToStand = false;
			Stand();
		}
	}	

}
