using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start-of-event panel: the event's name, the medal marks, the personal best, the qualifying
/// mark in the championship and the world record. Its button starts the event.
/// </summary>
public class StartEventSingle : MonoBehaviour
{
    public MeshButton startEventButton;
    public MedalsInSportEvents medals;

    protected Game.SportType mySportType;

    void OnEnable()
    {
        App.Instance.game.OnWorldRecordsUpdate += OnWorldRecordUpdated;
    }

    void OnDisable()
    {
        App.Instance.game.OnWorldRecordsUpdate -= OnWorldRecordUpdated;
    }

    public void Launch(Game.SportType _sportType)
    {
        // Activation comes first so OnEnable subscribes and the world record fetch can start.
        gameObject.SetActiveRecursively(true);
        mySportType = _sportType;
        medals.Initialize(_sportType);

        transform.FindChild("EventName").GetComponent<LocalizableFixedText>().setKey(_sportType.ToString());

        RetroOlimpicUser user = App.Instance.GetUser();
        float bestRecord = user != null ? user.GetBestRecord(_sportType) : 0f;
        SetMark("PersonalRecordScore", bestRecord);

        // The qualifying mark matters only in the championship, where missing it ends the run.
        GameObject qualify = transform.FindChild("QualifyScore").gameObject;
        qualify.SetActiveRecursively(App.Instance.game.gameMode == Game.GameType.CHAMPIONSHIP);
        SetMark("QualifyScore", App.Instance.game.GetQualifyMarks(_sportType));

        SetMark("WorldRecordScore", 0f);
        OnWorldRecordUpdated(App.Instance.game.worldRecords);
        StartCoroutine(App.Instance.game.InitializeWorldRecords());
    }

    /// <summary>
    /// Writes a mark on the named child; 0 means no mark and shows "--".
    /// </summary>
    protected void SetMark(string _child, float _mark)
    {
        transform.FindChild(_child).GetComponent<exSpriteFont>().text = _mark != 0f ? Game.FormatMark(_mark, mySportType) : "--";
    }

    void OnWorldRecordUpdated(Dictionary<Game.SportType, WorldRecordsData> _worldRecords)
    {
        if (_worldRecords.ContainsKey(mySportType))
        {
            SetMark("WorldRecordScore", _worldRecords[mySportType].record);
        }
    }
}
