/*
 * Runs the weight-lifting event as a state machine: SetState performs entry actions and Update
 * runs per-frame logic for the current State. One try goes from weight selection, through
 * standing, into up to four lifting stages. phase 0 to 3 indexes the threshold and decay tables,
 * and the try ends in success or fault. Tries repeat until tries reaches zero, then finishing,
 * results and the scoreboard follow. tapsAccumulated is the lift power: tap speed raises it and a
 * weight-dependent decay lowers it. In timer, the main slot times states, sub-timer 0 times the
 * swear bubble and pose changes, and sub-timer 1 spaces effort sounds.
 */
using UnityEngine;
using System.Collections;

public class SportEventWeightLifting : SportEvent
{

	private const float	TIME_INTRODUCTION = 2.0f;
	private const float	TIME_SHOW_SUCCES = 4.0f;
	private const float TIME_SHOW_FAULT = 4.0f;
	private const float	TIME_SHOW_FINISH = 2.0f;
	/// <summary>
	/// The digits in the names do not follow declaration order; only the SetState calls fix the
	/// sequence.
	/// </summary>
	private enum State{
		_None = 0,
		_0_Introduction,
		_1_SelectWeight,
		_2_Standing,
		_3_LiftingA,
		_4_LiftingB,
		_5_LiftingC,
		_6_LiftingD,
		_5_Succes,
		_8_Fault,
		_6_Finishing,
		_7_Results,
		_9_Ending
	}


	private State currState;

	public	DataBoard weightIndicator   ;
	
	public	WeightSelector		weightSelector;
	public	Pesas 				pesas;

	public	AudioClip[]			effortAudioClip;
	public	AudioClip			effortExtraAudioClip;
	public	AudioClip			lastEffortAudioClip;
	private	bool				lastEffort;
	public	AudioClip[]			accomplishAudioClip;
	public	LineRenderer[ ]		levelBar;
	
	
	/// <summary>
	/// During phase p, power starts at entry p and the goal is entry p+1. Falling below entry p
	/// minus TAPS_FAULT is a fault. For phase 0 that means start 0.05, goal 0.27, fault below
	/// -0.15.
	/// </summary>
	private	static float[]	TAPS_START_LIFTING	= { 0.05f, 0.27f, 0.56f, 0.84f , 1.0f };
	/// <summary>
	/// Per-phase decay factor, rising with each stage so later stages need faster tapping.
	/// </summary>
	private	static float[]	DEC_WEIGHT			= { 0.015f, 0.019f, 0.023f, 0.027f };
	private	static float	CONV_LIFTING_TAPS			= 0.0125f;
	private const	float	TAPS_FAULT			= 0.20f;
	private	const	float 	POW_WEIGHT			= 5.5f;
	private	const	int		MAX_TRIES			= 3;

	private	int				phase;
	private	float			tapsAccumulated;
	private	bool 			actionClicked;
	/// <summary>
	/// True once the current phase's goal is passed while the action press is awaited. It is
	/// static, so all instances share it.
	/// </summary>
	private static bool 	minLiftingSucces = false;
	private	int				frameWL;
	private	float			totalWeight;
	private	static string[]	RESULT_PHRASE		= {
											"WEIGHT_LIFTING_FAULT",
											"WEIGHT_LIFTING_LOST",
											"WEIGHT_LIFTING_WIN",
											"WEIGHT_LIFTING_WIN_AND_RECORD",
											"WEIGHT_LIFTING_SEND_AND_AWAIT",
											"WEIGHT_LIFTING_RECORD_SEND_AND_AWAIT"
											};

	/// <summary>
	/// Swear bubble heights, indexed by phase.
	/// </summary>
	private	static float[] SWEAR_Y		= { 9f, 22f, 23f, 23f };
	/// <summary>
	/// Resets the whole event to three tries, zero total weight and phase 0, with the weight
	/// selector hidden.
	/// </summary>
	override protected void SetupStart()
	{
		phraseResult 			= RESULT_PHRASE;
		tries 					= MAX_TRIES;
		InputGame.GetInstance().SetTimeCount(1.0f);
		sportType				= Game.SportType.eventWeightLifting;
		power.SetPercentage( TAPS_START_LIFTING[ 0 ] );
		weightSelector.Restart();
		weightSelector.gameObject.SetActiveRecursively( false );
		totalWeight				= 0;
		phase					= 0;
		prota.SetWL_Succes_idle();
		base.SetupStart();
	}

