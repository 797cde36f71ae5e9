/*
 * Reads touches every frame, hit-tests them against the collider bounds of three on-screen sprites
 * (A scored as left, B as right, C as the action), tints pressed buttons and turns the left/right
 * press pattern into counts of right and wrong taps. A single instance registers itself in Awake
 * and starts disabled, so Enable must be called before Update processes input; Start then caches
 * per-button materials. Tap and frame timestamps live in sliding windows that Update trims each
 * frame, and GetTapsSpeed and FPS read them. Reset clears or trims that state and makes the bounds
 * be read again on the next running frame.
 */
using UnityEngine;
using System.Collections.Generic;

/* @description:Funciones para procesar la pulsacion de las teclas para el juego.
*/
public class InputGame : MonoBehaviour
{
  /// <summary>
  /// Length in seconds of the sliding window that keeps tap timestamps; GetTapsSpeed also scales
  /// its soft cap by it.
  /// </summary>
  [HideInInspector]
  public float timeCount = 1f;
  public Camera cam;

  /// <summary>
  /// Assigned in Awake, so GetInstance returns null until an instance has awoken, and the last one
  /// to awake is the one returned.
  /// </summary>
  static InputGame inputGame;
  public static Color COLOR_BUTTON_PRESSED = new Color(0.7f, 0.7f, 0.7f, 1f);

  public static InputGame GetInstance()
  {
    return inputGame;
  }

  public exSprite buttonA;
  public exSprite buttonB;
  public exSprite buttonC;

  /// <summary>
  /// False until Update copies the three collider bounds; Reset clears it so the bounds are read
  /// again on the next running frame.
  /// </summary>
  bool boundsOk = false;
  Bounds boundsA;
  Bounds boundsB;
  Bounds boundsC;

  public Material materialA;
  public Material materialB;
  public Material materialC;

  /// <summary>
  /// Set by the touch loop while a touch is on the button in the current frame, then copied into
  /// the prevTapButton flags and cleared at the end of the same Update.
  /// </summary>
  public bool tapButtonA=false;
  public bool tapButtonB=false;
  public bool tapButtonC=false;

  public bool prevTapButtonA=false;
  public bool prevTapButtonB=false;
  public bool prevTapButtonC=false;

  bool running=true;

  /// <summary>
  /// eLeft, eRight and eLeftRight come from the touch loop; eLeftNone and eRightNone mark a side
  /// just released, and they, eRightLeft and eViceversa are only produced by TreatTapsIos.
  /// </summary>
  enum TapState
  {
    eNone,
    eLeftNone,
    eRightNone,
    eLeftRightNone,

    eLeft,
    eRight,
    eRightLeft,
    eLeftRight,
    eViceversa
  }


  /// <summary>
  /// currTap is rebuilt from scratch each running frame; prevTap is what the Treat methods compare
  /// it with to detect new presses.
  /// </summary>
  TapState currTap = TapState.eNone;
  TapState prevTap = TapState.eNone;

  bool actionTap = false;

  /// <summary>
  /// Counters grow from the last Reset, while the lists hold Time.time stamps trimmed to the last
  /// timeCount seconds.
  /// </summary>
  int totalRightTaps = 0;
  int totalWrongTaps = 0;
  List<float> rightTaps = new List<float>();
  List<float> wrongTaps = new List<float>();


  /// <summary>
  /// Holds one expiry time (Time.time + 1) per Update, so its count is the number of frames in the
  /// last second.
  /// </summary>
  List<float> updates = new List<float>();
  public UnityEngine.GUIText guitext;

  bool lastWrong=false;
  bool lastWrongLeft=true;
  /// <summary>
  /// Frame number in which a touch on C that did not just begin still counts as the action; -1
  /// means none.
  /// </summary>
  int lastTickActionTap=-1;
  bool flashActionButton = false;
  /// <summary>
  /// Real time before which FPS reports the target frame rate instead of the measured one, giving
  /// the frame window a second to fill after Enable.
  /// </summary>
  float minTimeFPS = 0;


  public void Enable()
  {
    running = true;
    this.minTimeFPS = Time.realtimeSinceStartup + 1f;
  }

