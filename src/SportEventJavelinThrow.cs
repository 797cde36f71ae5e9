using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Javelin event run as a state machine: introduction, stand, run-up, throw, flight, then finishing
/// or fault, repeated until the tries run out and the best throw is submitted.
/// </summary>
public class SportEventJavelinThrow : SportEvent
{	
	enum State
	{
		_None,
		_0_Introduction,
		_1_Stand,
		_1_Race,
		_2_Throwing,
		_2_JavelineFly,
		_3_Finishing,
		_4_Results,
		_5_Fault,
		_6_Ending		
	};
	
	/// <summary>
	/// Change only through SetState, because each state sets its timers and input when it is
	/// entered.
	/// </summary>
	State currState;
	
	const float TIME_INTRODUCTION = 2.0f;
	const float TIME_STAND = 2.0f;
	const float TIME_SHOW_FINISH = 2.0f;

	const int MAX_TRIES = 3;								// maximo lanzamientos

	public DataBoard degrees;							// radios a escalar para mostrar los graus del ángulo de lanzamiento;
	public DataBoard bestThrow;
	float bestThrowLenght;

	public GameObject start;
	public GameObject finish;
	
	public GameObject 	minMark;
	public GameObject 	limit100mts;	
	
	public GameObject javelin;											// jabalina
	public GameObject javelinShadow;									// sombra de la jabalina		
	public Material javelinShadowMaterial;
	
	const float GRAVITY = 2.8f;											// gravedad durante el vuelo de la jabalina
	public const float FACTOR_THROW = 0.201f;							// factor de conversión de los taps a speed de lanzamiento de la jabalina
	
	float ratioMin;										// minimo en verde antes de poder lanzar
	float ratioMax;										// maximo en el que se aguanta el lanzamiento antes de la falta
	float VEL_DEGREES = 75f;							// velocidad de incremento del ángulo de lanzamiento
	float MIN_DEGREES = 10f;
	float MAX_DEGREES = 80f;
	
	public GameObject sandSplash;						// arena salpicada por la jabalina
	public Vector3 advanceJavelin;						// avance
	Vector3 camExtraDisp;								// desplazamiento del extra del follow, cuando la cámara sigue a la jabalina
	bool flying;
	
	public AudioClip flyJavelinAudioClip;
	protected AudioSource sndJavelinFly;
	
	float currentThrowLenght;							// distancia de lanzamiento actual
		
	/// <summary>
	/// Order matters: the base class picks these phrases by position, so keep the same six-entry
	/// layout.
	/// </summary>
	static string[] RESULT_PHRASE = {"JAVELIN_FAULT","JAVELIN_LOST","JAVELIN_WIN","JAVELIN_WIN_AND_RECORD",
															"JAVELIN_SEND_AND_AWAIT","JAVELIN_RECORD_SEND_AND_AWAIT"};
	
	protected override  void SetupStart()
	{
		phraseResult = RESULT_PHRASE;
		
		// initialize variables
		tries = MAX_TRIES;
		// The tap time count is the try count plus a half, here 3.5.
		InputGame.GetInstance().SetTimeCount(MAX_TRIES + 0.5f);	// se pide un tap extra, por eso se le incrementa
		sportType = Game.SportType.eventJavelinThrow;

		prota.SetJavelinStand();
		prota.posInit = prota.tr.position;

		power.SetPercentage(0.0f);
		
		prota.angleDeg = MIN_DEGREES;
		degrees.IndicatorDegreesSet(prota.angleDeg);
		
		base.SetupStart();
	}
	
	protected override void SetupTrie()
	{
		// initialize variables
		base.SetupTrie();
		
		currentThrowLenght = 0f;
			
		prota.SetJavelinStand();
		prota.croshFinishLine = false;
		
		prota.angleDeg = MIN_DEGREES;
		prota.SetPosInit();
		prota.CamFollow();
		
		starter.StandWithFlags();
			// Puts the angle indicator back to MIN_DEGREES so each try starts its angle from 10.
			degrees.IndicatorDegreesSet(prota.angleDeg);
		power.SetPercentage(0f);
		
		flying = false;
		
		if (sandSplash != null) sandSplash.SetActiveRecursively(false);
	}
		
	public override float GetCalories()
	{
		return (calories * 0.0003f);
	}
	
