/*
 * Fills one group-table row from a team and its results: its flag, its name, its points and icons
 * for up to three match results. Each result code (0 loss, 1 win, 2 draw) indexes matchConditions
 * for the icon sprite and picks a tint in ColorIcon. Index 3 of matchConditions is the placeholder
 * shown when no result exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupPhaseNode : MonoBehaviour {

    public Image flag;
    public Text teamName;
    public Text points;

    public Image firstMatchRes;
    public Image secondMatchRes;
    public Image thirdMatchRes;

    public Sprite[] matchConditions;

    public void Setup(TeamWithResults teamWithPoints)
    {
        flag.sprite = teamWithPoints.team.flag;
        teamName.text = teamWithPoints.team.name;

        MatchResults results = teamWithPoints.results;
        points.text = results != null ? results.points.ToString() : "0";

        // With only one or two results, the remaining icons keep whatever sprite and colour they
        // already had.
        if (results != null && results.results.Length > 0)
        {
            int resultI = 0;

            foreach(int result in results.results)
            {
                if(resultI == 0)
                {
                    firstMatchRes.sprite = matchConditions[result];
                    ColorIcon(firstMatchRes, result);
                }
                else if (resultI == 1)
                {
                    secondMatchRes.sprite = matchConditions[result];
                    ColorIcon(secondMatchRes, result);
                }
                else if (resultI == 2)
                {
                    thirdMatchRes.sprite = matchConditions[result];
                    ColorIcon(thirdMatchRes, result);
                    break;
                }
                
                resultI++;
            }
        }
        else
        {
            firstMatchRes.sprite = secondMatchRes.sprite = thirdMatchRes.sprite = matchConditions[3];
        }
    }

    /// <summary>
    /// Any code other than 0, 1 or 2 leaves the icon's colour unchanged.
    /// </summary>
    void ColorIcon(Image icon, int result)
    {
        //Red, Green, Blue
        if(result == 0)
        {
            icon.color = new Color32(255, 71, 71, 255);
        }

        if (result == 1)
        {
            icon.color = new Color32(54, 255, 81, 255);
        }

        if (result == 2)
        {
            icon.color = new Color32(101, 215, 255, 255);
        }
    }
}