	/// <summary>
	/// Prepares each try: input stays disabled until _2_Standing, power returns to the first
	/// threshold, all three level bars turn red, and the weight selector is shown.
	/// </summary>
	override protected void SetupTrie()
	{
		base.SetupTrie();
		InputGame.GetInstance().Disable();
		prota.SetWL_Succes_idle();
		pesas.ShowBarra();
		weightIndicator.AmountSet( WeightSelector.currentWeight );
		tapsAccumulated					= TAPS_START_LIFTING[0];
		minLiftingSucces				= false;
		power.SetPercentage( tapsAccumulated );
		actionClicked					= false;
		phase							= 0;
		InputGame.GetInstance().FlashOffActionButton();
		lastEffort						= false;
		levelBar[ 0 ].SetColors( Color.red, Color.red );
		levelBar[ 1 ].SetColors( Color.red, Color.red );
		levelBar[ 2 ].SetColors( Color.red, Color.red );
		weightSelector.gameObject.SetActiveRecursively( true );
		weightSelector.InitializeSliderBarAnchor();
	}
	
	
	public override float GetCalories()
	{
		return calories * 0.0005f;
	}

	override protected IEnumerator  Ending( float _newScore )
	{
		// Starts the base Ending as a separate coroutine and returns after one frame without
		// waiting for it.
		base.StartCoroutine( base.Ending( _newScore ) );
		yield return null;
	}
	
	private void SetState( State _state )
	{
		currState = _state;
		switch( currState )
		{
		case State._0_Introduction:
			SetupStart();
			// Update runs UpdateTutorial here. StartEvent moves the event on to _1_SelectWeight.
			timer.Set( TIME_INTRODUCTION );
			break;
		case State._1_SelectWeight:
			SetupTrie();
			break;
		case State._2_Standing:
			weightIndicator.AmountSet( WeightSelector.currentWeight );
			pesas.SetWeight( WeightSelector.currentWeight );
			// Time.frameCount modulo the array length picks a varying clip.
			SoundManager.Instance.Play2DSound( supportersGoodAudioClip[ Time.frameCount % supportersGoodAudioClip.Length ] );
			SoundManager.Instance.Play2DSound( accomplishAudioClip[ Time.frameCount % accomplishAudioClip.Length ], 1.0f, 0.8f, 1.0f );
			prota.SetReadyWL();
			pesas.HideBarra();
			InputGame.GetInstance().Enable();
			break;
		case State._3_LiftingA:
			prota.SetReadyWL_idle();
			timer.Set(0.5f);
			// Each stage entry resets power to that phase's start value, discarding any overshoot
			// from the previous stage.
			tapsAccumulated = TAPS_START_LIFTING[ phase ];
			break;
		case State._4_LiftingB:
			phase ++;
			prota.SetWL_LiftingA();
			timer.Set(1);
			tapsAccumulated = TAPS_START_LIFTING[ phase ];
			break;
		// No timer is set here; phase 2 in Update just follows the animation frame.
		case State._5_LiftingC:
			phase ++;
			prota.SetWL_LiftingB_idle();
			tapsAccumulated = TAPS_START_LIFTING[ phase ];
			break;
		case State._6_LiftingD:
			phase ++;
			prota.SetWL_LiftingC();
			timer.Set(1);
			tapsAccumulated = TAPS_START_LIFTING[ phase ];
			break;
		case State._5_Succes:
			SoundManager.Instance.Play2DSound( accomplishAudioClip[ Time.frameCount % accomplishAudioClip.Length ], 1.0f, 0.5f, 1.0f );
			SoundManager.Instance.Play2DSound( supportersGoodAudioClip[ Time.frameCount % supportersGoodAudioClip.Length ] );
			prota.HideSwear();
			// A success adds the chosen weight to totalWeight, records the try and uses up one
			// try.
			totalWeight += WeightSelector.currentWeight;
			pesas.SoltarBarra();
			EndingTrie( WeightSelector.currentWeight );
			-- tries;
			prota.SetWL_Succes();
			timer.Set(TIME_SHOW_SUCCES);
			break;
		case State._8_Fault:
			SoundManager.Instance.Play2DSound( supportersBadAudioClip[ Time.frameCount % supportersBadAudioClip.Length ] );
			pesas.SoltarBarra();
			EndingTrie( 0.0f );
			-- tries;
			prota.SetWL_Fault();
			timer.Set(TIME_SHOW_FAULT);
			// Sub-timer 0 switches to the idle fault pose after 1.5 s, while the main timer holds
			// the state for 4 s.
			timer.Set( 0, 1.5f );
			break;
		case State._6_Finishing:
			break;
		case State._7_Results:
			timer.Set(TIME_SHOW_FINISH);
			break;
		case State._9_Ending:
			base.StartCoroutine( SetupScoreboardEnding( totalWeight ) );
			break;
		}
	}
	