	protected override IEnumerator Ending(float _newScore)
	{
		yield return StartCoroutine(base.Ending(_newScore));
	}
	
	void SetState(State _state)
	{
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
			
			InputGame.GetInstance().Enable();
			InputGame.GetInstance().Reset(0f);
			break;
			
		case State._1_Race:
			
			// Time.frameCount modulo the clip count picks a supporter clip with no random
			// generator; an empty clip array would throw here.
			SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);			
			prota.SetJavelinRun();
			break;
						
		case State._2_Throwing:
			prota.CamFree();
			break;
			
		case State._2_JavelineFly:
			
			
			sndJavelinFly = SoundManager.Instance.Play2DSound(flyJavelinAudioClip, true);
			
			// The throw branch may have launched the javelin already; the position is reset only
			// when it has not.
			if (!flying)
			{
				javelin.transform.position = prota.tr.position + new Vector3(19.6f,35.3f,0f);
				javelin.transform.rotation = Quaternion.Euler(0,0,prota.angleDeg);
			}
			break;
		
		case State._3_Finishing:
			// The stored length is submitted before tries drops, so the try that just ended is the
			// one recorded.
			EndingTrie(GetCurrentThrowLenght());
			tries--;
			
			timer.Set(TIME_SHOW_FINISH);
			break;
			
		case State._4_Results:
			timer.Set(TIME_SHOW_FINISH);
			break;
			
		case State._5_Fault:
			InputGame.GetInstance().Reset(0f);
			result = Result._0_Fault;
			
			prota.CamFree();
			prota.SetJavelinRun();
			prota.croshFinishLine = true;

			starter.SetFaultFlag();
			// A fault counts as a used try with a length of zero.
			EndingTrie(0f);
			tries--;
			
			SoundManager.Instance.Play2DSound(supportersBadAudioClip[Time.frameCount % supportersBadAudioClip.Length]);

			timer.Set(TIME_SHOW_FINISH);
			break;
			
