/*
 * Shows the three medal tiers for a sport: the coin reward for each medal, plus the target mark
 * and its unit. For the championship end screen it shows the rewards instead, with a winner bonus
 * in online championships, and hides the marks. SetMedal and SetFinalMedal play the earned medal's
 * animation after a 0.6 s wait and can then spawn one physics coin per coin earned. Initialize or
 * InitializeForEnd must run first, because mySportType selects the coin count when coins spawn.
 */
using UnityEngine;
using System.Collections;

public class MedalsInSportEvents : MonoBehaviour {
public exSpriteAnimation bronzeMedal;
public exSpriteAnimation silverMedal;
public exSpriteAnimation goldMedal;

public exSpriteFont bronzeCoins;
public exSpriteFont silverCoins;
public exSpriteFont goldCoins;

public exSpriteFont bronzeTime;
public exSpriteFont silverTime;
public exSpriteFont goldTime;

private Game.SportType mySportType;

//Used to spawn coins
public Rigidbody collectableCoin;
									    			//gold, silver, bronze
private static int[] POINTS_x_MEDAL_FINALMEDAL = new int[]         		  {2  ,  1      ,    0 }; 
/// <summary>
/// Points needed for the final medal, using gold 2, silver 1 and bronze 0 points per medal.
/// </summary>
private static int[] RANGE_POINTS_x_FINALMEDAL 		  	   	      = new int[] {12 ,  6      , 0 };  //6-12 silver 12 OR MORE GOLD less than 6 bronze

void Awake(){
	// All three animations are stopped so that none plays until a medal is awarded.
	bronzeMedal.Stop();
	silverMedal.Stop();
	goldMedal.Stop();
	
}


public void  Initialize(Game.SportType _sportType){
		
		mySportType = _sportType;
		
		bronzeCoins.text = "x" + App.Instance.game.GetSportCoins(_sportType,Game.Medals.BRONZE);
		silverCoins.text = "x" + App.Instance.game.GetSportCoins(_sportType,Game.Medals.SILVER);
		goldCoins.text 	 = "x" + App.Instance.game.GetSportCoins(_sportType,Game.Medals.GOLD);
		
		bronzeTime.text = Game.FormatMark( App.Instance.game.GetTimeForBronze(_sportType),_sportType);
		silverTime.text = Game.FormatMark( App.Instance.game.GetTimeForSilver(_sportType),_sportType);
		goldTime.text = Game.FormatMark( App.Instance.game.GetTimeForGold(_sportType),_sportType);
		
		// Each time text needs a child named Unit holding an exSpriteFont; all three show the same
		// unit.
		bronzeTime.transform.FindChild("Unit").GetComponentInChildren<exSpriteFont>().text = App.Instance.game.GetUnitForSport(_sportType);
		silverTime.transform.FindChild("Unit").GetComponentInChildren<exSpriteFont>().text = App.Instance.game.GetUnitForSport(_sportType);
		goldTime.transform.FindChild("Unit").GetComponentInChildren<exSpriteFont>().text 	 = App.Instance.game.GetUnitForSport(_sportType);
	}

public void InitializeForEnd(bool winner){
	mySportType = Game.SportType.ChampionshipFinish;
	
	int extraCoins =0;
	// The bonus applies only to a winner in an online championship; it is added to all three
	// tiers.
	if (winner && App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
	{
		extraCoins = App.Instance.game.extraCoinsForWinner;
	}
	
	Debug.Log ("INITIALIZE FOR END" + App.Instance.game.GetSportCoins(mySportType,Game.Medals.BRONZE));
	bronzeCoins.text = "x" + (App.Instance.game.GetSportCoins(mySportType,Game.Medals.BRONZE) + extraCoins) ;
	silverCoins.text = "x" + (App.Instance.game.GetSportCoins(mySportType,Game.Medals.SILVER) + extraCoins);
	goldCoins.text 	 = "x" + (App.Instance.game.GetSportCoins(mySportType,Game.Medals.GOLD) + extraCoins);
	
	bronzeTime.gameObject.SetActiveRecursively(false);
	silverTime.gameObject.SetActiveRecursively(false);
	goldTime.gameObject.SetActiveRecursively(false);
	
		
}

public void SetMedal (Game.Medals _medal){
	StartCoroutine(SetMedalAnimation(_medal,false,true));
}

public void SetFinalMedal (int _bronzeMedals,int _silverMedals,int _goldMedals,bool _winner,  bool _spawnCoins){
	
	
	// Example: 3 gold, 2 silver and 4 bronze give 2*3 + 1*2 + 0*4 = 8 points, which is below 12
	// but at least 6, so silver. Six gold alone gives 12 points, which is gold.
	int totalPoints = POINTS_x_MEDAL_FINALMEDAL[0] * _goldMedals +
		   	   	  	POINTS_x_MEDAL_FINALMEDAL[1] * _silverMedals +
		   	   	  	POINTS_x_MEDAL_FINALMEDAL[2] *  _bronzeMedals;
	
	if (totalPoints >= RANGE_POINTS_x_FINALMEDAL[0])
	{
		StartCoroutine(SetMedalAnimation(Game.Medals.GOLD,_winner,_spawnCoins));
	}else
		if (totalPoints >= RANGE_POINTS_x_FINALMEDAL[1])
	{
		StartCoroutine(SetMedalAnimation(Game.Medals.SILVER,_winner,_spawnCoins));
	}else{
		StartCoroutine(SetMedalAnimation(Game.Medals.BRONZE,_winner,_spawnCoins));
	}
		
}


/// <summary>
/// A medal value other than these three plays nothing, does not wait, and spawns coins from the
/// world origin.
/// </summary>
IEnumerator SetMedalAnimation (Game.Medals _medal,bool _winner = false, bool _spawnCoins= true){
		
	Vector3 coinsSpawnPosition  = Vector3.zero;
	
	if (_medal == Game.Medals.BRONZE)
	{
		yield return new WaitForSeconds(0.6f);
		bronzeMedal.PlayDefault();
		coinsSpawnPosition = bronzeMedal.transform.position;

		
	}else if(_medal == Game.Medals.SILVER){
		yield return new WaitForSeconds(0.6f);
		silverMedal.PlayDefault();
		coinsSpawnPosition = silverMedal.transform.position;
	}else if(_medal == Game.Medals.GOLD){
		yield return new WaitForSeconds(0.6f);
		goldMedal.PlayDefault();
		coinsSpawnPosition = goldMedal.transform.position;
	}
	
	if (_spawnCoins){
	//SPAWN COINS
	int coins = App.Instance.game.GetSportCoins(mySportType,_medal);
	
	// The same winner bonus as InitializeForEnd, so the spawned coins match the displayed count.
	if (_winner && App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP)
	{
		coins += App.Instance.game.extraCoinsForWinner;
	}

	// Coins appear 30 units from the medal along negative z.
	coinsSpawnPosition = new Vector3(coinsSpawnPosition.x,coinsSpawnPosition.y,coinsSpawnPosition.z - 30);

	// One coin every 0.15 s, so 10 coins take 1.5 s after the medal animation starts.
	for(int i=0;i<coins;i++){
	
		yield return new WaitForSeconds(0.15f);
 		
		Rigidbody newCoin = Instantiate(collectableCoin,coinsSpawnPosition,Quaternion.identity) as Rigidbody;
		
		float random = Random.Range(-30f,30f);
		// Upward force of 90 plus a random sideways x force between -1800 and 1800, which scatters
		// the coins.
		newCoin.AddForce(Vector3.up*90 + new Vector3(random*60,0));		
	}
	
	}
	
}




}
