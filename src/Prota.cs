/*
 * Drives the player athlete through a per-event state machine. Public Set... methods write `state`
 * and start a named animation on the sprite and its optional shadow, and Update moves the body
 * each frame according to that state. Running states turn tap speed from InputGame into a
 * per-frame advance that moves body and camera, switch between running, fast running and sprint,
 * scale animation speed and pace step sounds. Jump states integrate `advance` under gravity once
 * SetupLongJump or SetupJumpWall has filled it. After the switch, Update applies camera follow,
 * turns the sprite toward the camera and pins the shadow to its start height.
 */
using UnityEngine;

public class Prota : MonoBehaviour {
	const string ANM_RUNNING = "atlete running animation";
	const string ANM_RUNNING_FAST = "atlete running fast animation";
	const string ANM_SPRINT = "atlete sprint";
	const string ANM_READY = "Ready animation";
	const string ANM_SWIM_READY = "swimmer ready";
	const string ANM_SWIM_JUMP = "swimmer_jump";
	const string ANM_SWIM = "swimmer swim";
	const string ANM_SWIM_DROWN = "swimmer_breathe";
	const string ANM_SWIM_BREATH = "swimmer_breathe";
	const string ANM_SWIM_END = "swimmer_finish";
	const string ANM_SWIM_END_IDLE = "swimmer_finish_idle";
	const string ANM_SET = "Set animation";
	const string ANM_GO = "Go animation";
	const string ANM_FAULT = "atlete running animation";
	const string ANM_ARRIVING = "atlete running animation";
	const string ANM_WINNING = "atlete stand";
	const string ANM_LOOSING = "atlete stand";
	const string ANM_STAND = "atlete stand";
	const string ANM_JUMPING = "atlete_longjump_start";
	const string ANM_ONAIR = "atlete_longjump_midair";
	const string ANM_LANDING = "atlete_longjump_end";
	const string ANM_JUMPING_WALL = "hurdlejump";
	const string ANM_JAVELIN_STAND = "javelin_stand";
	const string ANM_JAVELIN_RUN = "javelin_run";
	const string ANM_JAVELIN_THROW = "javelin_throw";
	const string ANM_WL_STANDING = "wl_ready";
	const string ANM_WL_STANDING_IDLE = "wl_ready_idle";
	const string ANM_WL_LIFTING_A = "wl_lift_A";
	const string ANM_WL_LIFTING_B = "wl_lift_B";
	const string ANM_WL_LIFTING_B_IDLE = "wl_lift_B_idle";
	const string ANM_WL_LIFTING_C = "wl_lift_C";
	const string ANM_WL_LIFTING_C_IDLE = "wl_lift_C_idle";
	const string ANM_WL_SUCCES = "wl_victory";
	const string ANM_WL_SUCCES_IDLE = "wl_victory_idle";
	const string ANM_WL_FAULT = "wl_fail";
	const string ANM_WL_FAULT_IDLE = "wl_fail_idle";

	public const float TAPS_END_PROTA = 4f;
	public const float MIN_TAPS_PROTA = 1f;
	public const float MIN_TAPS_PROTA_110HURDLES = 7.5f;
	public const float FACTOR_WORLD_ADVANCE = 0.595f;
	public const float FACTOR_WORLD_ADVANCE_SWIM = 0.125f;
	const float GRAVITY = 35f;

	public const float FACTOR_WORLD_ADVANCE_JUMPING = 2f;
	const float GRAVITY_JUMP_WALL = 160f;
	public const float FACTOR_WORLD_ADVANCE_JUMPING_WALL = 9.5f;

	const float VEL_DEFAULT = 1f;

	public enum State {
		_0_None,
		_1_Stand,
		_1_Ready,
		_1_ReadySwim,
		_1_SwimJump,
		_1_Swimming,
		_1_SwimmingDrown,
		_1_SwimmingBreath,
		_1_SwimTurnAround,
		_1_SwimEnd,
		_2_Fault,
		_4_Running,
		_4_RunningFast,
		_4_Sprint,
		_5_Arriving,
		_5_Jumping,
		_5_Landing,
		_5_JumpingWall,
		_5_JumpingWallFailed,
		_6_JavelinStand,
		_6_JavelinRun,
		_6_JavelinThrow,
		_6_WL_Ready,
		_6_WL_LiftingA,
		_6_WL_LiftingB,
		_6_WL_LiftingB_idle,
		_6_WL_LiftingC,
		_6_WL_LiftingC_idle,
		_6_WL_LiftingSucces,
		_6_WL_LiftingFault,
		_6_Winning,
		_7_Loosing,
	}