  public void Disable()
  {
    running = false;
  }

  public void SetTimeCount(float _time)
  {
    // Also calls Reset, which clears the tap and frame history and all press state.
    timeCount = _time;
    Reset();
  }

  public void Show()
  {
    buttonA.gameObject.SetActiveRecursively(true);
    buttonB.gameObject.SetActiveRecursively(true);
    buttonC.gameObject.SetActiveRecursively(true);
  }

  public void Hide()
  {
    buttonA.gameObject.SetActiveRecursively(false);
    buttonB.gameObject.SetActiveRecursively(false);
    buttonC.gameObject.SetActiveRecursively(false);
  }

  public void FlashActionButton()
  {
    flashActionButton = true;
  }
  /// <summary>
  /// Stops the blinking and leaves button C visible, since Update may have hidden its renderer
  /// mid-blink.
  /// </summary>
  public void FlashOffActionButton()
  {
    flashActionButton = false;
    if (buttonC != null)
    {
      buttonC.renderer.enabled = true;
    }
  }
  /// <summary>
  /// With _size above 0 it drops that fraction of the oldest entries from each history list,
  /// rounded up (5 entries with 0.5 lose CeilToInt(2.5) = 3), so _size is expected in (0, 1]; with
  /// 0 or less every list is cleared. Counters, tap states, flashing and tints are always reset.
  /// </summary>
  public void Reset(float _size=0.0f)
  {
    if (_size > 0)
    {
      if (updates.Count > 0)
      {
        updates.RemoveRange(0, Mathf.CeilToInt(_size * updates.Count));
      }
      if (rightTaps.Count > 0)
      {
        rightTaps.RemoveRange(0, Mathf.CeilToInt(_size * rightTaps.Count));
      }
      if (wrongTaps.Count > 0)
      {
        wrongTaps.RemoveRange(0, Mathf.CeilToInt(_size * wrongTaps.Count));
      }
    }
    else
    {
      updates.Clear();
      rightTaps.Clear();
      wrongTaps.Clear();
    }

    totalRightTaps = 0;
    totalWrongTaps = 0;
    lastWrong = false;

    currTap = TapState.eNone;
    prevTap = TapState.eNone;

    actionTap = false;

    FlashOffActionButton();

    tapButtonA = false;
    tapButtonB = false;
    tapButtonC = false;

    prevTapButtonA = false;
    prevTapButtonB = false;
    prevTapButtonC = false;

    if (materialA != null)
    {
      materialA.color = Color.white;
    }
    if (materialB != null)
    {
      materialB.color = Color.white;
    }
    if (materialC != null)
    {
      materialC.color = Color.white;
    }
    
    boundsOk = false;

    lastTickActionTap=-1;
  }

  /// <summary>
  /// Falls back to the main camera when none is assigned, registers the instance and leaves input
  /// off until Enable.
  /// </summary>
  void Awake()
  {
    if(cam==null)
    {
      cam=Camera.mainCamera;
    }

    inputGame = this;

    Disable();
    Reset();
  }

  void Right()
  {
    totalRightTaps++;
    rightTaps.Add(Time.time);
    lastWrong = false;
  }

  void Wrong()
  {
    totalWrongTaps++;
    wrongTaps.Add(Time.time);
    lastWrong = true;
  }

  /// <summary>
  /// Reading renderer.material gives each button its own material instance, so tinting one does not
  /// change others sharing the asset.
  /// </summary>
  void Start()
  {
    materialA = buttonA.renderer.material;
    materialB = buttonB.renderer.material;
    materialC = buttonC.renderer.material;
    
    Reset();
  }

