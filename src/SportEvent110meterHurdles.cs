/*
 * Runs one 110 m hurdles event as a state machine: SetState performs each state's entry actions
 * and Update polls timers and input every frame. A trie goes from standing through the countdown
 * to a race in which taps run and the action button jumps hurdles, then past the finish to results
 * and the ending scoreboard. Any tap during the countdown is a false start that costs a try and
 * returns to standing while tries remain. The hurdles are spawned once in SetupStart, and
 * SetupTrie resets the runner for each trie.
 */
using UnityEngine;
using System.Collections;

public class SportEvent110meterHurdles : SportEvent
{
    /// <summary>
    /// A clean trie moves through these values in order without _6_Fault, which is entered only
    /// from _2_Countdown.
    /// </summary>
    private enum State
    {
        _None,
        _0_Introduction,
        _1_Standing,
        _2_Countdown,
        _3_Race,
        _4_Finishing,
        _5_Results,
        _6_Fault,
        _7_Ending
    }

    #region Editor Fields

    #endregion inspector

    //--------------------------------------------------------------
    private const float TIME_INTRODUCTION = 5.0f;
    private const float TIME_SHOW_RACE = 3f;
    private const float TIME_COUNTDOWN = 2f;
    private const float TIME_SHOW_FINISH = 2f;
    private const float TIME_FAULT = 1.2f;
    private const int MAX_TRIES = 3;
    //--------------------------------------------------------------
    private static string[] RESULT_PHRASE = new string[]{"RACE_100_FAULT", "RACE_100_LOST", "RACE_100_WIN", "RACE_100_WIN_AND_RECORD", "RACE_100_SEND_AND_AWAIT", "RACE_100_RECORD_SEND_AND_AWAIT"};

    private State currState;

    /// <summary>
    /// A second clock started and stopped together with clock; its time is used wherever clock is
    /// null.
    /// </summary>
    public DataBoard clockFinish;
    public GameObject start;
    public GameObject finish;
    /// <summary>
    /// Spawned at each object tagged "Valla" when the event is set up.
    /// </summary>
    public GameObject prefRaceWall;

    #region inspector events
    #endregion inspector

    /// <summary>
    /// True from take-off until the runner is back on the track level.
    /// </summary>
    private bool jump;
    /// <summary>
    /// Becomes true on the first tap after the start, so the go pose plays once per trie.
    /// </summary>
    private bool running;

    #region INIT & SETUP
    /// <summary>
    /// Runs only from the introduction, so the hurdles are created only once even across several
    /// tries.
    /// </summary>
    protected override void SetupStart()
    {
        phraseResult = RESULT_PHRASE;
        tries = MAX_TRIES;

        InputGame.GetInstance().SetTimeCount(1.5f);

        sportType = Game.SportType.event110meterHurdles;

        if (power != null) power.SetPercentage(0f);
        if (starter != null) starter.Stand();

        // The runner starts 6 units before the start marker.
        prota.SetPos(start.transform.position + Vector3.right * -6f, true);
        GameObject[] hurdleMarkers = GameObject.FindGameObjectsWithTag("Valla");
        foreach (GameObject go in hurdleMarkers)
        {
            GameObject raceWall = Instantiate(prefRaceWall, go.transform.position, go.transform.rotation) as GameObject;
            raceWall.transform.parent = raceWall.transform;
        }


        base.SetupStart();
    }

    /// <summary>
    /// Runs on every entry to standing, putting the runner back behind the start with the camera
    /// following x only and running cleared.
    /// </summary>
    protected override void SetupTrie()
    {
        base.SetupTrie();

        prota.SetStand();
        prota.croshFinishLine = false;
        prota.SetPos(start.transform.position + Vector3.right * -6f, true);
        prota.CamFollowX();

        if (power != null) power.SetPercentage(0f);

        running = false;
    }

    public override float GetCalories()
    {
        return calories * 0.00045f;
    }

    protected override IEnumerator Ending(float _newScore)
    {
        StartCoroutine(base.Ending(_newScore));
        yield return null;
    }
    #endregion





