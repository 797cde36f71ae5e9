using UnityEngine;

/// <summary>
/// Start-of-event panel of an online challenge: the same as the single one, plus the opponent, the
/// opponent's mark in this event and both players' accumulated scores. The challenge is null for a
/// new challenge.
/// </summary>
public class StartEventMulti : StartEventSingle
{
    public void Launch(ChallengeData _challenge, Game.SportType _sportType)
    {
        Launch(_sportType);

        RetroOlimpicUser user = App.Instance.GetUser();
        RetroOlimpicUser opponent = _challenge != null ? _challenge.GetOpponent() : null;
        RetroOlimpicUser friend = App.Instance.game.GetChallengedFriend();

        string opponentName = LocalizationManager.getInstance().GetText("LOOKING_PLAYER");
        if (opponent != null && !string.IsNullOrEmpty(opponent.name))
        {
            opponentName = opponent.name;
        }
        else if (friend != null && !string.IsNullOrEmpty(friend.name))
        {
            opponentName = friend.name;
        }
        transform.FindChild("TableOponent").GetComponent<FixedSpriteFont>().setText(opponentName);

        SetMark("OponentRecordScore", opponent != null ? _challenge.GetRecord(opponent, _sportType) : 0f);
        SetScore("TotalScoreScoreYou", _challenge != null && user != null ? _challenge.GetAccumulatedScore(user) : 0f);
        SetScore("TotalScoreScoreOponent", opponent != null ? _challenge.GetAccumulatedScore(opponent) : 0f);
    }

    void SetScore(string _child, float _score)
    {
        transform.FindChild(_child).GetComponent<exSpriteFont>().text = string.Empty + (int)_score;
    }
}