  void Update()
  {
    // Cleared first so GetActionClicked is true only in a frame where a hit on C was seen.
    actionTap = false;
    // Nothing is read while disabled or while timeScale is 0.
    if(running && Time.timeScale>0)
    {
      if(!boundsOk)
      {
        boundsA = buttonA.gameObject.GetComponent<BoxCollider>().bounds;
        boundsB = buttonB.gameObject.GetComponent<BoxCollider>().bounds;
        boundsC = buttonC.gameObject.GetComponent<BoxCollider>().bounds;
        boundsOk = true;
      }

      currTap = TapState.eNone;

      for(int i=0; i<Input.touchCount; ++i)
      {
        Vector3 pos = Vector3.zero;
        bool touch = false;
        switch(Input.GetTouch(i).phase)
        {
        case TouchPhase.Began:
          pos=Input.GetTouch(i).position;
          touch=true;
          break;
        case TouchPhase.Stationary:
          pos=Input.GetTouch(i).position;
          touch=true;
          break;
        case TouchPhase.Moved:
          pos=Input.GetTouch(i).position;
          touch=true;
          break;
        case TouchPhase.Ended:
          touch=false;
          break;

        case TouchPhase.Canceled:
          touch=false;
          break;
        }

        // The touch is converted to world space and its z set to the box centre, so Contains tests
        // only x and y; A is checked before B and B before C, so overlapping boxes favour A.
        if (touch)
        {
          Vector3 p = cam.ScreenToWorldPoint(pos);
          p.z = boundsA.center.z;
          if (boundsA.Contains(p))
          {
            tapButtonA = true;
            // Example: a touch on B makes eRight, a second touch on A then sees eRight and yields
            // eLeftRight; two touches on A stay eLeft.
            if (currTap != TapState.eLeft && currTap != TapState.eNone)
            {
              currTap = TapState.eLeftRight;
            }
            else
            {
              currTap = TapState.eLeft;
            }
          }
          else
          {
            p.z = boundsB.center.z;
            if (boundsB.Contains(p))
            {
              tapButtonB = true;
              if (currTap != TapState.eRight && currTap != TapState.eNone)
              {
                currTap = TapState.eLeftRight;
              }
              else
              {
                currTap = TapState.eRight;
              }
            }
            else
            {
              p.z = boundsC.center.z;
              if (boundsC.Contains(p))
              {
                // A touch on C counts when it begins, and each hit moves lastTickActionTap to the
                // next frame, so a touch that began on C keeps reporting the action every
                // following frame while it stays inside C.
                if (lastTickActionTap != Time.frameCount)
                {
                  if (Input.GetTouch(i).phase != TouchPhase.Began)
                  {
                    continue;
                  }
                }
                lastTickActionTap = Time.frameCount + 1;
                actionTap = true;
              }
            }
          }
        }
      }

      // XOR changes the tint only when the pressed state differs from last frame; the flag is then
      // cleared so the next frame's loop must set it again.
      if (prevTapButtonA ^ tapButtonA)
      {
        materialA.color = tapButtonA ? COLOR_BUTTON_PRESSED : Color.white;
      }
      prevTapButtonA = tapButtonA;
      tapButtonA = false;

      if (prevTapButtonB ^ tapButtonB)
      {
        materialB.color = tapButtonB ? COLOR_BUTTON_PRESSED : Color.white;
      }
      prevTapButtonB = tapButtonB;
      tapButtonB = false;


      if (prevTapButtonC ^ tapButtonC)
      {
        materialC.color = tapButtonC ? COLOR_BUTTON_PRESSED : Color.white;
      }
      prevTapButtonC = tapButtonC;
      tapButtonC = false;

      // Android
      TreatTapsAndroid();
    }

    // Blinking runs even when input is off: of every 30 frames, 0 to 14 show C and 15 to 29 hide
    // it.
    if(flashActionButton)
    {
      if((Time.frameCount/15)%2==0)
      {
        if(!buttonC.renderer.enabled)
        {
          buttonC.renderer.enabled=true;
        }
      }
      else
      {
        if(buttonC.renderer.enabled)
        {
          buttonC.renderer.enabled=false;
        }
      }
    }

    // Drops timestamps older than timeCount seconds; with timeCount 1 at Time.time 10.4, a tap at
    // 9.3 is removed and one at 9.5 stays.
    while (rightTaps.Count > 0 && rightTaps[0] < Time.time - timeCount) 
    {
      rightTaps.RemoveAt(0);
    }

    while (wrongTaps.Count > 0 && wrongTaps[0] < Time.time - timeCount)
    {
      wrongTaps.RemoveAt(0);
    }

    // Stores when this frame leaves the one-second window; the loop below removes frames whose
    // expiry has passed.
    updates.Add(Time.time+1);

    // eliminar los valores inferios al primer segundo
    while(updates.Count>0 && updates[0]<Time.time) 
    {
      updates.RemoveAt(0);
    }
  }