    #region STATE MACHINE
    /// <summary>
    /// Stores the state and runs its entry actions; Update polls the timers set here.
    /// </summary>
    private void SetState(State _state)
    {
        currState = _state;
        switch (currState)
        {

            case State._0_Introduction:

                SetupStart();
                if (starter != null) starter.Stand();

                timer.Set(TIME_INTRODUCTION);
                break;

            //----------------------------------------------------------

            case State._1_Standing:

                SetupTrie();
                // Slot 0 at one second triggers OnYourMark, and the main timer moves on to the
                // countdown after TIME_SHOW_RACE.
                timer.Set(0, 1f);
                timer.Set(TIME_SHOW_RACE);
                break;

            //----------------------------------------------------------

            case State._2_Countdown:
                prota.SetReady();
                if (starter != null) starter.Ready();
                InputGame.GetInstance().Enable();
                // Slot 0 after one second gives the set pose; the end of the main timer fires the
                // start.
                timer.Set(0, 1f);
                timer.Set(TIME_COUNTDOWN);
                break;

            //----------------------------------------------------------

            case State._3_Race:
                SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
                if (clock != null) clock.TimerStart();
                // Both clocks start at the signal, not at the runner's first tap.
                clockFinish.TimerStart();
                
                break;

            //--------------------------------------------------------------

            case State._4_Finishing:
                SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
                // Without the main clock the finish board's clock, started and stopped with it, gives
                // the time.
                EndingTrie((clock != null ? clock : clockFinish).GetTime());
                break;

            //--------------------------------------------------------------

            case State._5_Results:

                timer.Set(TIME_SHOW_FINISH);
                break;

            //--------------------------------------------------------------

            case State._6_Fault:
                // A false start scores 0 and uses up a try; the runner is shown running off with
                // the camera freed during TIME_FAULT.
                SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);
                result = Result._0_Fault;
                prota.CamFree();
                prota.SetRunning();
                prota.croshFinishLine = true;
                if (starter != null) starter.Fault();
                EndingTrie(0);
                tries--;
                timer.Set(TIME_FAULT);
                break;
            //--------------------------------------------------------------

            case State._7_Ending:
                StartCoroutine(SetupScoreboardEnding((clock != null ? clock : clockFinish).GetTime()));
                break;
        }
    }
    /// <summary>
    /// Base.Update runs first, then the current state polls its timers and input.
    /// </summary>
    private void Update()
    {
        base.Update();

        switch (currState)
        {
            //--------------------------------------------------------------
            // INTRODUCTION
            //--------------------------------------------------------------

            case State._0_Introduction:
                UpdateTutorial();
                break;

            //--------------------------------------------------------------

            case State._1_Standing:

                if (timer.End(0) && starter != null) starter.OnYourMark();
                if (timer.End())
                    SetState(State._2_Countdown);

                break;

            //--------------------------------------------------------------

            case State._2_Countdown:
                // Taps are checked before the timer, so a tap on the frame the countdown ends is
                // still a false start.
                if (InputGame.GetInstance().GetTapsSpeed() > 0f)
                {
                    SetState(State._6_Fault);
                }
                else if (timer.End())
                {
                    if (starter != null) starter.Go();

                    SetState(State._3_Race);
                }
                else if (timer.End(0))
                {
                    if (starter != null) starter.Set();
                    

                    prota.SetSet();
                }
                
                break;

            //--------------------------------------------------------------

            case State._3_Race:
                // The first tap plays the go pose, and 0.1 s later the runner switches to the
                // running loop.
                if (!running && InputGame.GetInstance().GetTapsSpeed() > 0f)
                {
                    running = true;
                    prota.SetGo();
                    timer.Set(0.1f);

                }
                else if (running && timer.End())
                {
                    prota.SetRunning();
                }
                if (!jump && InputGame.GetInstance().GetActionClicked())
                {
                    jump = true;
                    
                    // The runner's y is set back to posInit.y before take-off, so every jump
                    // starts from track level.
                    prota.tr.Translate(0f, prota.posInit.y - prota.tr.position.y, 0);

                    // Speed is fixed at take-off from the tap conversion and holds for the whole
                    // jump.
                    prota.fixedSpeed = prota.GetTapsConversion110Hurdles();
                    prota.SetupJumpWall();
                    prota.SetJumpingWall();
                }
                else if (jump)
                {
                    // The jump ends once the runner falls more than 0.1 below track level or is
                    // running again; y is then snapped back to level.
                    if (prota.tr.position.y < prota.posInit.y - 0.1f
                        || Prota.prota.state == Prota.State._4_Running
                        || Prota.prota.state == Prota.State._4_RunningFast)
                    {
                        prota.tr.Translate(0f, prota.posInit.y - prota.tr.position.y, 0);
                        prota.SetRunning();
                        jump = false;
                    }
                }
                // Progress to 20 units past the finish: with start at 0 and finish at 1000 the
                // divisor is 1020, so x = 510 gives 0.5 and the race ends at x = 1020.
                float ratio = (prota.transform.position.x - start.transform.position.x) / (20f + finish.transform.position.x - start.transform.position.x);
                if (power != null) power.SetPercentage(prota.GetTapsConversion110Hurdles() / (InputGame.GetInstance().timeCount * 17f));
                if (ratio >= 1f)
                {
                    // At the line the runner is put on track level, both clocks stop and input is
                    // disabled before the state changes.
                    prota.tr.Translate(0f, prota.posInit.y - prota.tr.position.y, 0);
                    prota.SetRunning();
                    prota.croshFinishLine = true;
                    prota.CamFree();
                    if (clock != null) clock.TimerStop();

                    clockFinish.TimerStop();
                    InputGame.GetInstance().Disable();
                    SetState(State._4_Finishing);
                }
                break;



            //--------------------------------------------------------------

            case State._4_Finishing:
                // Results wait until the runner has gone 250 units past the finish marker.
                if (prota.transform.position.x > 250f + finish.transform.position.x)
                {
                    if (GameOver(clock.GetTime())) print("GAME OVER");
                    SetState(State._5_Results);
                }
                break;



            //--------------------------------------------------------------

            case State._5_Results:
                // Results stay on screen for TIME_SHOW_FINISH before the ending.
                if (timer.End())
                {
                    SetState(State._7_Ending);
                }
                break;

            //--------------------------------------------------------------

            case State._6_Fault:
                // After TIME_FAULT the next trie starts while tries remain; otherwise the event
                // ends.
                if (timer.End())
                {
                    if (tries > 0)
                        SetState(State._1_Standing);
                    else
                        SetState(State._7_Ending);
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