	/// <summary>
	/// Assigned in Awake, so it holds the last instance that woke and gives other scripts a global
	/// handle.
	/// </summary>
	public static Prota prota;

	[HideInInspector] public State state;
	[HideInInspector] public exSprite sprite;
	/// <summary>
	/// Multiplies tap speed in GetTapsConversion; above 1, Update moves running states to sprint.
	/// Reset puts it back to 1.
	/// </summary>
	public float turbo = 1f;
	/// <summary>
	/// Once true, tap conversion uses the TAPS_END_PROTA base, and running states stop moving the
	/// camera and stop step sounds.
	/// </summary>
	public bool croshFinishLine;
	public AudioClip[] stepAudioClips;
	/// <summary>
	/// Restarted with Set(0f) when a running state begins; Update calls EndSet with a speed-derived
	/// interval and plays a sound when it returns true.
	/// </summary>
	EventTimer timerStepSound = new EventTimer();
	/// <summary>
	/// Grows by one per sound played and is taken modulo the clip array length, so clips cycle;
	/// running and swimming share it.
	/// </summary>
	int idxStepSound;
	public AudioClip[] sw_armfulAudioClips;
	/// <summary>
	/// Per-frame advance computed in Update; bodies and camera move speed * 30 units.
	/// </summary>
	float speed;

	public AudioClip sprintAudioClip;

	/// <summary>
	/// Read by SetupLongJump, SetupJumpWall and the swimming speed formula; assigned outside this
	/// class.
	/// </summary>
	[HideInInspector] public float fixedSpeed;
	[HideInInspector] public float angleDeg;
	/// <summary>
	/// Jump velocity; Update subtracts gravity from its y each frame in the jump states.
	/// </summary>
	public Vector3 advance;
	float JUMP_VELY = 52f;

	public GameObject footprint;
	
	public GameObject sandSplashFX;
	public GameObject sandSplash;
	public GameObject sandSplashV2;

	/// <summary>
	/// Armed for one second by SetJumpingWallFailed; when it ends Update returns to running.
	/// </summary>
	EventTimer timerJumpFailed = new EventTimer();

	public AudioClip jumpAudioClip;
	public AudioClip jumpWallAudioClip;
	public AudioClip sandSplashAudioClip;
	public AudioClip[] supportersBadAudioClip;

	[HideInInspector] public Transform tr;
	[HideInInspector] public Transform camTr;
	/// <summary>
	/// Camera offset from the player captured in Start; both follow modes reapply it.
	/// </summary>
	[HideInInspector] public Vector3 camDisp;
	[HideInInspector] public Vector3 posInit;
	[HideInInspector] public Vector3 posInitShadow;
	bool followCam;
	bool followCamX;
	/// <summary>
	/// Camera height frozen by CamFollowX and restored every frame while that mode is on.
	/// </summary>
	[HideInInspector] public float camYprevFollow;

	/***************************************************************************/
	// SWIM

	public GameObject speech;
	public exSprite swear;

	public GameObject bubble;

	/***************************************************************************/

	public exSprite shadow;
	public Material shadowMaterial;

	// ------------------------------------------------------------------------
	// SetAnim

	void SetAnim(string _anim) {
		SetAnim(_anim, VEL_DEFAULT);
	}
	
	// ------------------------------------------------------------------------
	// SetAnim

	void SetAnim(string _anim, float _vel) {
		// The shadow plays the same clip at the same speed so its frames match the sprite. A speed
		// of 0 freezes the clip until Update drives it through SetVel, which the running setters
		// depend on.
		sprite.spanim.Play(_anim);
		sprite.spanim.GetCurrentAnimation().speed = _vel;

		if (shadow != null) {
			shadow.spanim.Play(_anim);
			shadow.spanim.GetCurrentAnimation().speed = _vel;
		}
	}

