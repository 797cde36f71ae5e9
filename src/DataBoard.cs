/*
 * Drives one in-world display whose behaviour comes from the type field: a running timer, a
 * formatted number, a localized string picked from a list, or a hand line drawn at an angle.
 * Callers change state through the Timer, Amount, List and Indicator methods. Update redraws timer
 * and amount text each frame. LateUpdate places the hand and, when oriented is set, turns the
 * board to face the camera. Awake has to find a camera, a child exSpriteFont and, for the hand
 * type, a child LineRenderer before any of these run.
 */
using UnityEngine;

public class DataBoard : MonoBehaviour
{
    public enum Type
    {
        None = 0,
        Text = 1,
        Timer = 2,
        Amount = 3,
        List = 4,

        IndicatorHand = 5,
    }
    public Type type;
    public Camera cam;

    private Transform tr;
    private exSpriteFont text;
    private Transform camTr;

    private float timerTime;
    private bool timerRun;
    public float amount;
    public int amountDecimals;
    /// <summary>
    /// amount is the starting value restored by AmountReset; amountCurrent is the value that is
    /// shown and changed.
    /// </summary>
    private float amountCurrent;
    public int idxList;

    public string[] textList;

    public bool oriented = true;
    public string textPrev = string.Empty;
    public string textPost = string.Empty;
    public bool timerOnlySecs = true;
    public float timerScale = 1f;
    public float amountIncrement = 1f;

    public float indicatorHandDegrees;
    public float indicatorHandLenght = 2f;

    private LineRenderer indicatorHandLineRenderer;


    #region Methods_Timer
    public void TimerReset()
    {
        timerTime = 0f;
        timerRun = false;
    }
    public void TimerSet(float _secs)
    {
        timerTime = _secs;
        timerRun = false;
    }

    /// <summary>
    /// TimerStart restarts from zero, while TimerContinue resumes from the current time.
    /// </summary>
    public void TimerStart()
    {
        timerTime = 0f;
        timerRun = true;
    }
    public void TimerStop()
    {
        timerRun = false;
    }
    public void TimerContinue()
    {
        timerRun = true;
    }

    public float GetTime()
    {
        return timerTime;
    }
    /// <summary>
    /// Works in hundredths of a second: 75.5 s gives i = 7550. With timerOnlySecs the minutes are
    /// dropped and it shows 15:50; otherwise it shows 01:15:50.
    /// </summary>
    public string GetTimeString()
    {
        int i = (int)(timerTime * 100f);
        if (timerOnlySecs)
        {
            return string.Format("{0:00}:{1:00}", (i % 6000) / 100, i % 100);
        }
        else
        {
            return string.Format("{0:00}:{1:00}:{2:00}", i / 6000, (i % 6000) / 100, i % 100);
        }
    }
    #endregion

    #region Methods_Amount
    public void AmountReset()
    {
        amountCurrent = amount;
    }

    public void AmountIncrease()
    {
        amountCurrent += amountIncrement;
    }

    public void AmountSet(float _amount)
    {
        amountCurrent = _amount;
    }
    public float GetAmount()
    {
        return amountCurrent;
    }
    public int GetAmountInt()
    {
        return (int)amountCurrent;
    }
    #endregion

    #region Methods_List
    /// <summary>
    /// ListSetup and ListSet use _idx without a range check, while ListNext and ListPrev stop at
    /// the first and last entries. Each list method shows its entry through localized SetText.
    /// </summary>
    public void ListSetup(int _idx, string[] _list)
    {
        textList = _list;
        idxList = _idx;

        SetText(textList[idxList], true);
    }
    public void ListReset()
    {
        idxList = 0;
        SetText(textList[idxList], true);
    }
    public void ListLast()
    {
        idxList = textList.Length - 1;
        SetText(textList[idxList], true);
    }

    public void ListNext()
    {
        if (idxList < textList.Length - 1)
        {
            idxList++;
        }
        SetText(textList[idxList], true);
    }
    public void ListPrev()
    {
        if (idxList > 0)
        {
            idxList--;
        }
        SetText(textList[idxList], true);
    }
    public void ListSet(int _idx)
    {
        idxList = _idx;
        SetText(textList[idxList], true);
    }
    #endregion

    /// <summary>
    /// With _localizable, _text is looked up as a key, and the key itself is shown when the lookup
    /// returns null.
    /// </summary>
    public void SetText(string _text, bool _localizable)
    {
        if (_localizable)
        {
            string newText = LocalizationManager.getInstance().GetText(_text);
            if (newText == null)
            {
                text.text = _text;
            }
            else
            {
                text.text = newText;
            }
        }
        else
        {
            text.text = _text;
        }
    }

    public void IndicatorDegreesReset()
    {
        indicatorHandDegrees = 0f;
    }
    public void IndicatorDegreesSet(float _degrees)
    {
        indicatorHandDegrees = _degrees;
    }
    public void IndicatorDegreesIncrease(float _amount)
    {
        indicatorHandDegrees += _amount;
    }
    public float GetIndicatorHandAmout()
    {
        return indicatorHandDegrees;
    }

    void Awake()
    {
        // Falls back to the main camera when none is assigned in the inspector.
        if (cam == null)
        {
            cam = Camera.mainCamera;
        }

        if (textPrev == null)
        {
            textPrev = string.Empty;
        }

        if (textPost == null)
        {
            textPost = string.Empty;
        }

        camTr = cam.transform;
        tr = transform;
        text = GetComponentInChildren<exSpriteFont>();

        if (type == Type.IndicatorHand)
        {
            indicatorHandLineRenderer = GetComponentInChildren<LineRenderer>();
        }
    }

    void Start()
    {
    }

    void Update()
    {
        // Only Timer and Amount boards redraw here. Text and List boards change only when their
        // methods call SetText, and the hand is drawn in LateUpdate.
        switch (type)
        {
            case Type.Timer:
                {
                    if (timerRun)
                    {
                        // timerScale scales elapsed time: at 2, each real second adds two seconds
                        // to the timer.
                        timerTime += Time.deltaTime * timerScale;
                    }
                    SetText(GetTimeString(), false);
                    break;
                }
            case Type.Amount:
                {
                    string patternFormat = "{0:0}";

                    if (amountDecimals == 0)
                    {
                        patternFormat = "{0:0}";
                    }
                    else if (amountDecimals == 1)
                    {
                        patternFormat = "{0:0.0}";
                    }
                    else if (amountDecimals == 2)
                    {
                        patternFormat = "{0:0.00}";
                    }
                    else
                    {
                        patternFormat = "{0:0.000}";
                    }

                    SetText(string.Format(patternFormat, amountCurrent), false);
                    break;
                }
        }
    }
    void LateUpdate()
    {
        if (type == Type.IndicatorHand)
        {
            indicatorHandLineRenderer.SetPosition(0, tr.position);
            // Point 1 is the hand tip on a circle of radius indicatorHandLenght around tr.position;
            // 0 degrees points along +X.
            Vector3 positionToTarget = tr.position + new Vector3(Mathf.Cos(indicatorHandDegrees * Mathf.Deg2Rad) * indicatorHandLenght, Mathf.Sin(indicatorHandDegrees * Mathf.Deg2Rad) * indicatorHandLenght, 0);
            indicatorHandLineRenderer.SetPosition(1, positionToTarget);
        }

        if (oriented)
        {
            // Aims the board along the camera's forward direction with the camera's up, so it
            // stays parallel to the screen instead of pointing at the camera's position.
            tr.LookAt(tr.position + camTr.forward, camTr.rotation * Vector3.up);
        }
    }
}
