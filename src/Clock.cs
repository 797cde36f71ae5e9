/*
 * Counts down from maxSeconds while initialized, writing the rounded-up seconds into every
 * clockTextFields entry and pulsing the object during the last five seconds. The "count_complete"
 * animation's speed is set so the clip lasts the whole countdown. setMaxSecond starts or restarts
 * a run, and addSeconds restarts it with a changed remaining time. Pause and Resume freeze and
 * unfreeze both the timer and the animation, while Stop rewinds them. onTimeout is raised once per
 * run when the time reaches zero.
 */
using UnityEngine;

public class Clock : MonoBehaviour
{
    public delegate void TimeoutHandler();
	public event TimeoutHandler onTimeout;
    public int maxSeconds;
    public exSpriteFont[] clockTextFields;
    public AudioSource audioSource;
    public AudioClip finalCountSound;
    public AudioClip countTimeOut;

    private bool initialized;
    /// <summary>
    /// True while the three-digit shrink is applied to the text fields.
    /// </summary>
    private bool bIsResizedForLongTime;
    /// <summary>
    /// Makes onTimeout fire once per run; only setMaxSecond clears it.
    /// </summary>
    private bool timeoutCasted;
    /// <summary>
    /// -1 matches no real second, so the first frame of a run that starts at five or fewer seconds
    /// still pulses.
    /// </summary>
    private int lastSecond = -1;
    private float timeLeft;
    private float maxAnimTime;
    private Animation cachedAnim;
	private Vector3 originalScale;
	
	public bool Initialized
	{
		get {return initialized;}
		set {initialized=value;}
	}

    public void Awake()
    {
        cachedAnim = this.animation;
        // The clip length in seconds, used to set the playback speed for each run.
        maxAnimTime = cachedAnim["count_complete"].length;
        timeLeft = maxSeconds;
        this.animation["count_complete"].time = 0;
		originalScale = transform.localScale;
    }
    
    public void Start()
    {
    }

	public void OnEnable()
	{
		// Enabling rewinds the time, animation and scale but does not set initialized. Counting
		// waits for setMaxSecond, Resume or the Initialized setter.
		timeLeft = maxSeconds;
		this.animation["count_complete"].time = 0;
		gameObject.transform.localScale = originalScale;
	}
    
	public void OnDisable()
	{
		Stop();
	}
	
    public void setTimeLeft(float _time)
    {
        timeLeft = _time;
    }

    public float getTimeLeft()
    {
        return timeLeft;
    }

    void Update()
    {
        if (initialized)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
            }
            else
            {
                // The frame that reaches zero raises onTimeout and plays the timeout sound, both
                // only if a handler is attached. Later frames clamp timeLeft to exactly 0.
                if (!timeoutCasted)
                {
                    timeoutCasted = true;
                    if (onTimeout != null)
                    {
                        onTimeout();
                        PlayTimeOutSound();
                    }
                }
                else
                {
                    timeLeft = 0;
                }
            }
            
            // Rounded up, so 4.2 seconds shows 5 and the display reads 0 only once the time is
            // out.
            int seconds = (int)(Mathf.Ceil(timeLeft));
            
