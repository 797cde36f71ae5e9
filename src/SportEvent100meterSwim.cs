/*
 * Runs one 100 m swim event as a state machine: SetState performs each state's entry actions and
 * Update polls timers and input every frame to pick the next state. A trie goes from standing
 * through the countdown to a dive, a race with breath prompts, finishing and results, then to the
 * ending scoreboard. A tap before the countdown ends is a false start that costs a try and loops
 * back to standing while tries remain. SetupStart runs once from the introduction, and SetupTrie
 * runs again on each return to standing.
 */
using UnityEngine;
using System.Collections;

public class SportEvent100meterSwim : SportEvent
{
	/// <summary>
	/// A clean trie moves through these values in declared order, skipping _6_Fault; _6_Fault is
	/// entered only from _2_Countdown and leads to _1_Standing or _7_Ending.
	/// </summary>
	private enum State
	{
		_None,
		_0_Introduction,
		_1_Standing,
		_2_Countdown,
		_3_Jumping,
		_3_Race,
		_4_Finishing,
		_5_Results,
		_6_Fault,
		_7_Ending
	}
	
	#region Editor Fields
	
	#endregion

	//--------------------------------------------------------------
	private const float TIME_INTRODUCTION = 3.5f;
	private const float TIME_SHOW_RACE = 2f;
	private const float TIME_COUNTDOWN = 2f;
	private const float TIME_SHOW_FINISH = 2f;
	private const float TIME_JUMP = 1.2f;
	/// <summary>
	/// Offset from posInit where the dive lands. The dive arc scales x by the timer's Lambda and y
	/// by its square, so at Lambda 0.5 the swimmer is 35 along and 4.25 below the start.
	/// </summary>
	private const float DISTANCE_JUMP = 70f;
	private const float HEIGHT_JUMP = -17f;
	private const int MAX_TRIES = 3;
	//--------------------------------------------------------------
	private static string[] RESULT_PHRASE = new string[]{"SWIM_100_FAULT", "SWIM_100_LOST", "SWIM_100_WIN", "SWIM_100_WIN_AND_RECORD", "SWIM_100_SEND_AND_AWAIT", "SWIM_100_RECORD_SEND_AND_AWAIT"};

	private State currState;

    /// <summary>
    /// Range for the random gap before each breath prompt; their mean, 3.75, also sets the third
    /// gap of each cycle.
    /// </summary>
    private float MIN_TIME_BREATH = 3f;
    private float MAX_TIME_BREATH = 4.5f;

    /// <summary>
    /// Counts down to the next breath prompt; once it has ended the player must press the action
    /// button or the swimmer slows.
    /// </summary>
    private EventTimer timerBreath = new EventTimer();

    public GameObject start;
    public GameObject finish;
    /// <summary>
    /// Holds the last two breath gaps, indexed by idxBreath, so every third gap can be computed
    /// from them.
    /// </summary>
    private float[] timesBreath;
    private int idxBreath;

    public GameObject prefabDipFX;
    public AudioClip jumpSwAudioClip;
    public AudioClip dipAudioClip;
    public AudioClip breathlessnessAudioClip;
    public AudioClip breathAudioClip;
    public AudioClip endPoolTouchAudioClip;


    #region inspector events
    /// <summary>
    /// Camera offset captured at the start of each trie; the race shifts camDisp.x away from it,
    /// and a fault restores it.
    /// </summary>
    private Vector3 initCamDisp;
    /// <summary>
    /// Set while the player is taking a breath; the first frame without a click afterwards
    /// schedules the next gap and clears it.
    /// </summary>
    private bool actionClicked;
    #endregion inspector
    
    #region INIT & SETUP
	/// <summary>
	/// Runs only from the introduction: the swimmer's scene position becomes posInit, which every
	/// trie resets to and every dive offset is added to.
	/// </summary>
	protected override void SetupStart()
	{
		phraseResult = RESULT_PHRASE;
		tries = MAX_TRIES;
		
		InputGame.GetInstance().SetTimeCount(1.5f);
		
		sportType = Game.SportType.event100meterSwim;


        prota.posInit = prota.tr.position;
        power.SetPercentage(0f);
        InputGame.GetInstance().Reset();

        base.SetupStart();
	}

