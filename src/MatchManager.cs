/*
 * Shows the playing team's name as the opponent, or an empty string when there is no team.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchManager : MonoBehaviour
{
    public Text opponentName;

    public void ToNextMatch(bool next)
    {
        Team opponent = GameController.instance.GetPlayingTeam();

        opponentName.text = opponent != null ? opponent.name : "";
    }
}
