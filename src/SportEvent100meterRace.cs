using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SportEvent100meterRace: 
/// - show the sport event with the elements
/// - show the sport event results
/// </summary>
public class SportEvent100meterRace : SportEvent  
{
	//--------------------------
	// CONST
	//--------------------------
	
	private const float TIME_INTRODUCTION 	= 5f;
	/// <summary>
	/// Durations in seconds for the phases of timer slot -1, plus the length of the turbo.
	/// </summary>
	private const float TIME_SHOW_RACE 		= 3f;
	private const float TIME_COUNTDOWN 		= 2f;
	private const float TIME_SHOW_FINISH 	= 2f;
	/// <summary>
	/// Must agree with the 3 that EndingTrie uses for the try index.
	/// </summary>
	private const int 	MAX_TRIES 			= 3;
	private const float TIME_TURBO 			= 1.5f;
	
	//--------------------------
	// STATES AND VARS
	//--------------------------
	
	private enum State 
	{ 
		_None 			= 0, 
		_0_Introduction,
		_1_Standing,
		_2_Countdown,
		_3_Race,
		_4_Finishing,
		_5_Results,
		_6_Fault,
		_7_Ending
	}
	private State currState;
	
	//--------------------------
	// OBJECTS
	//--------------------------
	
	/// <summary>
	/// DataBoard for final time
	/// </summary>
	public DataBoard 		clockFinish;
	
	/// <summary>
	/// The start and finish objects.
	/// </summary>
	public GameObject 		start, finish;
	
	//--------------------------
	// VARS
	//--------------------------
	private bool 			startedRunning;
	/// <summary>
	/// Reset on each try by SetupTrie, so the turbo can be used once per try.
	/// </summary>
	private bool 			turboAllowed = true;	
	
	//--------------------------
	// VARS
	//--------------------------
	
	private static string[] RESULT_PHRASE = new string[] {
		"RACE_100_FAULT",
		"RACE_100_LOST",
		"RACE_100_WIN",
		"RACE_100_WIN_AND_RECORD",
		"RACE_100_SEND_AND_AWAIT",
		"RACE_100_RECORD_SEND_AND_AWAIT"
	};
	
	//---------------------
	// FUNCTIONS
	//---------------------

	/// <summary>
	/// Setups the start.
	/// </summary>
	protected override void SetupStart() 
	{
		// Phrases
		phraseResult = RESULT_PHRASE;
		
		// Tries
		tries = MAX_TRIES;

		// Speed Reference
		InputGame.GetInstance().SetTimeCount(TIME_COUNTDOWN);
		
		// Sport Data
		sportType = Game.SportType.event100meterRace;

		// Runners position
		prota.SetPos(start.transform.position + Vector3.right * -6f, true);

		// Called last because the base method needs sportType already set.
		base.SetupStart();
	}
	
	/// <summary>
	/// Setups the trie.
	/// </summary>
	protected override void SetupTrie() 
	{
		base.SetupTrie();

		// Runners position
		prota.SetStand();
		// Clears the flag set by a fault or a finish so the runner can race again.
		prota.croshFinishLine = false;
		prota.SetPos(start.transform.position + Vector3.right * -6f, true);
		prota.CamFollow();
		turboAllowed = true;
		
		// Not running yet
		startedRunning = false;
		
		// Meter
		if (power != null)
			power.SetPercentage(0);
	}
	
	/// <summary>
	/// Gets the calories.
	/// </summary>
	/// <returns>The calories.</returns>
	public override float GetCalories() 
	{
		// Calories is the shared static counter, which this class never changes. Example: 10000
		// gives 3 calories.
		return calories * 0.0003f;
	}
	
	/// <summary>
	/// Ending.
	/// </summary>
	/// <returns>The enumerator.</returns>
	/// <param name="_newScore">New score.</param>
	protected override IEnumerator Ending(float _newScore) 
	{	
		// The base Ending is started without being awaited, so this coroutine returns before the
		// user record is saved.
		base.StartCoroutine(base.Ending(_newScore));
		yield return null;
	}
	
	
	//--------------------------
	// STATE MACHINE
	//--------------------------
	