	// ------------------------------------------------------------------------
	// SetAnimFrame

	void SetAnimFrame(string _anim, int _iFrame) {
		// Shows one frame and pauses, so the caller steps the clip by frame index instead of by
		// time.
		sprite.spanim.SetFrame(_anim, _iFrame);
		sprite.spanim.Pause();
		if (shadow != null) {
			shadow.spanim.SetFrame(_anim, _iFrame);
			shadow.spanim.Pause();
		}
	}

	// ------------------------------------------------------------------------
	// SetVel

	void SetVel(float _vel) {
		// Scales by 0.7: Update passes speed * 25, so speed 0.08 gives 2 * 0.7 = 1.4. The null
		// checks make it a no-op before any clip has played.
		if (sprite.spanim != null && sprite.spanim.GetCurrentAnimation() != null) {
			sprite.spanim.GetCurrentAnimation().speed = _vel * 0.7f;
		}
		if (shadow != null && shadow.spanim != null && shadow.spanim.GetCurrentAnimation() != null) {
			shadow.spanim.GetCurrentAnimation().speed = _vel * 0.7f;
		}
	}

	// ------------------------------------------------------------------------
	// Set... (actions)

	public void SetStand() {
		// Reset runs first so finish-line, turbo, angle and jump markers are cleared before
		// standing.
		Reset();
		this.state = State._1_Stand;
		SetAnim(ANM_STAND);
	}

	public void SetReady() {
		this.state = State._1_Ready;
		SetAnim(ANM_READY);
	}

	public void SetReadySwim() {
		this.state = State._1_ReadySwim;
		// Speed 0 holds the ready pose on its current frame.
		SetAnim(ANM_SWIM_READY, 0f);
	}

	public void SetSwimJump() {
		this.state = State._1_SwimJump;
		SetAnim(ANM_SWIM_JUMP, 1f);
	}

	public void SetSwimming() {
		this.state = State._1_Swimming;
		SetAnim(ANM_SWIM, 1f);

		if (bubble != null) {
			// Hides the bubble shown by SetSwimmingDrown when swimming resumes.
			bubble.SetActiveRecursively(false);
		}
	}

	public void SetSwimmingDrown() {
		this.state = State._1_SwimmingDrown;
		SetAnim(ANM_SWIM_DROWN);

		// The inactive check means the bubble clip starts only when the bubble first appears, not
		// on every repeated call.
		if (bubble != null && !bubble.active) {
			bubble.SetActiveRecursively(true);
			if (bubble.GetComponentInChildren<exSpriteAnimation>() != null) {
				bubble.GetComponentInChildren<exSpriteAnimation>().Play("bubble_drown");
			}
		}
	}

	public void SetSwimmingBreath() {
		this.state = State._1_SwimmingBreath;
		SetAnim(ANM_SWIM_BREATH);
	}

	public void SetSwimEnd() {
		this.state = State._1_SwimEnd;
		SetAnim(ANM_SWIM_END, 1f);
	}

	public void SetSwimEndIdle() {
		this.state = State._1_SwimEnd;
		SetAnim(ANM_SWIM_END_IDLE, 1f);
	}

	public void SetSet() {
		// Set and Go keep the _1_Ready state, which Update ignores, so the athlete stays put until
		// a running setter is called.
		this.state = State._1_Ready;
		SetAnim(ANM_SET);
	}

	public void SetGo() {
		this.state = State._1_Ready;
		SetAnim(ANM_GO, 1f);
	}

	public void SetRunning() {
		this.state = State._4_Running;
		// Starts frozen; Update sets the playback speed through SetVel on the next frame.
		SetAnim(ANM_RUNNING, 0f);
		this.timerStepSound.Set(0f);
	}

	public void SetRunningFast() {
		this.state = State._4_RunningFast;
		SetAnim(ANM_RUNNING_FAST, 0f);
		this.timerStepSound.Set(0f);
	}

	public void SetSprint() {
		SoundManager.Instance.Play2DSound(sprintAudioClip);
		this.state = State._4_Sprint;
		SetAnim(ANM_SPRINT, 1f);
		this.timerStepSound.Set(0f);
	}