            // Once for each new second from 5 down, 0 included, this grows the object to 1.4 times
            // its current scale over 0.3 s. It then returns to originalScale after a 0.3 s delay.
            if (seconds <= 5 && lastSecond != seconds)
            {
                iTween.ScaleTo(gameObject, gameObject.transform.localScale * 1.40f, 0.3f);                
                iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "time", 0.3f, "delay", 0.3f));
                if (audioSource != null && finalCountSound != null)
                {
                    audioSource.clip = finalCountSound;
                    audioSource.Play();
                }
            }

            UpdateText(seconds);
            lastSecond = seconds;            
        }
    }

    public bool isTimeOut()
    {
        return timeLeft <= 0;
    }

    private void UpdateText(int seconds)
    {
        bool resized = bIsResizedForLongTime;
        foreach (exSpriteFont text in clockTextFields)
        {
            // Three-digit values shrink the text by 0.15 per axis and it is restored below 100;
            // the flag, read once for all fields, prevents applying either step twice.
            if (seconds >= 100 && !resized)
            {
                Vector3 scale = text.gameObject.transform.localScale;
                text.gameObject.transform.localScale = new Vector3(scale.x - .15f, scale.y - .15f, scale.z - 0.15f);
                bIsResizedForLongTime = true;
            }
            else if (seconds < 100 && resized)
            {
                Vector3 scale = text.gameObject.transform.localScale;
                text.gameObject.transform.localScale = new Vector3(scale.x + .15f, scale.y + .15f, scale.z + 0.15f);
                bIsResizedForLongTime = false;
            }

            text.text = seconds.ToString();
        }
    }

    public void setMaxSecond(int maxSeconds, bool startAnimation)
    {
		// Restoring originalScale first means the optional pulse's return target, read from
		// localScale, is the original size.
		this.transform.localScale = originalScale;
		if (startAnimation)
		{
			iTween.ScaleTo(gameObject, gameObject.transform.localScale*1.40f, 0.3f);                
			iTween.ScaleTo(gameObject, iTween.Hash("scale", gameObject.transform.localScale, "time", 0.3f, "delay", 0.3f));
		}
		setMaxSecond(maxSeconds);
    }

    public void setMaxSecond(int maxSeconds)
    {
        if (maxSeconds > 0)
        {
            // This speed makes the clip last maxSeconds: a 2 s clip with maxSeconds 10 plays at
            // 0.2. A value of 0 skips this step and its division.
            cachedAnim["count_complete"].speed = maxAnimTime / maxSeconds;
        }

        // Stop runs before the new maxSeconds is stored, so its timeLeft reset uses the old value,
        // which is overwritten just below.
        this.Stop();

        this.maxSeconds = maxSeconds;
        timeLeft = this.maxSeconds;
        this.initialized = true;
        this.timeoutCasted = false;
        cachedAnim.Play();
        this.UpdateText(maxSeconds);
    }
    
    public void addSeconds(int extraSeconds)
    {
        // The remaining time is rounded up before adding, e.g. 3.4 s left plus 5 restarts at 9 s.
        // The result, floored at 0, becomes the new maxSeconds.
        int seconds = (int)Mathf.Ceil(timeLeft) + extraSeconds;
        seconds = (seconds < 0) ? 0 : seconds;
        setMaxSecond(seconds);
        UpdateText(seconds);
    }

    public void addSeconds(int extraSeconds, int maxSeconds)
    {
        int seconds = (int)Mathf.Ceil(timeLeft) + extraSeconds;
        // The cap is applied before the floor, so 8 s left plus 5 with a cap of 10 restarts at 10.
        seconds = (seconds > maxSeconds) ? maxSeconds : seconds;
        seconds = (seconds < 0) ? 0 : seconds;
        setMaxSecond(seconds);
    }

    public void Pause()
    {
        // Speed 0 freezes the clip where it is, and clearing initialized stops Update from
        // counting.
        this.cachedAnim["count_complete"].speed = 0;
        this.initialized = false;
    }

    public void Resume()
    {
        // When maxSeconds is 0, the clock stays paused.
        if (maxSeconds > 0)
        {
            this.cachedAnim["count_complete"].speed = maxAnimTime / maxSeconds;
            this.initialized = true;
        }
    }

    public void Stop()
    {
        this.initialized = false;
        if (cachedAnim != null)
        {
            cachedAnim.Stop();
            // Sampling time 0 puts the object back in the clip's starting pose.
            gameObject.SampleAnimation(cachedAnim["count_complete"].clip, 0);
        }
        timeLeft = maxSeconds;
        lastSecond = -1;
    }
    
    public void PlayTimeOutSound()
    {
        // Plays through the component's own audio property, not the audioSource field.
        audio.PlayOneShot(countTimeOut);
    }
}