  /// <summary>
  /// Counts frames in the last second; returns Application.targetFrameRate while disabled or during
  /// the first second after Enable.
  /// </summary>
  public float FPS()
  {
    if(running && Time.realtimeSinceStartup >= this.minTimeFPS)
      return updates.Count;
    else
      return Application.targetFrameRate;
  }

  const float FACTOR_WRONG_TAPE = 1f;

  /// <summary>
  /// Adds wrong taps at FACTOR_WRONG_TAPE weight to right taps in the window, boosts the sum when
  /// FPS is low and softens anything above the limit with a 0.6 power before scaling by 1.13.
  /// </summary>
  public float GetTapsSpeed()
  {
    float factor = Mathf.Max(0, rightTaps.Count + wrongTaps.Count * FACTOR_WRONG_TAPE);
    // At 30 FPS or more the multiplier clamps to 1; at 15 FPS sqrt(30/16) ≈ 1.37 clamps to 1.25,
    // so 8 right and 2 wrong give 12.5.
    factor *= Mathf.Clamp(Mathf.Pow(30 / (FPS()+1), 0.5f), 1.0f, 1.25f);
    // Each call adds rightTaps.Count raised to 1.5 to SportEvent.calories, e.g. 4 taps add 8.
    SportEvent.calories += Mathf.Pow(rightTaps.Count, 1.5f);

    float limit = 6f * 2 * timeCount;
    if (factor > limit)
    {
      // With timeCount 1 the limit is 12, so 12.5 becomes 12 + 0.5^0.6 ≈ 12.66 and the result
      // about 14.3.
      factor = limit + Mathf.Pow(factor - limit, 0.6f);
    }

    return (factor * 1.13f);
  }

  public bool GetActionClicked()
  {
    return actionTap;
  }