	public void SetLost() {
		this.state = State._6_Winning;
		SetAnim(ANM_WINNING, 0f);
	}

	public void SetWinning() {
		this.state = State._7_Loosing;
		SetAnim(ANM_LOOSING, 0f);
	}

	public void SetFault() {
		this.state = State._2_Fault;
		SetAnim(ANM_FAULT, 0f);
	}

	/// <summary>
	/// swear is not null-checked, so it must be assigned for weightlifting.
	/// </summary>
	public void SetReadyWL() {
		this.state = State._6_WL_Ready;
		SetAnim(ANM_WL_STANDING, 1f);
		HideSwear();
	}

	public void SetReadyWL_idle() {
		this.state = State._6_WL_Ready;
		SetAnim(ANM_WL_STANDING_IDLE);
	}

	public void SetWL_LiftingA() {
		this.state = State._6_WL_LiftingA;
		SetAnim(ANM_WL_LIFTING_A, 1f);
	}

	/// <summary>
	/// Calling this repeatedly with rising frame indices moves the lift forward one frame at a
	/// time.
	/// </summary>
	public void SetWL_LiftingB(int _iFrame) {
		this.state = State._6_WL_LiftingB;
		SetAnimFrame(ANM_WL_LIFTING_B, _iFrame);
	}

	public void SetWL_LiftingB_idle() {
		this.state = State._6_WL_LiftingB_idle;
		SetAnim(ANM_WL_LIFTING_B_IDLE);
	}

	public void SetWL_LiftingC() {
		this.state = State._6_WL_LiftingC;
		SetAnim(ANM_WL_LIFTING_C, 1f);
	}

	public void SetWL_LiftingC_idle() {
		this.state = State._6_WL_LiftingC_idle;
		SetAnim(ANM_WL_LIFTING_C_IDLE, 1f);
	}

	public void SetWL_Succes() {
		this.state = State._6_WL_LiftingSucces;
		SetAnim(ANM_WL_SUCCES, 1f);
	}

	public void SetWL_Succes_idle() {
		this.state = State._6_WL_LiftingSucces;
		SetAnim(ANM_WL_SUCCES_IDLE, 1f);
	}

	public void SetWL_Fault() {
		this.state = State._6_WL_LiftingFault;
		SetAnim(ANM_WL_FAULT, 1f);
	}

	public void SetWL_Fault_idle() {
		this.state = State._6_WL_LiftingFault;
		SetAnim(ANM_WL_FAULT_IDLE, 1f);
	}

	/// <summary>
	/// SetupLongJump must fill `advance` beforehand, because Update integrates it from the first
	/// jumping frame. The footprint marks the takeoff point.
	/// </summary>
	public void SetJumping() {
		this.state = State._5_Jumping; 
		SetAnim(ANM_JUMPING);
		SoundManager.Instance.Play2DSound(jumpAudioClip);
		if (footprint != null) {
			footprint.SetActiveRecursively(true);
			footprint.transform.position = tr.position;
			footprint.GetComponent<exSprite>().spanim.Play("arena");
		}
	}

	public void SetLanding() {
		this.state = State._5_Landing; 
		// Update has no case for _5_Landing, so the body stops where it touched down.
		SetAnim(ANM_LANDING);
		SoundManager.Instance.Play2DSound(sandSplashAudioClip);
		if (sandSplashFX != null) {

			// version 1 ------------------------
			GameObject.Instantiate(sandSplashFX, tr.position, Quaternion.Euler(-90, 0, 0));
			
			// version 2 ------------------------
			sandSplashV2.SetActiveRecursively(true);
			sandSplashV2.transform.position = tr.position;
			sandSplashV2.GetComponent<exSprite>().spanim.Play("arena_2");
		}
	}

	public bool IsJumpingWall() {
		return this.state == State._5_JumpingWall;
	}

	public void SetJumpingWall() {
		this.state = State._5_JumpingWall;
		SetAnim(ANM_JUMPING_WALL, 1.5f);
		SoundManager.Instance.Play2DSound(jumpWallAudioClip);
	}

