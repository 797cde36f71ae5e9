/// <summary>
/// Backend-stored world record entry holding a sport, player name, country and record value.
/// </summary>
public class WorldRecordsData : ParseBaseModel {

	public Game.SportType sportType;
	public string userName;
	public FlagTextureChanger.COUNTRY_CODES userCountry;
	public float record;

	public WorldRecordsData() {
	}
}