	public override void Update ()
	{
		base.Update();
		
		switch( currState )
		{
		case State._0_Introduction:
			UpdateTutorial();
			break;
		case State._1_SelectWeight:
			pesas.SetWeight( WeightSelector.currentWeight );
			// Selection ends once the weight selector has deactivated itself.
			if( !weightSelector.gameObject.active )
			{
				SetState( State._2_Standing );
			}
			break;
		case State._2_Standing:
			// The first tap starts stage A, showing the swear bubble and arming sub-timer 0 for
			// TAPS_FAULT seconds.
			if( InputGame.GetInstance().GetTapsSpeed() > 0 )
			{
				if( timer.EndSet( 1, 0.7f + Random.Range(0.0f, 0.5f) ) )
				{
					SoundManager.Instance.Play2DSound( effortAudioClip[ Time.frameCount % effortAudioClip.Length ] );
				}
				prota.ShowSwear( SWEAR_Y[0] );
				timer.Set( 0, TAPS_FAULT );
				SetState( State._3_LiftingA );
			}
			break;
		case State._3_LiftingA:
		case State._4_LiftingB:
		case State._5_LiftingC:
		case State._6_LiftingD:
			// At 240 the effective load equals the weight (240^5.5 / 240^4.5 = 240). At 120 it is
			// about 120 × 0.5^4.5 ≈ 5.3, so heavier weights decay much faster.
			float effectiveLoad = Mathf.Pow( WeightSelector.currentWeight, POW_WEIGHT ) / Mathf.Pow( 240, POW_WEIGHT - 1.0f );
			if( actionClicked )
			{
				// actionClicked stays true only while GetActionClicked() keeps reporting true.
				actionClicked = InputGame.GetInstance().GetActionClicked();
			}
			if( actionClicked )
			{
				// While actionClicked is true, taps are ignored and only decay applies. With phase
				// 0 and weight 240, power falls by 0.015 × 240 × 0.0125 = 0.045 per second.
				tapsAccumulated += -DEC_WEIGHT[ phase ] * effectiveLoad * Time.deltaTime * CONV_LIFTING_TAPS;
			}
			else
			{
				// Tap speed 3.6 holds power still at phase 0 and weight 240. Tap speed 10 adds (10
				// - 3.6) × 0.0125 = 0.08 per second, so going from 0.05 to 0.27 takes about 2.75
				// s.
				tapsAccumulated += ( InputGame.GetInstance().GetTapsSpeed() - DEC_WEIGHT[ phase ] * effectiveLoad ) * Time.deltaTime * CONV_LIFTING_TAPS;
			}
			power.SetPercentage( tapsAccumulated );
			if( phase == 0 )
			{
				
			}
			else if( phase == 1 )
			{
				if( timer.End() || timer.IsEnd() )
				{
					// Maps power to an animation frame across the phase range, widened by the
					// fault margin. For example, at power 0.4 the fraction is (0.4 - 0.07) / (0.56
					// - 0.27 + 0.4) ≈ 0.48 of GetPhaseFrames(1).
					frameWL = (int)( pesas.GetPhaseFrames( phase ) * ( tapsAccumulated - ( TAPS_START_LIFTING[ phase ] - TAPS_FAULT ) ) / ( TAPS_START_LIFTING[ phase + 1 ] - TAPS_START_LIFTING[ phase ] + 0.4f ) );
					pesas.SetFramePhase( frameWL, phase + 1 );
					prota.SetWL_LiftingB( frameWL );
				}
				else
				{
					pesas.SetFramePhase( prota.sprite.spanim.GetCurFrameIndex(), phase );
				}
			}
			else if( phase == 2 )
			{
				pesas.SetFramePhase( prota.sprite.spanim.GetCurFrameIndex(), phase + 1 );
			}
			else if( phase == 3 )
			{
				if( timer.End() )
				{
					prota.SetWL_LiftingC_idle();
				}
				if( timer.IsEnd() )
				{
					pesas.SetFramePhase( prota.sprite.spanim.GetCurFrameIndex(), phase + 2 );
				}
				else
				{
					pesas.SetFramePhase( prota.sprite.spanim.GetCurFrameIndex(), phase + 1 );
				}
			}
			if( timer.End( 0 ) )
			{
				prota.HideSwear();
			}
			if( !minLiftingSucces )
			{
				// Once per try in the last stage, power above 0.955 triggers the last-effort
				// bubble and sound.
				if( !lastEffort && phase == 3 && tapsAccumulated > TAPS_START_LIFTING[4] - 0.045f )
				{
					prota.ShowSwear( SWEAR_Y[ phase ] );
					timer.Set( 0, 0.45f );
					SoundManager.Instance.Play2DSound( lastEffortAudioClip );
					lastEffort = true;
				}
				// In phases 0 to 2, passing the goal waits for an action press with the button
				// flashing. Passing it in phase 3 succeeds at once.
				if( tapsAccumulated > TAPS_START_LIFTING[ phase + 1 ] )
				{
					if( phase < 3 )
					{
						if( timer.IsEnd( 0 ) )
						{
							if( timer.EndSet( 1, 0.7f + Random.Range(0.0f, 0.5f) ) )
							{
								SoundManager.Instance.Play2DSound( effortAudioClip[ Time.frameCount % effortAudioClip.Length ] );
							}
							prota.ShowSwear( SWEAR_Y[ phase ] );
							timer.Set( 0, 0.45f );
						}
						minLiftingSucces = true;
						InputGame.GetInstance().FlashActionButton();
					}
					else
					{
						SetState( State._5_Succes );
					}
				}
				else
				{
					// Power more than TAPS_FAULT below the goal shows strain, but only while no
					// bubble is showing.
					if( timer.IsEnd( 0 ) && tapsAccumulated < TAPS_START_LIFTING[ phase + 1 ] - TAPS_FAULT )
					{
						if( timer.EndSet( 1, 0.7f + Random.Range(0.0f, 0.5f) ) )
						{
							SoundManager.Instance.Play2DSound( effortAudioClip[ Time.frameCount % effortAudioClip.Length ] );
						}
						prota.ShowSwear( SWEAR_Y[ phase ] );
						timer.Set( 0, 0.45f );
					}
					// Dropping below the phase start minus TAPS_FAULT is a fault. So is a fresh
					// action press before the goal is reached.
					if( tapsAccumulated < TAPS_START_LIFTING[ phase ] - TAPS_FAULT )
					{
						SetState( State._8_Fault );
					}
					else if( !actionClicked && InputGame.GetInstance().GetActionClicked() )
					{
						SetState( State._8_Fault );
					}
				}
			}
			else
			{
				// While a press is awaited, the phase's level bar flashes green and red every 15
				// frames. Power must stay within TAPS_FAULT of the goal, or the try is a fault.
				Color colorFlashAction = ( Time.frameCount / 15 ) % 2 == 0 ? 
					Color.green :
					Color.red;
				if( phase < 3 )
				{
					levelBar[ phase ].SetColors( colorFlashAction, colorFlashAction );
				}
				if( tapsAccumulated < TAPS_START_LIFTING[ phase + 1 ] - TAPS_FAULT )
				{
					SetState( State._8_Fault );
				}
				else if( tapsAccumulated > TAPS_START_LIFTING[ phase + 1 ] + TAPS_FAULT )
				{
					SetState( State._8_Fault );
				}
				else if( InputGame.GetInstance().GetActionClicked() )
				{
					levelBar[ phase ].SetColors( Color.green, Color.green );
					if( timer.IsEnd( 0 ) ) 
					{
						timer.Set( 1, 1 );
						SoundManager.Instance.Play2DSound( effortExtraAudioClip );
						prota.ShowSwear( SWEAR_Y[ phase ] );
						timer.Set( 0, 0.45f );
					}
					// Setting actionClicked means that, in the next stage, holding the press stops
					// taps and leaves only the decay.
					actionClicked	= true;
					minLiftingSucces = false;
					InputGame.GetInstance().FlashOffActionButton();
					if( phase == 0 )
					{
						SetState( State._4_LiftingB);
					}
					else if( phase == 1 )
					{
						SetState( State._5_LiftingC);
					}
					else if( phase == 2 )
					{
						SetState( State._6_LiftingD );
					}
					else
					{
						SetState( State._5_Succes );
					}
				}
			}
			break;
		case State._5_Succes:
			if( timer.End(0) )
			{
				prota.SetWL_Succes_idle();
			}
			// End() is true only on the first expiry, so IsEnd() keeps the condition true on later
			// frames while pesas.soltado is still true.
			if( (timer.End() || timer.IsEnd()) && !pesas.soltado )
			{
				if( tries > 0 )
				{
					SetState( State._1_SelectWeight );
				}
				else
				{
					SetState( State._6_Finishing );
				}
			}
			break;
		case State._8_Fault:
			if( timer.End(0) )
			{
				prota.SetWL_Fault_idle();
			}
			if( (timer.End() || timer.IsEnd()) && !pesas.soltado )
			{
				if( tries > 0 )
				{
					SetState( State._1_SelectWeight );
				}
				else
				{
					SetState( State._6_Finishing );
				}
			}
			break;
		case State._6_Finishing:
			// Results follow in the same frame, whatever GameOver returns.
			if( GameOver( totalWeight ) )
			{
				print("GAME OVER");
			}
			SetState( State._7_Results );
			break;
		case State._7_Results:
			if( timer.End() )
			{
				SetState( State._9_Ending );
			}
			break;	
		}
		
	}
	
	public override void Start ()
	{
		base.Start();
		// The event always opens with the introduction state.
		SetState( State._0_Introduction );
	}
	
	public override void StartEvent()
	{
		// The state is switched before the base StartEvent runs.
		SetState( State._1_SelectWeight );
		base.StartEvent();
	}
}
