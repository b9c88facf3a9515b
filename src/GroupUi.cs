/*
 * Fills four phase nodes from a group's teams, titles the panel with the group's letter, and
 * labels the button for the next or the current match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupUi : MonoBehaviour
{
    string[] groupNames = new string[] { "fk", "A", "B", "C", "D", "E", "F", "G", "H" };

    public GroupPhaseNode[] phaseNodes;
    public Text text;
    public Text buttonText;

    public void Setup(List<TeamWithResults> groupTeams, bool next)
    {
        // Needs at least four teams and four nodes, or the indexing throws.
        for (int i = 0; i < 4; i++)
        {
            phaseNodes[i].Setup(groupTeams[i]);
        }

        // The first team's group number picks the letter, so group 3 gives "Group C".
        text.text = "Group " + groupNames[groupTeams[0].team.group];

        if (next)
        {
            buttonText.text = "To Next Match";
        }
        else
        {
            buttonText.text = "To The Match";
        }

    }
}