		case State._6_Ending:
			StartCoroutine(SetupScoreboardEnding(bestThrowLenght));
			break;
		}
	}		
	
	/// <summary>
	/// Runs once per frame during flight. Gravity is added to velocity before the move, and height
	/// is scaled by 0.4 so the arc stays flat on screen.
	/// </summary>
	public void FlyJavelin()
	{
		// avanza la jabalina y la rota de acuerdo a su movimiento			
		advanceJavelin += Vector3.down * (GRAVITY * Time.deltaTime);
		javelin.transform.position += (new Vector3(advanceJavelin.x,advanceJavelin.y * 0.4f,0f) * Time.deltaTime * 57.5f);
		// The nose follows the flight path: 40 times the y/x slope, clamped to ±80 degrees, plus a
		// small sine wobble. advanceJavelin.x must not be zero; the launch angle is at most 80, so
		// cos stays positive.
		javelin.transform.rotation = Quaternion.Euler(0,0,  2.5f * Mathf.Sin(Time.time * 15f)  + Mathf.Clamp(40f*advanceJavelin.y/advanceJavelin.x, -80f, 80f));		
		// The shadow stays at the athlete's ground height and trails the javelin by 2 units in x.
		javelinShadow.transform.position = new Vector3(javelin.transform.position.x - 2f, prota.tr.position.y, javelin.transform.position.z);
		javelinShadow.transform.rotation = Quaternion.identity;
			
		// avanza la cámara siguiendo a la jabalina durante su vuelo
		camExtraDisp.x -= Time.deltaTime * 13f;
		
		Camera.mainCamera.transform.position = new Vector3(
			javelin.transform.position.x + prota.camDisp.x + camExtraDisp.x, 
			prota.tr.position.y + prota.camDisp.y,
			javelin.transform.position.z + prota.camDisp.z);
		
		// actualiza la distancia de la jabalina
		bestThrow.AmountSet(GetCurrentThrowLenght(true));
				
		// avanza la cámara manteniendo su altura máxima durante el vuelo
		if (javelin.transform.position.y > prota.camTr.position.y) 
		{
			// The camera only rises, never drops, so it keeps the highest point of the flight.
			prota.camTr.position += Vector3.up * (javelin.transform.position.y - prota.camTr.position.y);
		}
	}
	
	void Update()
	{					
		base.Update();

		// state machine
		switch (currState) {
		
		case State._0_Introduction:
			UpdateTutorial();
			break;
			
		case State._1_Stand:
			// End() or IsEnd() lets the race start on the frame the timer expires or on any later
			// frame, once a tap speed exists.
			if (timer.End() || timer.IsEnd())
			{
				if (InputGame.GetInstance().GetTapsSpeed() > 0f) 
				{
					InputGame.GetInstance().Reset(0f);
					SetState(State._1_Race);
				}
			}
			break;
			
		case State._1_Race:
			
			// ratioMin reaches 1 only when the athlete is 50 units short of minMark. The valid
			// throw zone is ratioMin >= 1 and ratioMax <= 1, which means past that point and not
			// beyond finish.
			ratioMin = (prota.tr.position.x - start.transform.position.x)/(-50f + minMark.transform.position.x - start.transform.position.x);
			ratioMax = (prota.tr.position.x - start.transform.position.x)/  (0f + finish.transform.position.x - start.transform.position.x);
		
			
			if (InputGame.GetInstance().GetActionClicked()) 
			{
				//  La condición de convertirse en válido es que dentro de la zona verde se efectue el 'CLICK' para lanzar la jabalina. 
				//  Si se deja correr más, directamente será falta.
				
				if (ratioMin >= 1f && ratioMax <= 1f) 
				{
					prota.SetJavelinThrow();
					SetState(State._2_Throwing);
				} 
				else 
				{
					prota.croshFinishLine = true;
					SetState(State._5_Fault);
				}
			} 
			else if (ratioMax > 1f)
			{
				prota.croshFinishLine = true;
				SetState(State._5_Fault);
			}
			else 
			{
				prota.fixedSpeed = prota.GetTapsConversion();
				// Power is the tap speed over timeCount*17. With timeCount 3.5 the bar is full at
				// a tap conversion of 59.5.
				power.SetPercentage(prota.GetTapsConversion() / (InputGame.GetInstance().timeCount * 17f));
			}
			break;
			
		case State._2_Throwing:
			
			// The athlete keeps moving while the angle is set, so crossing finish here is still a
			// fault.
			ratioMax = (prota.tr.position.x - start.transform.position.x)/  (0f + finish.transform.position.x - start.transform.position.x);
			
			if (ratioMax > 1f)
			{
				prota.croshFinishLine = true;
				SetState(State._5_Fault);
				return;
			}			
			
			if (InputGame.GetInstance().GetActionClicked()) 
			{
				prota.angleDeg = Mathf.Clamp(prota.angleDeg + (VEL_DEGREES * Time.deltaTime),MIN_DEGREES,MAX_DEGREES);
				degrees.IndicatorDegreesSet (prota.angleDeg);
				
				// Holding until the angle reaches 80 releases the javelin, once the throw
				// animation has ended and the javelin has its launch velocity.
				if (prota.angleDeg >= MAX_DEGREES && flying)
				{
					SetState(State._2_JavelineFly);
				}
				else
				{
					// mientras dura la animación se queda la jabalina en posición inicial
					if (prota.AnimIsEnd())
					{
						if (!flying)
						{
							// guarda posición de la jabalina ahora que tiene la posición final de la anim
							javelin.transform.position = prota.tr.position + new Vector3(19.6f,35.3f,0f);
							javelin.transform.rotation = Quaternion.Euler(0,0,prota.angleDeg);
							camExtraDisp = Vector3.zero;
						}
						flying = true;
					}
					
					// durante el vuelo de la jabalina
					if (flying)
					{
						// The launch velocity is recomputed every held frame from the current
						// angle (degrees times pi/180) and the run speed times FACTOR_THROW.
						advanceJavelin = new Vector3(Mathf.Cos(prota.angleDeg*Mathf.Deg2Rad),Mathf.Sin(prota.angleDeg*Mathf.Deg2Rad),0f); 
						advanceJavelin *= (prota.fixedSpeed*FACTOR_THROW);
						
						FlyJavelin();
					}					
				}
			}
			else 
			{			
				// Letting go releases the javelin. If it was still in the animation, the velocity
				// comes from the angle reached so far.
				if (!flying)
				{
					advanceJavelin = new Vector3(Mathf.Cos(prota.angleDeg*Mathf.Deg2Rad),Mathf.Sin(prota.angleDeg*Mathf.Deg2Rad),0f); 
					advanceJavelin *= (prota.fixedSpeed*FACTOR_THROW);

					camExtraDisp = Vector3.zero;
				}
				SetState(State._2_JavelineFly);
			}
			break;
			
		case State._2_JavelineFly:
			FlyJavelin();
			
			// si la jabalina para, pasa a mostrar results
			if (javelin.transform.position.y < prota.posInit.y - 3f*Mathf.Clamp(advanceJavelin.y/advanceJavelin.x,-2f,2f)) 
			{
				sndJavelinFly.Stop();
				
				// The distance is frozen before the javelin is snapped down, so the snap does not
				// change the score.
				PushCurrentThrowLenght();
				
				// ajusta posición final de la jabalina al suelo
				javelin.transform.Translate(0f,prota.posInit.y - 3f*Mathf.Clamp(advanceJavelin.y/advanceJavelin.x,-2f,2f) - javelin.transform.position.y,0f);
				
				// muestra efecto de arena
				if (sandSplash != null) 
				{
					sandSplash.SetActiveRecursively(true);
					sandSplash.transform.position = javelin.transform.position;
					sandSplash.transform.Translate(-15f*Mathf.Clamp(advanceJavelin.y/advanceJavelin.x,-1.2f,1.2f),prota.tr.position.y-2f- sandSplash.transform.position.y,0f);
					sandSplash.GetComponent<exSprite>().spanim.Play("arena_2");
					
					SoundManager.Instance.Play2DSound(prota.sandSplashAudioClip);
					SoundManager.Instance.Play2DSound(supportersGoodAudioClip[Time.frameCount % supportersGoodAudioClip.Length]);
				}
				
				// A javelin that lands before the finish mark gives zero or less, which counts as
				// a fault.
				if (GetCurrentThrowLenght() <= 0f)
				{
					SetState(State._5_Fault);
				}
				else
				{
					SetState(State._3_Finishing);
				}
			}
			break;
		
		
		case State._3_Finishing:
			if (timer.End())
			{
				// The best throw is updated only after the finishing delay, so the try count and
				// best value move on the same frame.
				if (bestThrowLenght < GetCurrentThrowLenght(false))
				{
					bestThrowLenght = GetCurrentThrowLenght(false);
				}
				else
				{
				}
				
				if (tries <= 0)
				{
					if (GameOver(bestThrowLenght)) 
					{
						print ("GAME OVER");
					}
					
					SetState(State._4_Results);
				} 
				else 
				{
					InputGame.GetInstance().Reset(0f);
					
					prota.croshFinishLine = true;
					prota.Reset();
					
					prota.SetJavelinStand();
					SetState(State._1_Stand);
				}
			}
			break;
		
		case State._4_Results:
			if (timer.End())
			{
				SetState(State._6_Ending);
			}
			break;
			
		case State._5_Fault:
			if (timer.End())
			{
				if (tries > 0)
				{
					SetState(State._1_Stand);
				}
				else
				{
					SetState(State._6_Ending);
				}
			}
			break;
			
		case State._6_Ending:
			break;
		
		}		
	}
	
	void PushCurrentThrowLenght()
	{
		currentThrowLenght = GetCurrentThrowLenght(true);
	}
	
	float GetCurrentThrowLenght(bool _realTime = false)
	{
		if (_realTime) 
		{
			// Distance in metres past finish: 0 at finish, 100 at limit100mts. It is negative
			// before finish.
			return 100f*(javelin.transform.position.x - finish.transform.position.x) / (limit100mts.transform.position.x - finish.transform.position.x);
		}
		else
		{
			return currentThrowLenght;
		}
	}
	
	void Start()
	{
		base.Start();
		
		if (javelinShadow != null) 
		{
			javelinShadow.gameObject.GetComponent<MeshRenderer>().materials[0] = javelinShadowMaterial;
			// Both the material array and the material are set to the shadow material.
			javelinShadow.gameObject.GetComponent<MeshRenderer>().material = javelinShadowMaterial;
		}
		
		// Start enters the introduction. StartEvent later moves on to the first stand.
		SetState(State._0_Introduction);
	}
	
	public override void StartEvent()
	{
		SetState(State._1_Stand);
		
		base.StartEvent();
	}	

	public override void OnDisable()
	{
		base.OnDisable();
		if (sndJavelinFly != null && sndJavelinFly.isPlaying)
			sndJavelinFly.Stop();
	}
	
}