    /// <summary>
    /// Runs on each entry to _1_Standing, so after a fault the swimmer goes back to posInit, the
    /// camera offset is captured again and power, input and the breath index are cleared.
    /// </summary>
    protected override void SetupTrie()
    {
        base.SetupTrie();

        
        prota.SetReadySwim();
        prota.croshFinishLine = false;
        prota.SetPos(prota.posInit, false);
        prota.CamFollow();

        starter.OnYourMark();

        initCamDisp = prota.camDisp;
        actionClicked = false;

        power.SetPercentage(0f);
        InputGame.GetInstance().Reset();
        idxBreath = 0;
    }

	public override float GetCalories()
	{
		return calories * 0.0004f;
	}
	
	/// <summary>
	/// Starts the base ending as its own coroutine and returns after one frame without waiting for
	/// it.
	/// </summary>
	protected override IEnumerator Ending(float _newScore)
	{
		StartCoroutine(base.Ending(_newScore));
		yield return null;
	}
    #endregion





    #region STATE MACHINE
	/// <summary>
	/// Stores the state and runs its one-time entry actions; Update then reads the timers set here
	/// to decide when to leave it.
	/// </summary>
	private void SetState(State _state)
	{
		currState = _state;
		switch(currState)
		{
            
        case State._0_Introduction:

            SetupStart();
            starter.Stand();

            timer.Set(TIME_INTRODUCTION);
			break;

         //----------------------------------------------------------
        
        case State._1_Standing:

			SetupTrie();
            timer.Set(0, 1f);
			timer.Set(TIME_COUNTDOWN);
            // Time.frameCount modulo the array length picks a crowd clip that varies between calls
            // and always stays within the array.
            SoundManager.Instance.Play2DSound(supportersAudioClip[Time.frameCount % supportersAudioClip.Length], 1f, 0.8f, 1f);
            break;
			
        //----------------------------------------------------------

		case State._2_Countdown:
			starter.Ready();
			InputGame.GetInstance().Enable();
            InputGame.GetInstance().Reset();
			// Slot 0 fires after one second for the set call; the main timer bounds the period in
			// which a tap is a false start.
			timer.Set(0, 1f);
			timer.Set(TIME_COUNTDOWN);
            break;
			
        //----------------------------------------------------------

		case State._3_Jumping:
            timer.Set(TIME_JUMP);
            // The main timer spans the whole dive, and slot 0 at 1.14 s marks hitting the water
            // for the splash in Update.
            timer.Set(0, 1.14f);
            SoundManager.Instance.Play2DSound(jumpSwAudioClip);
            SoundManager.Instance.Play2DSound(supportersAudioClip[Time.frameCount % supportersAudioClip.Length], 1f, 0.8f, 1f);
            prota.SetSwimJump();
			// The race time is measured from the dive, not from the start signal.
			clock.TimerStart();
			break;



		//--------------------------------------------------------------
		
		case State._3_Race:

            prota.fixedSpeed = 1f;
            // Places the swimmer exactly at the landing point, whatever the last dive frame
            // reached.
            prota.tr.position = prota.posInit + new Vector3(DISTANCE_JUMP, HEIGHT_JUMP, 0f);

            timesBreath = new float[2];
            idxBreath = 0;
            // The first gap of the race is random; later gaps come from the cycle in Update.
            timesBreath[idxBreath] = Random.Range(MIN_TIME_BREATH, MAX_TIME_BREATH);
            timerBreath.Set(timesBreath[idxBreath]);
            prota.SetSwimming();
            // Slot 2 spaces the breathlessness sound played by Update.
            timer.Set(2,0f);
			break;

       //--------------------------------------------------------------

        case State._4_Finishing:

            prota.croshFinishLine = true;
            clock.TimerStop();
            // The trie's score is the clock time at the moment the wall is touched.
            EndingTrie(clock.GetTime());
            SoundManager.Instance.Play2DSound(endPoolTouchAudioClip);
            SoundManager.Instance.Play2DSound(supportersAudioClip[Time.frameCount % supportersAudioClip.Length], 1f, 0.8f, 1f);
            InputGame.GetInstance().Disable();
            prota.SetSwimEnd();

            // Slot 0 at 0.8 s and the main timer at 2 s both set the end idle pose; the main timer
            // also leads to results.
            timer.Set(2f);
            timer.Set(0, 0.8f);

			break;

		//--------------------------------------------------------------
		
		case State._5_Results:

            timer.Set(TIME_SHOW_FINISH);
            timer.Set(0, 1.5f);
            break;

        //--------------------------------------------------------------

        case State._6_Fault:
			// A false start ends the trie with time 0 and uses up a try, while the swimmer still
			// dives with the camera freed; Update animates it with the same arc as _3_Jumping,
			// with the splash at TIME_JUMP.
			result = Result._0_Fault;
            prota.CamFree();
            prota.SetSwimJump();
			starter.Fault();
            SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);
			EndingTrie(0f);
			tries --;
            timer.Set(2f);
            timer.Set(0, TIME_JUMP);
            timer.Set(1, 1.14f);
            prota.camDisp = initCamDisp;
            break;
		//--------------------------------------------------------------
		
		case State._7_Ending:
			StartCoroutine(SetupScoreboardEnding(clock.GetTime()));
			break;
		}
	}

	/// <summary>
	/// Base.Update runs first, then the current state polls its timers and input.
	/// </summary>
	void Update()
	{
		base.Update();

		switch(currState)
		{
		//--------------------------------------------------------------
		// INTRODUCTION
		//--------------------------------------------------------------
		
		case State._0_Introduction:
            UpdateTutorial();
            break;

        //--------------------------------------------------------------

        case State._1_Standing:

			if(timer.End())
				SetState(State._2_Countdown);

			break;
		
        //--------------------------------------------------------------

		case State._2_Countdown:
			// The main timer running out only fires the start signal; a tap once it has ended
			// starts the dive, and a tap before that is a false start.
			if(timer.End())
			{
				starter.Go();
			}
			else if(InputGame.GetInstance().GetTapsSpeed() > 0)
			{
				if(timer.IsEnd())
				{
                    SetState(State._3_Jumping);
				}
				else
				{
                    SetState(State._6_Fault);
				}
			}
			else if(timer.End(0))
			{
				starter.Set();
				prota.SetReadySwim();
			}

			break;

        //--------------------------------------------------------------
		
        case State._3_Jumping:
            if(timer.End())
			{
                prota.tr.position = prota.posInit + new Vector3(DISTANCE_JUMP, HEIGHT_JUMP, 0f);
                SetState(State._3_Race);
			}
			else if(timer.End(0))
			{
			    SoundManager.Instance.Play2DSound(dipAudioClip);
                Instantiate(prefabDipFX, prota.tr.position + Vector3.right * 22f, Quaternion.identity);
			    // Same arc as below, applied on the frame of the splash so the swimmer keeps
			    // moving that frame.
			    prota.tr.position = prota.posInit + new Vector3(timer.Lambda() * DISTANCE_JUMP, timer.Lambda() * timer.Lambda() * HEIGHT_JUMP, 0f);
			}
			else
			{
                prota.tr.position = prota.posInit + new Vector3(timer.Lambda() * DISTANCE_JUMP, timer.Lambda() * timer.Lambda() * HEIGHT_JUMP, 0f);
			}
            break;
		
		case State._3_Race:

            // End or IsEnd matches the frame the gap runs out and every frame after it until the
            // player breathes.
            if (timerBreath.End() || timerBreath.IsEnd())
            {
                if (InputGame.GetInstance().GetActionClicked())
                {
                    // While the breath button is held the swimmer moves at 0.4 speed.
                    prota.fixedSpeed = 0.4f;
                    prota.SetSwimmingBreath();
                    InputGame.GetInstance().FlashOffActionButton();
                    actionClicked = true;
                }
                else if (actionClicked)
                {
                    SoundManager.Instance.Play2DSound(breathAudioClip);
                    // The breath is over, so the cycle advances to its next slot.
                    idxBreath++;
                    if (idxBreath == 2)
                    {
                        idxBreath = 0;
                        // The third gap makes each group of three gaps sum to 11.25: with 3.2 and
                        // 4.1 the next is 11.25 - 7.3 = 3.95, and it always lies between 2.25 and
                        // 5.25.
                        timesBreath[idxBreath] = ((MAX_TIME_BREATH + MIN_TIME_BREATH)*3f/2f - (timesBreath[0] + timesBreath[1]));
                    }
                    else
                    {
                        timesBreath[idxBreath] = Random.Range(MIN_TIME_BREATH, MAX_TIME_BREATH);
                    }
                    timerBreath.Set(timesBreath[idxBreath]);
                    actionClicked = false;
                }
                else
                {
                    // Missing a breath drops speed to 0.2 and flashes the button until it is
                    // pressed.
                    prota.fixedSpeed = 0.2f;
                    prota.SetSwimmingDrown();
                    InputGame.GetInstance().FlashActionButton();
                }
            }
            else if(prota.state != Prota.State._1_Swimming)
            {
                prota.fixedSpeed = 1f;
                prota.SetSwimming();
            }

            // Only at the drowning speed does the panting sound repeat; slot 2 is set to the clip
            // length plus 0.2 s so that plays do not overlap.
            if (prota.fixedSpeed <= 0.2f)
            {
                if (timer.End(2) || timer.IsEnd(2))
                {
                    SoundManager.Instance.Play2DSound(breathlessnessAudioClip);
                    timer.Set(2, breathlessnessAudioClip.length+0.2f);
                }
            }
			// Progress from start to 26 units short of the finish: with start at 0, finish at 526
			// and the swimmer at 250, ratio is 0.5 and camDisp.x sits 37.5 below its start value.
			float ratio = (prota.transform.position.x - start.transform.position.x) / (finish.transform.position.x - 26f - start.transform.position.x);
			// The bar shows tap conversion divided by 17 times InputGame's timeCount.
			power.SetPercentage(prota.GetTapsConversion() / (InputGame.GetInstance().timeCount * 17f));
            prota.camDisp.x = initCamDisp.x - ratio * 75f;
            if (ratio >= 1f)
			{
				SetState(State._4_Finishing);
			}
			break;



        //--------------------------------------------------------------

        case State._4_Finishing:
            if (timer.End(0))
            {
                prota.SetSwimEndIdle();
            }
            if (timer.End())
            {
                prota.SetSwimEndIdle();
                if (GameOver(clock.GetTime())) print("GAME OVER");
                SetState(State._5_Results);
            }
			break;
		


		//--------------------------------------------------------------
		
		case State._5_Results:
            if (timer.End(0))
            {
                prota.SetSwimEndIdle();
            }
            if (timer.End())
            {
                prota.SetSwimEndIdle();
                SetState(State._7_Ending);
            }
			break;
		
        //--------------------------------------------------------------

        case State._6_Fault:
			// After the fault timer the next trie starts while tries remain; otherwise the event
			// ends.
			if(timer.End())
			{
				if(tries > 0)
					SetState(State._1_Standing);
				else
					SetState(State._7_Ending);
			}
            else if(timer.End())
            {
                prota.tr.position = prota.posInit + new Vector3(DISTANCE_JUMP, HEIGHT_JUMP, 0f);
                SetState(State._1_Standing);
            }
            else if (timer.End(0))
            {
                SoundManager.Instance.Play2DSound(dipAudioClip);
                Instantiate(prefabDipFX, prota.tr.position + Vector3.right * 22f, Quaternion.identity);
                prota.tr.position = prota.posInit + new Vector3(timer.Lambda() * DISTANCE_JUMP, timer.Lambda() * timer.Lambda() * HEIGHT_JUMP, 0f);
            }
            else
            {
                prota.tr.position = prota.posInit + new Vector3(timer.Lambda() * DISTANCE_JUMP, timer.Lambda() * timer.Lambda() * HEIGHT_JUMP, 0f);
            }
			break;
			
		//--------------------------------------------------------------
		
		case State._7_Ending:
			break;
		}
	}
    #endregion STATE MACHINE







    #region INIT
    /// <summary>
    /// Enters the introduction after the base starts; the race waits for StartEvent.
    /// </summary>
    void Start()
    {
		base.Start();
		
		SetState(State._0_Introduction);
    }

	/// <summary>
	/// Switches to standing before calling the base, so SetupTrie prepares the first trie.
	/// </summary>
	public override void StartEvent()
	{
		SetState(State._1_Standing);
		base.StartEvent();
	}
	
	
    #endregion INIT
}
