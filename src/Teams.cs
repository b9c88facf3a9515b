/*
 * Holds the 32 teams, eight groups of four, each with a luck number, and a MatchResults array that
 * runs parallel to Teamss, so teamResults[i] belongs to Teamss[i]. Awake builds the list and gives
 * every team an empty result. LoadTeams then points those slots at GameController's saved results,
 * so it needs GameController.instance and a results array at least as long as the team list. The
 * group queries filter by group number, and the table query ranks a group by points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Teams : MonoBehaviour
{
    /// <summary>
    /// Only the first Teams to wake becomes the instance, and later ones leave it as it is.
    /// </summary>
    public static Teams instance;

    public List<Team> Teamss;

    /// <summary>
    /// Elements are class references, so after LoadTeams the same MatchResults objects are shared
    /// with GameController.results, and a change on either side shows on both.
    /// </summary>
    MatchResults[] teamResults;

    public MatchResults[] TeamResults { get { return teamResults; } }

    private void Awake()
    {
        if (instance == null) instance = this;

        // Groups are numbered 1 to 8 and a group's order is its order in this list. For example,
        // index 16 is Brazil, the first team of group 5.
        Teamss = new List<Team>()
        {
            new Team("Russia", 1, 5), new Team("Saudi Arabia", 1, 3), new Team("Egypt", 1, 5), new Team("Uruguay", 1, 7),
            new Team("Portugal", 2, 8), new Team("Spain", 2, 9), new Team("Morocco", 2, 5), new Team("Iran", 2, 5),
            new Team("France", 3, 9), new Team("Australia", 3, 4), new Team("Peru", 3, 6), new Team("Denmark", 3, 6),
            new Team("Argentina", 4, 8), new Team("Iceland", 4, 5), new Team("Croatia", 4, 7), new Team("Nigeria", 4, 4),
            new Team("Brazil", 5, 10), new Team("Switzerland", 5, 7), new Team("Costa Rica", 5, 4), new Team("Serbia", 5, 5),
            new Team("Germany", 6, 10), new Team("Mexico", 6, 6), new Team("Sweden", 6, 6), new Team("Korea Republic", 6, 4),
            new Team("Belgium", 7, 9), new Team("Panama", 7, 2), new Team("Tunisia", 7, 4), new Team("England", 7, 8),
            new Team("Poland", 8, 7), new Team("Senegal", 8, 5), new Team("Colombia", 8, 7), new Team("Japan", 8, 4),
        };

        teamResults = new MatchResults[Teamss.Count];

        for (int i = 0; i < teamResults.Length; i++)
        {
            teamResults[i] = new MatchResults();
        }
    }

    public void LoadTeams()
    {
        for (int i = 0; i < teamResults.Length; i++)
        {
            teamResults[i] = GameController.instance.results[i];
        }
    }

    public Team GetTeam(string name)
    {
        // Names match exactly and case-sensitively; an unknown name gives null.
        return Teamss.Find(t => t.name == name);
    }

    public List<Team> GetTeamsInGroup(Team team)
    {
        return GetTeamsInGroup(team.group);
    }

    public List<Team> GetTeamsInGroup(int group)
    {
        return Teamss.FindAll(t => t.group == group);
    }

    // Most points first; ties stay in team order.
    public List<TeamWithResults> GetTeamsInGroupWithResults(int group)
    {
        // IndexOf finds the team by reference, which works because every team comes from Teamss
        // itself. Brazil, for example, reads teamResults[16].
        return GetTeamsInGroup(group)
            .Select(t => new TeamWithResults { team = t, results = teamResults[Teamss.IndexOf(t)] })
            .OrderByDescending(t => t.results.points).ToList();
    }
}

public class Team
{
    public string name;
    public Sprite flag;
    public int group;
    public int luck;

    public Team(string name, int group, int luck)
    {
        this.name = name;
        // The flag is a Sprite that carries the team's name.
        this.flag = new Sprite { name = name };
        this.group = group;
        this.luck = luck;
    }
}

public class TeamWithResults
{
    public Team team;
    public MatchResults results;
}

[System.Serializable]
public class MatchResults
{
    /// <summary>
    /// Starts empty and grows as matches are recorded.
    /// </summary>
    public int[] results = new int[0];
    public int points;
}