	public void SetJumpingWallFailed() {
		// Picks a crowd clip by frame count modulo the array length; with 3 clips, frame 1003
		// gives index 2.
		SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);
		this.state = State._5_JumpingWallFailed;
		// Reuses the sprint clip while Update slides the body back down to posInit.y over
		// timerJumpFailed's second.
		SetAnim(ANM_SPRINT, 1f);
		this.timerStepSound.Set(0f);
		this.timerJumpFailed.Set(1f);
	}

	public void SetJavelinStand() {
		this.state = State._6_JavelinStand;
		SetAnim(ANM_JAVELIN_STAND, 1f);
	}

	public void SetJavelinRun() {
		this.state = State._6_JavelinRun;
		SetAnim(ANM_JAVELIN_RUN, 0f);
		this.timerStepSound.Set(0f);
	}

	public void SetJavelinThrow() {
		this.state = State._6_JavelinThrow;
		// Plays at 3.2x. Update keeps advancing the body until the clip ends, then only places the
		// footprint.
		SetAnim(ANM_JAVELIN_THROW, 3.2f);
		SoundManager.Instance.Play2DSound(jumpAudioClip);
	}

	public void PlaceFootprint() {
		if (footprint != null) {
			footprint.SetActiveRecursively(true);
			footprint.transform.position = tr.position;
			footprint.GetComponent<exSprite>().spanim.Play("arena");
		}
	}

	public bool AnimIsEnd() {
		// True with no animator or clip, or once playback time reaches the clip length.
		return (sprite.spanim == null || sprite.spanim.GetCurrentAnimation() == null || sprite.spanim.GetCurrentAnimation().time >= sprite.spanim.GetCurrentAnimation().length);
	}

	public void SetPosInit() {
		tr.position = posInit;
	}

	public void SetPos(Vector3 _pos, bool _onlyX) {
		// Only the gap to the target is applied; with _onlyX, y and z stay where they are.
		// Translate uses the object's own axes, which Update turns toward the camera.
		Vector3 vecDisp = _pos - tr.position;
		if (_onlyX) {
			vecDisp.z = 0f;
			vecDisp.y = 0f;
		}
		tr.Translate(vecDisp);
	}

	public void SetupLongJump() {
		// Unit direction from angleDeg scaled by fixedSpeed * 2 * 0.82; at 30° and fixedSpeed 10
		// the magnitude is 16.4, giving about (14.2, 8.2, 0).
		advance = new Vector3(Mathf.Cos(angleDeg * Mathf.Deg2Rad), Mathf.Sin(angleDeg * Mathf.Deg2Rad), 0f);
		advance *= fixedSpeed * FACTOR_WORLD_ADVANCE_JUMPING * 0.82f;
	}

	public void SetupJumpWall() {
		// Horizontal part scales with fixedSpeed and the vertical part is fixed: fixedSpeed 2
		// gives (19, 52, 0).
		advance = Vector3.right * fixedSpeed * FACTOR_WORLD_ADVANCE_JUMPING_WALL;
		advance += Vector3.up * JUMP_VELY;
	}

	public void ShowSwear(float _y) {
		swear.gameObject.SetActiveRecursively(true);
		// Moves the sweat sprite vertically by the gap between _y and its current height, leaving
		// x and z alone.
		swear.gameObject.transform.Translate(0, _y - swear.gameObject.transform.position.y, 0);
		swear.spanim.Play("wl_sudor");
	}

	public void HideSwear() {
		swear.gameObject.SetActiveRecursively(false);
	}

	public void CamFollow() {
		followCam = true;
		followCamX = false;
		// Snaps the camera right away; Update then holds the offset every frame.
		camTr.position = tr.position + camDisp;
	}

	public void CamFollowX() {
		followCam = false;
		followCamX = true;
		camTr.position = tr.position + camDisp;
		// Stores the height so Update follows x and z but keeps the camera at this y.
		camYprevFollow = camTr.position.y;
	}

	public void CamFree() {
		followCam = false;
		followCamX = false;
	}

	/// <summary>
	/// Leaves state and position alone; it only clears run data and hides the sand markers.
	/// </summary>
	public void Reset() {
		croshFinishLine = false;
		turbo = 1f;
		angleDeg = 0f;
		advance = Vector3.zero;
		if (footprint != null) {
			footprint.SetActiveRecursively(false);
		}
		if (sandSplash != null) {
			sandSplash.SetActiveRecursively(false);
		}
		if (sandSplashV2 != null) {
			sandSplashV2.SetActiveRecursively(false);
		}
	}

	// ------------------------------------------------------------------------

	void Awake() {
		// tr and sprite are used by nearly every method, so they are set in Awake, which Unity
		// runs before Start.
		prota = this;
		tr = transform;
		sprite = GetComponent<exSprite>();
	}

	// ------------------------------------------------------------------------

	void Start() {
		camTr = Camera.mainCamera.transform;
		state = State._0_None;
		// The offset comes from the scene layout at startup and is kept through every follow.
		camDisp = camTr.position - tr.position;
		posInit = tr.position;

		if (shadow != null) {
			shadow.GetComponent<MeshRenderer>().materials[0] = shadowMaterial;
			shadow.GetComponent<MeshRenderer>().material = shadowMaterial;
			posInitShadow = shadow.transform.position;
		}

		if (bubble != null) {
			bubble.SetActiveRecursively(false);
		}
	}

	// ------------------------------------------------------------------------

	public float GetTapsConversion() {
		// Tap speed times turbo plus a base, so the athlete moves with no taps: speed 5, turbo 1
		// gives 6 before the line and 9 after it.
		return InputGame.GetInstance().GetTapsSpeed() * turbo + (croshFinishLine ? TAPS_END_PROTA : MIN_TAPS_PROTA);
	}

	public float GetTapsConversion110Hurdles() {
		// Tap share cut to 70% with a higher base: speed 5 gives 3.5 + 7.5 = 11.
		return InputGame.GetInstance().GetTapsSpeed() * turbo * .7f + (croshFinishLine ? TAPS_END_PROTA : MIN_TAPS_PROTA_110HURDLES);
	}

	// ------------------------------------------------------------------------

	void Update() {
		switch (state) {
		case State._0_None:break;
		case State._1_Ready: break;
		case State._4_Running:
		case State._4_RunningFast:
		case State._4_Sprint:
		case State._6_JavelinRun:
		case State._6_JavelinThrow:
			// Returning here skips camera follow, facing and shadow pinning for every frame after
			// the throw clip ends.
			if (state == State._6_JavelinThrow && AnimIsEnd()) {
				PlaceFootprint();
				return;
			}

			// Conversion 6, deltaTime 0.02, factor 0.595 and timeCount 1 give about 0.0714, a move
			// of about 2.14 units.
			speed = GetTapsConversion() * Time.deltaTime * FACTOR_WORLD_ADVANCE / InputGame.GetInstance().timeCount;
			// Up above 0.09 and down below 0.07, so speeds in between keep the current clip and it
			// doesn't flicker. A sprint with turbo back at or below 1 drops to fast or normal
			// running.
			if (turbo <= 1f) {
				if (state == State._4_Sprint) {
					if (speed > .09f) {
						SetRunningFast();
					} else {
						SetRunning();
					}
				} else {
					if (speed > .09f && state == State._4_Running) {
						SetRunningFast();
					} else if (speed < .07f && state == State._4_RunningFast) {
						SetRunning();
					}
				}
			}
			else {
				// Turbo above 1 switches to sprint, but javelin states keep their own clips.
				if (state != State._6_JavelinRun && state != State._6_JavelinThrow && state != State._4_Sprint) {
					SetSprint();
				}
			}
			// After the finish line the camera stops, so the runner leaves the view.
			if (!croshFinishLine) {
				camTr.Translate(speed * 30f, 0f, 0f);
			}
			tr.Translate(speed * 30f, 0f, 0f);
			// The throw keeps its fixed 3.2 clip speed.
			if (state != State._6_JavelinThrow) {
				SetVel(speed * 25f);
			}
			// Step gap is 0.03 / speed clamped to 0.1–0.8 s; speed 0.0714 gives about 0.42 s, so
			// slower running spaces the steps further apart.
			if (timerStepSound.EndSet(Mathf.Max(Mathf.Min(0.03f / speed, 0.8f), 0.1f)) && !croshFinishLine) {
				SoundManager.Instance.Play2DSound(stepAudioClips[idxStepSound++ % stepAudioClips.Length]);
			}
			break;
		case State._5_Jumping:
			// Gravity 35, with vertical motion scaled by 0.7; once advance.y turns negative the
			// midair clip is used.
			advance += Vector3.down * GRAVITY * Time.deltaTime;
			tr.Translate(advance.x * Time.deltaTime, 0.7f * advance.y * Time.deltaTime, 0f); 
			if (advance.y < 0f) {
				SetAnim(ANM_ONAIR);
			}
			break;
		case State._5_JumpingWall:
			// Stronger gravity, 160: from 52 the climb peaks after about 0.325 s. This case never
			// leaves the state by itself.
			advance += Vector3.down * GRAVITY_JUMP_WALL * Time.deltaTime;
			tr.Translate(advance * Time.deltaTime);
			break;
		case State._5_JumpingWallFailed:
			// Same advance as running, but the clip runs at speed * 30 and the step gap, 0.02 /
			// speed, is not clamped.
			speed = GetTapsConversion() * Time.deltaTime * FACTOR_WORLD_ADVANCE / InputGame.GetInstance().timeCount;
			if (!croshFinishLine) {
				camTr.Translate(speed * 30f, 0f, 0f);
			}
			tr.Translate(speed * 30f, 0f, 0f);
			SetVel(speed * 30f);
			if (timerStepSound.EndSet(0.02f / speed)) {
				SoundManager.Instance.Play2DSound(stepAudioClips[idxStepSound++ % stepAudioClips.Length]);
			}
			if (timerJumpFailed.End()) {
				// When the one-second failed-jump timer runs out, the runner snaps back to the
				// start height. Until then the remaining height is closed by a share of twice the
				// frame time each frame, at any frame rate.
				tr.Translate(0f, posInit.y - tr.position.y, 0f);
				SetRunning();
			}
			else {
				tr.Translate(0f, (posInit.y - tr.position.y) * Time.deltaTime * 2f, 0f);
			}
			break;
		case State._1_Swimming:
		case State._1_SwimmingDrown:
		case State._1_SwimmingBreath:
			// Adds fixedSpeed and the smaller swim factor. The camera follows with no finish-line
			// check, and only plain swimming ties clip speed to speed; stroke gap is 0.016 / speed
			// clamped to 0.2–1.5 s.
			speed = GetTapsConversion() * Time.deltaTime * FACTOR_WORLD_ADVANCE_SWIM * fixedSpeed / InputGame.GetInstance().timeCount;
			camTr.Translate(speed * 30f, 0f, 0f);
			tr.Translate(speed * 30f, 0f, 0f);
			if (state == State._1_Swimming) {
				SetVel(speed * 50f);
			}
			if (timerStepSound.EndSet(Mathf.Max(Mathf.Min(0.016f / speed, 1.5f), 0.2f))) {
				SoundManager.Instance.Play2DSound(sw_armfulAudioClips[idxStepSound++ % sw_armfulAudioClips.Length]);
			}
			break;
		case State._6_Winning: break;
		case State._2_Fault: break;
		default: break;
		}

		// Runs after movement so the camera reflects this frame's position.
		if (followCam) {
			camTr.position = tr.position + camDisp;
		} else if (followCamX) {
			camTr.position = tr.position + camDisp;
			camTr.Translate(0f, camYprevFollow - camTr.position.y, 0f);
		}

		// Billboards the sprite by copying the camera's forward and up directions.
		tr.LookAt(tr.position + camTr.rotation * Vector3.forward, camTr.rotation * Vector3.up);
		// Whatever shows the speech object, it stays visible only while drowning.
		if (state != State._1_SwimmingDrown && speech != null && speech.active) {
			speech.SetActiveRecursively(false);
		}

		if (shadow != null) {
			// Pins the shadow to its start height in world space so it stays on the ground during
			// jumps.
			shadow.transform.Translate(0f, posInitShadow.y - shadow.transform.position.y, 0f, Space.World);
		}

	}

}
