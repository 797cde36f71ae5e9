/*
 * Shows one sport's world record and the player's record on an event-selection slate, showing "--"
 * when there is no record. Awake finds both text components by child path under this object's
 * name, so the setters only work after Awake.
 */
using UnityEngine;

public class SelectEventSlate : MonoBehaviour
{
	public Game.SportType sportType;

    private FixedSpriteFont worldRecord;
    
    private FixedSpriteFont playerRecord;

    void Awake() 
    {
        worldRecord = GameObject.Find(gameObject.name + "/WorldRecord").GetComponent<FixedSpriteFont>();
        playerRecord = GameObject.Find(gameObject.name + "/YourRecord").GetComponent<FixedSpriteFont>();
    }

    public void SetPersonalRecord(float _personalRecord) {
        if(_personalRecord != 0)
		{
	        playerRecord.setText(Game.FormatMark(_personalRecord, sportType));			
		}
		else
		{
			playerRecord.setText("--");
		}
    }

    public void SetWorldRecord(WorldRecordsData _worldRecord) {
        if(_worldRecord != null) {
	        worldRecord.setText(Game.FormatMark(_worldRecord.record, sportType));
        }
        else {
	    	worldRecord.setText("--");
        }
    }
}