  /// <summary>
  /// Checks only the first touch and only in the frame it began, against the bounds cached by the
  /// last running Update.
  /// </summary>
  public bool ButtonATouched()
  {
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      Vector3 pos = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
      pos.z = boundsA.center.z;
      return boundsA.Contains(pos);
    }
    return false;
  }
  public bool ButtonBTouched()
  {
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      Vector3 pos = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
      pos.z = boundsB.center.z;
      return (boundsB.Contains(pos));
    }
    return false;
  }

  public bool ButtonCTouched()
  {
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      Vector3 pos = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
      pos.z = boundsC.center.z;
      return (boundsC.Contains(pos));
    }
    return false;
  }

  /// <summary>
  /// Records releases as eLeftNone and eRightNone, so pressing the same side again after releasing
  /// it scores Wrong, or Right if the previous tap was already wrong, making a repeated side
  /// alternate; switching sides scores Right. Each branch sets prevTap itself.
  /// </summary>
  public void TreatTapsIos()
  {
    switch (prevTap)
    {
      // no hay ninguno pulsado
      case TapState.eNone:
        if (currTap == TapState.eNone)
        {
          prevTap = currTap;
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
          prevTap = currTap;
        }
        else if (currTap == TapState.eRight)
        {
          Right();
          prevTap = currTap;
        }
        else
        {
          // Both sides pressed from rest score one Right and move to eViceversa, from which a
          // later single side scores again.
          Right();
          prevTap = TapState.eViceversa;
        }
        break;
      case TapState.eLeftNone:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eLeft)
        {
          if (!lastWrong)
          { Wrong(); lastWrongLeft = true; }
          else
          { Right(); }
          prevTap = currTap;
        }
        else if (currTap == TapState.eRight)
        {
          Right();
          prevTap = currTap;
        }
        else
        {
          Right();
          prevTap = TapState.eLeftRight;
        }
        break;
      case TapState.eRightNone:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eRight)
        {
          if (!lastWrong)
          { Wrong(); lastWrongLeft = false; }
          else
          { Right(); }
          prevTap = currTap;
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
          prevTap = currTap;
        }
        else
        {
          Right();
          prevTap = TapState.eRightLeft;
        }
        break;
      case TapState.eLeft:
        if (currTap == TapState.eNone)
        {
          prevTap = TapState.eLeftNone;
        }
        else if (currTap == TapState.eRight)
        {
          Right();
          prevTap = TapState.eRight;
        }
        else if (currTap == TapState.eLeft)
        {
        }
        else
        {
          // Adding the right finger while left is held scores Wrong only when the last tap was
          // right and lastWrongLeft is set; lastWrongLeft becomes false after the Wrong and true
          // after the Right.
          if (!lastWrong && lastWrongLeft)
          { Wrong(); lastWrongLeft = false; }
          else
          { Right(); lastWrongLeft = true; }
          prevTap = TapState.eLeftRight;
        }
        break;
      case TapState.eRight:
        if (currTap == TapState.eNone)
        {
          prevTap = TapState.eRightNone;
        }
        else if (currTap == TapState.eRight)
        {
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
          prevTap = TapState.eLeft;
        }
        else
        {
          if (!lastWrong && !lastWrongLeft)
          { Wrong(); lastWrongLeft = true; }
          else
          { Right(); lastWrongLeft = false; }
          prevTap = TapState.eRightLeft;
        }
        break;
      // Both fingers down: nothing scores, and lifting one finger only tracks the remaining side.
      case TapState.eLeftRight:
        if (currTap == TapState.eNone)
        {
          prevTap = TapState.eNone;
        }
        else if (currTap == TapState.eRight)
        {
          //hasta que no levante los dos dedos no vale
          prevTap = TapState.eRight;
        }
        else if (currTap == TapState.eLeft)
        {
          //hasta que no levante los dos dedos no vale
          prevTap = TapState.eLeft;
        }
        else
        {
        }
        break;
      case TapState.eRightLeft:
        if (currTap == TapState.eNone)
        {
          prevTap = TapState.eNone;
        }
        else if (currTap == TapState.eRight)
        {
          //hasta que no levante los dos dedos no vale
          prevTap = TapState.eRight;
        }
        else if (currTap == TapState.eLeft)
        {
          //hasta que no levante los dos dedos no vale
          prevTap = TapState.eLeft;
        }
        else
        {
        }
        break;
      case TapState.eViceversa:
        if (currTap == TapState.eNone)
        {
          prevTap = TapState.eNone;
        }
        else if (currTap == TapState.eRight)
        {
          Right();
          prevTap = TapState.eRight;
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
          prevTap = TapState.eLeft;
        }
        else
        {
          prevTap = TapState.eViceversa;
        }
        break;
      default:
        break;
    }
  }


  /// <summary>
  /// Scores one Right per side newly pressed against the last frame: rest to one side gives 1, rest
  /// to both gives 2, one side to the other or to both gives 1, a held side gives 0, and nothing
  /// scores out of eLeftRight. It never scores Wrong and copies currTap into prevTap at the end.
  /// </summary>
  public void TreatTapsAndroid()
  {
    switch (prevTap)
    {
      // no hay ninguno pulsado
      case TapState.eNone:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
        }
        else if (currTap == TapState.eRight)
        {
          Right();
        }
        else
        {
          Right();
          Right();
        }
        break;
      case TapState.eLeft:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eRight)
        {
          Right();
        }
        else if (currTap == TapState.eLeft)
        {
        }
        else
        {
          Right();
        }
        break;
      case TapState.eRight:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eRight)
        {
        }
        else if (currTap == TapState.eLeft)
        {
          Right();
        }
        else
        {
          Right();
        }
        break;
      case TapState.eLeftRight:
        if (currTap == TapState.eNone)
        {
        }
        else if (currTap == TapState.eRight)
        {
          //hasta que no levante los dos dedos no vale
        }
        else if (currTap == TapState.eLeft)
        {
          //hasta que no levante los dos dedos no vale
        }
        else
        {
        }
        break;
      default:
        break;
    }
    prevTap = currTap;
  }
}
