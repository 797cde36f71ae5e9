/*
 * Sets a flag sprite once on Awake, looking it up in the exSprite atlas by the country code's
 * name, then removes this component. In online championship with a known user country, the user's
 * own flag shows 75% of the time and a random flag otherwise; in every other case the flag is
 * random.
 */
using UnityEngine;

public class FlagTextureChanger : MonoBehaviour {

	/// <summary>
	/// Random.Range(0, 100) returns 0 to 99, so values 0 to 24 give a 25 in 100 chance of a random
	/// flag.
	/// </summary>
	private const int RANDOM_FLAG_PROBABILTY = 25;
	/// <summary>
	/// Each name except UNKNOW must match a sprite name in the atlas, because the lookup uses
	/// ToString.
	/// </summary>
	public enum COUNTRY_CODES {
		AR,
		AT, 
		AU, 
		BE, 
		BR, 
		CA, 
		CN, 
		DE, 
		DK, 
		ES, 
		FI, 
		FR, 
		GB, 
		GR, 
		HK, 
		HL, 
		ID, 
		IN, 
		IR, 
		IT, 
		JP, 
		KR, 
		MX, 
		NO, 
		PL, 
		PT, 
		RU, 
		SE, 
		SZ, 
		TR, 
		US,
		ZA,
		/// <summary>
		/// This value must stay last, because the random pick leaves out only the final value.
		/// </summary>
		UNKNOW
	}

	void Awake () {

		if(App.Instance.game.gameMode == Game.GameType.ONLINE_CHAMPIONSHIP && App.Instance.GetUser() != null) {
			if(App.Instance.GetUser().country != COUNTRY_CODES.UNKNOW) {
				if(Random.Range(0, 100) < RANDOM_FLAG_PROBABILTY) {
					ChangeFlag();
				} else {
					ChangeFlag(App.Instance.GetUser().country);
				}
			} else {
				ChangeFlag();
			}
		} else {
			ChangeFlag();
		}

		// Only this component is destroyed; the sprite and its GameObject stay.
		Destroy(this);
	}

	private void ChangeFlag(){
		System.Array countryCodes = System.Enum.GetValues(typeof(COUNTRY_CODES));

		// Range with int bounds excludes the upper bound, so Length - 1 leaves out UNKNOW alone.
		COUNTRY_CODES _option = (COUNTRY_CODES) countryCodes.GetValue(UnityEngine.Random.Range(0, countryCodes.Length -1));
		ChangeFlag(_option);
	}

	private void ChangeFlag(COUNTRY_CODES _option){
		var _flagSprite = GetComponent<exSprite>();

		_flagSprite.SetSprite(_flagSprite.atlas,_flagSprite.atlas.GetIndexByName(_option.ToString()),false );
		_flagSprite.ForceUpdateMesh(_flagSprite.meshFilter.mesh);
	}
}