	private void SetState(State _state) 
	{
		currState = _state;
		
		switch (currState) 
		{
		// Intro
		case State._0_Introduction:
			SetupStart();
			
			// Starter and prota position
			starter.Stand();
			
			break;
			
			// Standing		
		case State._1_Standing:
			SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
			SetupTrie();
			// Slot 0 fires the starter's "on your mark" after 1 s. The default slot ends the phase
			// after 3 s.
			timer.Set(0, 1f); // Delay before animate runner
			timer.Set(TIME_SHOW_RACE);
			break;
			
			// countdown
		case State._2_Countdown:
			prota.SetReady();
			
			starter.Ready();
			
			// Take control
			InputGame.GetInstance().Enable();
			
			
			// Slot 0 gives the set pose after 1 s, and the gun fires when the default slot ends at
			// 2 s.
			timer.Set(0, 1f); // Delay before animate runner
			timer.Set(TIME_COUNTDOWN);
			break;
			
			// Race
		case State._3_Race:
			SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
			
			// T0 click clock
			if (clock != null)
				clock.TimerStart();
			
			clockFinish.TimerStart();
			break;
			
			// Finishing
		case State._4_Finishing:
			SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
			
			// The race time goes into the current try.
			EndingTrie(clock.GetTime());
			break;
			
		case State._5_Results:
			timer.Set(TIME_SHOW_FINISH);
			break;
			
			// Player has failed
		case State._6_Fault:
			SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);
			
			// A fault records a zero try and costs one try. The runner is let loose past the line
			// with the camera freed.
			result = Result._0_Fault; // Failed
			prota.CamFree();
			prota.SetRunning();
			prota.croshFinishLine = true;
			
			// The old starter countdown
			starter.Fault();
			
			EndingTrie(0);
			
			tries--;
			
			timer.Set(TIME_SHOW_FINISH);
			
			break;
			
		case State._7_Ending:
			print("Calories:" + GetCalories());
			// The final clock time is submitted. After three faults it is whatever the clock
			// holds, and SetupScoreboardEnding skips sending it only when it is zero.
			base.StartCoroutine(SetupScoreboardEnding(clock.GetTime()));
			break;
		}
	}
	
	//--------------------------
	// UNITY EVENTS
	//--------------------------
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() 
	{
		// Child's parent Update
		base.Update();

		switch (currState) 
		{
		// INTRODUCTION
		case State._0_Introduction:
			UpdateTutorial();
			break;
		
		// STANDING
		case State._1_Standing:
			if(timer.End(0)){
				starter.OnYourMark();
			}
				
			if (timer.End())
			{
				SetState(State._2_Countdown);
			}

			break;
			
		// COUNTDOWN
		case State._2_Countdown:
			
			// User faults
			if (InputGame.GetInstance().GetTapsSpeed() > 0)
			{
				// Any tap before the gun counts as a false start.
				SetState(State._6_Fault);
			}
			// User is ok
			else
			{
				if(timer.End(0)){
					prota.SetSet();
					starter.Set();
				}
				if (timer.End())
				{
					starter.Go();
					SetState(State._3_Race);
				}
			}
			break;
			
		case State._3_Race:
				
			// Has NOT started running yet
			if (!startedRunning && InputGame.GetInstance().GetTapsSpeed() > 0)
			{
				// Slot 1 switches the go pose to the running animation after 0.2 s.
				timer.Set(1,0.2f);
				prota.SetGo();
				startedRunning = true;
			}
			// Not started running yet
			else if (!startedRunning)
			{
				// Until the first tap the clock runs but the runner does not move.
				return;
			}
			if(timer.End(1)){
				prota.SetRunning();
			}
			
			// Prota moves
			float ratio = (prota.transform.position.x - start.transform.position.x) / (finish.transform.position.x - start.transform.position.x);
				
			if (turboAllowed && InputGame.GetInstance().GetActionClicked()) 
			{
				turboAllowed = false;
				// A turbo used in the last 20 % of the track is stronger, 1.6 instead of 1.3, and
				// lasts 1.5 s on slot 0.
				prota.turbo = (ratio > 0.8f)?1.6f:1.3f;
				timer.Set(0, TIME_TURBO);	// Turbo time
			}
			else if (prota.turbo > 1 && timer.End(0)) 
			{
				prota.turbo = 1;
			} 
				
			// Update power meter
			if (power != null)
				power.SetPercentage(prota.GetTapsConversion() / (InputGame.GetInstance().timeCount * 17f));
				
			// Arrive the finish line
			if (ratio >= 1) 
			{
				prota.croshFinishLine = true;
				prota.CamFree();
				// Send click clock
				clock.TimerStop();
				clockFinish.TimerStop();
					
				// Remove control
				InputGame.GetInstance().Disable();
					
				// Next state
				SetState(State._4_Finishing); 
			}
			break;
				
		// FINISHING
		case State._4_Finishing:
			// The runner keeps going 180 units past the line before the results appear.
			if (prota.transform.position.x > 180 + finish.transform.position.x)
			{
				SetState(State._5_Results);
			}
			break;
				
		// RESULT
		case State._5_Results:
		{
			if (timer.End()) 
			{
				SetState(State._7_Ending);
			}
		}
			break;
				
		// Player faults
		case State._6_Fault:
			
			
			// No tries left
			if (timer.End()) 
			{
				// Once tries run out the event ends with no new standing phase.
				if(tries > 0){
					SetState(State._1_Standing);
				}
				else SetState(State._7_Ending);
			}
			
			break;
				
			// Ending
		case State._7_Ending:
			break;
		}
	} 
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() 
	{
		// Child's parent Start
		base.Start();
		
		// State machine
		SetState(State._0_Introduction);
	}
	
	/// <summary>
	/// Starts the event.
	/// </summary>
	public override void StartEvent() 
	{
		SetState(State._1_Standing);
		
		base.StartEvent();
	}
}	
