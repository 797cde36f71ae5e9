/*
 * A long jump event run as a per-frame state machine: SetState performs the entry actions of a
 * state (setup, timers, sounds, counting tries), and Update polls input, timers and the athlete's
 * position to pick the next state. Each try goes Stand, Race, Jumping, then Finishing or Fault,
 * and loops back to Stand while tries remain; the last try leads to Results and Ending, or
 * straight to Ending after a fault. The jump length is stored once on landing by
 * PushCurrentJumpLenght and read back through GetCurrentJumpLenght for the score, the best-jump
 * board and the measurement line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SportEventLongJump : SportEvent {
    enum State {
        _None,
        _0_Introduction,
        _1_Stand,
        _1_Race,
        _2_Jumping,
        _3_Finishing,
        _4_Results,
        _5_Fault,
        _6_Ending		
    };

    State currState;
    const float TIME_INTRODUCTION = 2.0f;
    const float TIME_STAND = 2.0f;
    const float TIME_SHOW_FINISH = 2.0f;

    const int MAX_TRIES = 3;
    // maximo saltos

    public DataBoard degrees;
    // radios a escalar para mostrar los graus del ángulo de lanzamiento;

    public DataBoard bestJump;

    float bestJumpLenght;
    public GameObject start;
    public GameObject finish;

    public GameObject minMark;
    public GameObject limit10mts;

    public GameObject measurementLineObject;
    private LineRenderer measurementLine;

    public AudioClip measurementAudioClip;

    /// <summary>
    /// Set true on entering Jumping; while it stays true, holding the action raises the angle.
    /// Releasing the action or passing MAX_DEGREES clears it for the rest of the try, and landing
    /// is only checked once it is false.
    /// </summary>
    bool action;		// en el caso de long jump representa cuando se está en el aire

    float ratioMin;
    // minimo en verde antes de poder saltar

    float ratioMax;
    // maximo en el que se aguanta el salto antes de la falta
    float VEL_DEGREES = 75f;
    // velocidad de incremento del ángulo de salto
    float MIN_DEGREES = 10f;
    float MAX_DEGREES = 80f;

    /// <summary>
    /// Athlete position captured on entering Finishing; the measurement line grows toward its x
    /// only.
    /// </summary>
    Vector3 posLanding;

    float currentJumpLenght;
    // distancia de salto actual

    static string[] RESULT_PHRASE = {
        "LONG_JUMP_FAULT", "LONG_JUMP_LOST", "LONG_JUMP_WIN", "LONG_JUMP_WIN_AND_RECORD",
        "LONG_JUMP_SEND_AND_AWAIT", "LONG_JUMP_RECORD_SEND_AND_AWAIT"
    };

    protected override void SetupStart() {
        phraseResult = RESULT_PHRASE;

        // initialize variables
        tries = MAX_TRIES;
        InputGame.GetInstance().SetTimeCount(MAX_TRIES - 0.5f);
        // es el que le sobra de saltos - 0.5 f
        sportType = Game.SportType.eventLongJump;

        prota.SetStand();
        prota.posInit = prota.tr.position;

        power.SetPercentage(0.0f);

        // Hidden during the introduction; SetupTrie shows it again for every try and the Ending
        // state hides it.
        degrees.gameObject.SetActiveRecursively(false);

        base.SetupStart();
    }

    protected override void SetupTrie() {
        // initialize variables

        base.SetupTrie();

        currentJumpLenght = 0f;

        prota.SetStand();
        prota.croshFinishLine = false;

        prota.angleDeg = MIN_DEGREES;
        prota.SetPosInit();
        prota.CamFollow();

        action = false;
        // Collapses the line end onto its origin so the previous try's measurement does not
        // reappear when the object is shown again in Finishing.
        measurementLine.SetPosition(1, Vector3.zero);
        measurementLineObject.SetActiveRecursively(false);
        starter.StandWithFlags();
        degrees.gameObject.SetActiveRecursively(true);
        degrees.IndicatorDegreesSet(prota.angleDeg);
        power.SetPercentage(0.0f);
    }

    public override float GetCalories() {
        return (calories * 0.0004f);
        // longjump es el que más calorias gasta
    }

    protected override IEnumerator Ending(float _newScore) {
        yield return StartCoroutine(base.Ending(_newScore));
    }

    /// <summary>
    /// Only entry actions live here; transitions are decided in Update, and setting the same state
    /// again reruns its entry actions.
    /// </summary>
    void SetState(State _state) {
        currState = _state;

        switch (currState) {
            case State._0_Introduction:
                SetupStart();
                starter.StandWithFlags();
                timer.Set(TIME_INTRODUCTION);
                break;

            case State._1_Stand:
                SetupTrie();

                timer.Set(TIME_STAND);
                break;

            case State._1_Race:
                SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);

                prota.SetRunning();
                break;

            case State._2_Jumping:
                SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);

                action = true;
                prota.CamFree();
                break;

            case State._3_Finishing:
                SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);

                measurementLineObject.SetActiveRecursively(true);
                EndingTrie(GetCurrentJumpLenght());
                // Finishing and Fault each decrement tries once, so a try is counted exactly once
                // however it ends.
                tries--;

                SoundManager.Instance.Play2DSound(measurementAudioClip);
                // The main timer grows with distance, e.g. a 6 m jump gives 1.5 + 6 * 0.3 = 3.3 s;
                // sub-timer 0 bounds the forward slide in Update and sub-timer 1 paces the
                // repeated measuring sound.
                timer.Set(1.5f + GetCurrentJumpLenght() * 0.3f);
                timer.Set(0, 0.6f);
                // empieza a medir longitud a los 0.6 segundos de anunciar la distancia
                timer.Set(1, 0.4f);

                posLanding = prota.tr.position;
                break;

            case State._4_Results:
                timer.Set(TIME_SHOW_FINISH);
                break;

            case State._5_Fault:
                SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);

                InputGame.GetInstance().Reset(0f);
                // A fault scores 0 for the try through EndingTrie and still uses one of the tries.
                result = Result._0_Fault;

                prota.CamFree();
                prota.SetRunning();
                prota.croshFinishLine = true;

                starter.SetFaultFlag();
                EndingTrie(0f);
                tries--;

                timer.Set(TIME_SHOW_FINISH);
                break;

            case State._6_Ending:
                degrees.gameObject.SetActiveRecursively(false);
                StartCoroutine(SetupScoreboardEnding(bestJumpLenght));
                break;
        }
    }

    void Update() {
        base.Update();

        switch (currState) {
            case State._0_Introduction:
                UpdateTutorial();
                break;

            case State._1_Stand:

                // Input is reset and enabled when the stand timer ends, so taps made during the
                // pause do not count; after that any positive tap speed starts the race.
                if (timer.End()) {
                    InputGame.GetInstance().Reset(0f);
                    InputGame.GetInstance().Enable();
                }

                if (timer.IsEnd() && InputGame.GetInstance().GetTapsSpeed() > 0f) {
                    SetState(State._1_Race);
                }
                break;

            case State._1_Race:

                // ratioMin reaches 1 at 30 units before minMark and ratioMax passes 1 beyond
                // finish, both measured from start. With start at 0, minMark at 130 and finish at
                // 160, a click is valid only for x between 100 and 160.
                ratioMin = (prota.tr.position.x - start.transform.position.x) / (-30f + minMark.transform.position.x - start.transform.position.x);
                // -30 es la mitad de 60
                ratioMax = (prota.tr.position.x - start.transform.position.x) / (0f + finish.transform.position.x - start.transform.position.x);

                if (InputGame.GetInstance().GetActionClicked()) {
                    //  La condición de convertirse en válido es que dentro de la zona verde se efectue el 'CLICK' para saltar. 
                    //  Si se deja correr más, directamente será falta.

                    if (ratioMin >= 1f && ratioMax <= 1f) {
                        prota.croshFinishLine = true;
                        prota.SetJumping();
                        SetState(State._2_Jumping);
                    } else {
                        prota.croshFinishLine = true;
                        SetState(State._5_Fault);
                    }
                } else if (ratioMax > 1f) {
                    prota.croshFinishLine = true;
                    SetState(State._5_Fault);
                } else {
                    // While running, the taps set the run speed and fill the power bar, which is
                    // full when the conversion equals timeCount * 17.
                    prota.fixedSpeed = prota.GetTapsConversion();
                    power.SetPercentage(prota.GetTapsConversion() / (InputGame.GetInstance().timeCount * 17f));
                }
                break;


            case State._2_Jumping:
                if (action && InputGame.GetInstance().GetActionClicked()) {
                    // The angle rises 75 degrees per second, so going from 10 to 80 takes about
                    // 0.93 s of holding.
                    prota.angleDeg = prota.angleDeg + VEL_DEGREES * Time.deltaTime;

                    if (prota.angleDeg > MAX_DEGREES) {
                        action = false;
                    }

                    prota.angleDeg = Mathf.Clamp(prota.angleDeg, MIN_DEGREES, MAX_DEGREES);
                    degrees.IndicatorDegreesSet(prota.angleDeg);

                    prota.SetupLongJump();
                } else if (action) {
                    // A release stops angle control; action is not set true again until the next
                    // try.
                    action = false;
                } else {
                }

                // avanza la cámara hasta donde el prota alcance
                if (prota.tr.position.x > prota.camTr.position.x + 14f) {
                    // The camera moves right only when the athlete gets more than 14 units ahead
                    // of it, and never moves back.
                    prota.camTr.position += Vector3.right * (prota.tr.position.x - (prota.camTr.position.x + 14f));
                }

                if (!action) {
                    // Landing is when the athlete drops 0.1 below the starting height; a length of
                    // zero or less, meaning the athlete plus 2 units did not pass finish, counts
                    // as a fault.
                    if (prota.tr.position.y < (prota.posInit.y - 0.1f)) {
                        PushCurrentJumpLenght();

                        if (GetCurrentJumpLenght() <= 0f) {
                            SetState(State._5_Fault);
                        } else {
                            prota.SetLanding();
                            SetState(State._3_Finishing);
                        }
                    }
                }

                break;

            case State._3_Finishing:

                // When the main timer ends, the board shows the full length and the best jump is
                // updated before moving on.
                if (timer.End()) {
                    bestJump.AmountSet(GetCurrentJumpLenght());

                    if (bestJumpLenght < GetCurrentJumpLenght()) {
                        bestJumpLenght = GetCurrentJumpLenght();
                    } else {
                    }

                    // With no tries left, GameOver is given the best jump and the Results state
                    // follows.
                    if (tries <= 0) {
                        if (GameOver(bestJumpLenght)) {
                            print ("GAME OVER");
                        }

                        SetState(State._4_Results);
                    } else {
                        InputGame.GetInstance().Reset(0f);

                        prota.croshFinishLine = true;
                        // SetState(_1_Stand) calls SetupTrie, which sets the stand pose and start
                        // position again after this reset.
                        prota.Reset();

                        prota.SetStand();
                        SetState(State._1_Stand);
                    }
                } else {
                    if (!timer.End(0) && !timer.IsEnd(0)) {
                        // While sub-timer 0 runs, the athlete slides forward at 30 units per
                        // second, about 18 units over its 0.6 s.
                        prota.tr.position += Vector3.right * Time.deltaTime * 30f;
                    }

                    // get how much we have to show
                    float ratio = Mathf.Clamp01(timer.Lambda() * 1.5f);

                    // play sound when get end
                    if (ratio < 1f && timer.EndSet(1, 0.4f)) {
                        SoundManager.Instance.Play2DSound(measurementAudioClip);
                    }

                    // show line
                    Vector3 newLineEnd = posLanding - measurementLineObject.transform.position;
                    // Only the horizontal offset is kept, so the line runs flat from its origin to
                    // the landing x.
                    newLineEnd.y = 0f;
                    newLineEnd.z = 0f;

                    // ratio is Lambda scaled by 1.5 and clamped to 0..1, so the line and board
                    // reach full size once Lambda reaches two thirds.
                    measurementLine.SetPosition(1, Vector3.Lerp(Vector3.zero, newLineEnd, ratio));

                    // The board counts up together with the line, ending at the stored length.
                    bestJump.AmountSet(ratio * GetCurrentJumpLenght());
                }
                break;

            case State._4_Results:
                if (timer.End()) {
                    SetState(State._6_Ending);
                }
                break;

            case State._5_Fault:
                if (timer.End()) {
                    // A fault skips Results: it goes back to Stand if tries remain, otherwise
                    // straight to Ending.
                    if (tries > 0) {
                        SetState(State._1_Stand);
                    } else {
                        SetState(State._6_Ending);
                    }
                }
                break;

            case State._6_Ending:
                break;
        }
    }

    void PushCurrentJumpLenght() {
        // Length in meters scales the distance past finish by the finish-to-limit10mts span as 10
        // meters. With finish at 200, limit10mts at 300 and the athlete at 248, it gives 10 * (248
        // + 2 - 200) / 100 = 5 m.
        currentJumpLenght = 10f * (prota.tr.position.x + 2f - finish.transform.position.x) / (limit10mts.transform.position.x - finish.transform.position.x);
        // le sumo 2 metros para simular que la medición se hace desde el centro del prota y no del final de las zapas
    }

    float GetCurrentJumpLenght() {
        return currentJumpLenght;
    }

    void Start() {
        base.Start();

        // Fetched before any state runs, since SetupTrie and Finishing write to this line.
        measurementLine = measurementLineObject.GetComponent<LineRenderer>();

        SetState(State._0_Introduction);
    }

    public override void StartEvent() {
        // Entering Stand runs SetupTrie before the base class starts the event.
        SetState(State._1_Stand);

        base.StartEvent();
    }
}
