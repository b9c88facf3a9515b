/*
 * Keeps one controller alive across scene loads that runs the whole game. It loads the save file,
 * runs a menu-to-match-to-menu loop as chained coroutines, and runs a tournament of eight groups
 * followed by knockout rounds. playerPhase holds tournament progress: 0 means no tournament, 321
 * to 323 are the three group rounds and 324 exists only inside PlayRound before the round of 16.
 * After that, 16, 8, 4 and 2 are knockout rounds and 1 follows a lost final. PlayRound advances
 * that state after each player match and simulates every other match from team luck. Save
 * serializes a PlayerData snapshot that Load reads back through SaveDataBinder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by MakeSingletone to the first controller that wakes; later copies destroy their own
    /// GameObject.
    /// </summary>
    public static GameController instance;

    public int allTimeGoals;
    /// <summary>
    /// Team indices the player has won the final with, one entry appended per cup.
    /// </summary>
    public int[] winnerTeams;
    /// <summary>
    /// Built by SetupShoes so that each entry's id equals its array index, which ShoesUnlocked,
    /// UnlockShoes and UseShoes rely on.
    /// </summary>
    public Shoes[] shoes;
    public Shoes currentShoe;

    public int playerPhase;
    /// <summary>
    /// Bracket arrays of indices into Teams.instance.Teamss; entries 0 and 1 play each other, then
    /// 2 and 3, and so on, and each round's winners keep that pair order.
    /// </summary>
    public int[] phase16;
    public int[] phase8;
    public int[] phase4;
    public int[] phase2;
    /// <summary>
    /// After a lost final this holds just the opponent's index; GetPhaseTeamsIds returns it for any
    /// phase that is not 16, 8, 4 or 2.
    /// </summary>
    public int[] winnerTeam;
    public int[] roundMatches;
    /// <summary>
    /// When 1, ShoesUnlocked reports every shoe as unlocked.
    /// </summary>
    public int noads;
    public int goalAgainst;

    public int d_wins;
    public int d_loss;
    public int d_draw;

    public int d_cups;
    public int d_matches;
    /// <summary>
    /// StartLevelRoutine clears ConnectionChecked, waits until it becomes true, then branches on
    /// checkConnection.
    /// </summary>
    public bool checkConnection;
    public bool ConnectionChecked;

    #region KEYS
    public const string PLAYERPREFSOUNDKEY = "SoundSettings";
    public const string PLAYERPREFSELECTEDTEAM = "MyCurrentTeam";
    public const string PLAYERSELECTEDSHOE = "MyCurrentShoe";
    public const string PLAYERTUTORIAL = "PlayerTutorial";
    public const string PLAYERMATCHTIME = "MatchTime";
    public const string PLAYERGAMEDIFFICULTY = "Difficulty";
    public const string PLAYERNAME = "PlayerName";
    public const string PLAYENOTIFICATION = "Notification";
    #endregion

    [SerializeField]
    private bool m_hasLevelStarted;
    private bool m_isGamePlaying;
    private bool m_isGameOver;
    private bool m_hasLevelFinished;

    /// <summary>
    /// Save always writes false for this flag, so a file loaded by Load clears it.
    /// </summary>
    public bool newPlayer = true;

    /// <summary>
    /// Index into Teams.instance.Teamss; 2 is also the value ResetTournment restores.
    /// </summary>
    public int playingTeam = 2;
    /// <summary>
    /// One entry per team index, each holding that team's result codes (0 loss, 1 win, 2 draw) and
    /// its points.
    /// </summary>
    public MatchResults[] results = new MatchResults[32];

    /// <summary>
    /// -1 means no favourite yet; a final win sets it to the winning team.
    /// </summary>
    public int d_favoriteTeam = -1;
    /// <summary>
    /// The string "null" marks a player without an id, which StartLevelRoutine then generates.
    /// </summary>
    string playerID = "null";

    public UnityEvent startLevelEvent;
    public UnityEvent playLevelEvent;
    public UnityEvent endLevelEvent;

    private AsyncOperation asyncLoadLevel;
    public float delay = 1f;

    public AudioClip clickSound;
    public AudioClip menuClip;

    private string m_levelScenName = "Match";
    private string m_menuSceneName = "Menu";
    private string m_winSceneName = "Win";

    public ShoesInfo[] shoesInfo;

    /// <summary>
    /// Stays true only while Awake runs, so ResetMatchResults skips Teams.LoadTeams there; Start
    /// calls it instead.
    /// </summary>
    bool awake = true;

    public List<int> phasesFor16Menu = new List<int>() { 16, 8, 4, 2 };

    public string PlayerID { get { return playerID; } }

    public bool HasLevelStarted { get { return m_hasLevelStarted; } set { this.m_hasLevelStarted = value; } }
    public bool IsGamePlaying { get { return this.m_isGamePlaying; } set { this.m_isGamePlaying = value; } }
    public bool IsGameOver { get { return this.m_isGameOver; } set { this.m_isGameOver = value; } }
    public bool HasLevelFinished { get { return this.m_hasLevelFinished; } set { this.m_hasLevelFinished = value; } }

    /// <summary>
    /// Order matters: the singleton and fresh results come first, then the awake flag is cleared so
    /// later resets reload teams.
    /// </summary>
    private void Awake()
    {
        MakeSingletone();
        ResetMatchResults();

        awake = false;

        SetupShoes();
    }

    public void Start()
    {
        StartCoroutine("LoadingRoutine");
        Teams.instance.LoadTeams();
    }

    void SetupShoes()
    {
        // Each shoe starts with one usable match; Setup later overwrites only the match counts by
        // position.
        shoes = new Shoes[]
        {
            new Shoes(0, "Adidaz Boots", 1),
            new Shoes(1, "Salah Boots", 1),
            new Shoes(2, "Messi Boots", 1),
            new Shoes(3, "Ronaldo Boots", 1),
            new Shoes(4, "Legends Boots", 1),
        };

        currentShoe = shoes[0];
    }

    /// <summary>
    /// Falls back to shoe 0, which ShoesUnlocked always accepts, and saves so the file does not
    /// keep a locked shoe.
    /// </summary>
    public void CheckCurrentShoes()
    {
        if (!ShoesUnlocked(currentShoe.id))
        {
            currentShoe = shoes[0];
            Save();
        }
    }

    /// <summary>
    /// A new tournament begins only when none is running (phase 0): the team is read from the
    /// SelectTeam in the scene. Setting m_hasLevelStarted releases the wait in StartLevelRoutine in
    /// either case.
    /// </summary>
    public void StartTournment()
    {
        if(playerPhase == 0)
        {
            SelectTeam selectTeam = FindObjectOfType<SelectTeam>();

            playingTeam = selectTeam.selectedTeam;

            playerPhase = 321;
            ResetMatchResults();
            Save();
        }

        m_hasLevelStarted = true;
    }

    public void ResetTournment()
    {
        playingTeam = 2;
        playerPhase = 0;
        // All four bracket arrays and roundMatches share one empty array, which does no harm
        // because later rounds assign new arrays instead of writing into these.
        phase16 = phase8 = phase4 = phase2 = roundMatches = new int[0];

        ResetMatchResults();

        Save();
    }

    void ResetMatchResults()
    {
        results = new MatchResults[32];

        for (int i = 0; i < results.Length; i++)
        {
            results[i] = new MatchResults();
        }

        // Skipped during Awake (see the awake field).
        if (!awake) Teams.instance.LoadTeams();
    }

    /// <summary>
    /// Returns the player's next opponent, or null when the phase is neither a group round nor a
    /// knockout round.
    /// </summary>
    public Team GetPlayingTeam()
    {
        Team playingTeamT = Teams.instance.Teamss[playingTeam];
        List<Team> opponents = Teams.instance.GetTeamsInGroup(playingTeamT);

        opponents.Remove(playingTeamT);

        // With the player removed, the three group rivals are taken at indices 2, 0 and 1 in
        // rounds 321, 322 and 323, so each rival is met once.
        if(playerPhase == 321)
        {
            return opponents[2];
        }
        else if(playerPhase == 322)
        {
            return opponents[0];
        }
        else if(playerPhase == 323)
        {
            return opponents[1];
        }
        else if(playerPhase == 16 || playerPhase == 8 || playerPhase == 4 || playerPhase == 2)
        {
            return GetPhase16Team(GetPhaseTeamsIds());
        }

        return null;
    }

    public int[] GetPhaseTeamsIds()
    {
        if (playerPhase == 16) return phase16;
        if (playerPhase == 8) return phase8;
        if (playerPhase == 4) return phase4;
        if (playerPhase == 2) return phase2;

        return winnerTeam;
    }

    /// <summary>
    /// Positions pair up as (0,1), (2,3) and so on; an even position takes the next entry and an
    /// odd one the previous. For example, the player at position 5 meets phase[4]. A team that is
    /// not in the array gives null.
    /// </summary>
    Team GetPhase16Team(int[] phase)
    {
        int pId = helper.inArray(phase, playingTeam);

        if(pId != -1)
        {
            List<int> firstOfPairs = new List<int>() { 0, 2, 4, 6, 8, 10, 12, 14 };

            if(firstOfPairs.Contains(pId))
            {
                return Teams.instance.Teamss[phase[pId + 1]];
            }

            return Teams.instance.Teamss[phase[pId - 1]];
        }

        return null;
    }

    /// <summary>
    /// playerResult uses the same codes as the results arrays: 1 win, 2 draw, 0 loss. In knockout
    /// rounds only 1 counts as a win.
    /// </summary>
    public void PlayRound(int playerResult)
    {
        if (playerPhase == 321 || playerPhase == 322 || playerPhase == 323)
        {
            // Every group's other matches are simulated first. This has to happen while
            // playerPhase still names the current round, because GroupRound picks fixtures from it
            // and, through GetPlayingTeam, the player's current opponent.
            for (int i = 1; i < 9; i++)
            {
                GroupRound(i);
            }

            int oppResult = 0;
            int playerPoints = 3;
            int oppPoints = 0;

            Team opponent = GetPlayingTeam();

            int oppTeamId = Teams.instance.Teamss.IndexOf(opponent);

            // Defaults describe a win (3 points to the player, 0 to the opponent with code 0);
            // draw and loss overwrite them.
            if (playerResult == 2)
            {
                oppResult = 2;
                playerPoints = oppPoints = 1;
            }
            else if (playerResult == 0)
            {
                oppResult = 1;
                playerPoints = 0;
                oppPoints = 3;
            }

            results[playingTeam].results = helper.AddItemToArray(results[playingTeam].results, playerResult);
            results[playingTeam].points += playerPoints;

            results[oppTeamId].results = helper.AddItemToArray(results[oppTeamId].results, oppResult);
            results[oppTeamId].points += oppPoints;

            // After round 323 this reaches 324, which the block below turns straight into the
            // round of 16.
            playerPhase += 1;
        }
        else if (playerPhase == 16)
        {
            phase8 = GetPhaseWinners(phase16, playerResult).ToArray();
            playerPhase = 8;
        }
        else if (playerPhase == 8)
        {
            phase4 = GetPhaseWinners(phase8, playerResult).ToArray();
            playerPhase = 4;
        }
        else if (playerPhase == 4)
        {
            phase2 = GetPhaseWinners(phase4, playerResult).ToArray();
            playerPhase = 2;
        }
        else if (playerPhase == 2)
        {
            if (playerResult == 1)
            {
                winnerTeams = helper.AddItemToArray(winnerTeams, playingTeam);
                d_favoriteTeam = playingTeam;
                d_cups++;
                Save();

                NetworkController.instance.UpdatePlayer();

                // A won final saves and leaves early, so the transition and ToNextMatch below are
                // skipped; WinRoutine loads the win scene and resets the tournament.
                StartCoroutine("WinRoutine");
                return;
            }

            int oppT = phase2[0] == playingTeam ? phase2[1] : phase2[0];

            winnerTeam = new int[] { oppT };

            playerPhase = 1;
        }
        
        // Seeds the round of 16 from the first two entries GetTeamsInGroupWithResults returns for
        // groups 1 to 8. Group g's first entry lands at tmpPhase16[2(g-1)] and its second at the
        // next position.
        if(playerPhase == 324)
        {
            playerPhase = 16;

            List<int> tmpPhase16 = new List<int>();
            Teams teams = Teams.instance;

            for (int i = 1; i < 9; i++)
            {
                List<TeamWithResults> teamWithResults = teams.GetTeamsInGroupWithResults(i);

                tmpPhase16.Add(teams.Teamss.IndexOf(teams.GetTeam(teamWithResults[0].team.name)));
                tmpPhase16.Add(teams.Teamss.IndexOf(teams.GetTeam(teamWithResults[1].team.name)));
            }

            // Pairs the first entry of one group with the second of its neighbour. For example,
            // (tmp[0], tmp[3]) is group 1's first against group 2's second, and (tmp[2], tmp[1])
            // is group 2's first against group 1's second.
            phase16 = new int[] { tmpPhase16[0], tmpPhase16[3], tmpPhase16[4], tmpPhase16[7],
                                 tmpPhase16[8], tmpPhase16[11], tmpPhase16[12], tmpPhase16[15],
                                 tmpPhase16[2], tmpPhase16[1], tmpPhase16[6], tmpPhase16[5], 
                                 tmpPhase16[10], tmpPhase16[9], tmpPhase16[14], tmpPhase16[13]};
        }

        // Save also refreshes results from Teams.instance.TeamResults before writing.
        Save();

        Transition.instance.Open();

        StartCoroutine("ToNextMatch");
    }

    /// <summary>
    /// Walks the bracket two entries at a time and needs an even length. The player's pair is
    /// decided by playerResult; every other pair goes through GetMatchResult with draws off, so
    /// each pair always yields a winner. The output has half the length and keeps pair order.
    /// </summary>
    List<int> GetPhaseWinners(int[] phaseTeamsIds, int playerResult)
    {
        List<int> phasesTeams = new List<int>();

        for (int i = 0; i < phaseTeamsIds.Length; i += 2)
        {
            if (playingTeam == phaseTeamsIds[i] || playingTeam == phaseTeamsIds[i + 1])
            {
                int oppTeam = playingTeam == phaseTeamsIds[i] ? phaseTeamsIds[i + 1] : phaseTeamsIds[i];
                int winT = playerResult == 1 ? playingTeam : oppTeam;

                phasesTeams.Add(winT);
            }
            else
            {
                Team winTeam = GetMatchResult(Teams.instance.Teamss[phaseTeamsIds[i]], Teams.instance.Teamss[phaseTeamsIds[i + 1]], false);

                phasesTeams.Add(Teams.instance.Teamss.IndexOf(winTeam));
            }
        }

        return phasesTeams;
    }

    IEnumerator WinRoutine()
    {
        Transition.instance.Open();
        yield return new WaitForSeconds(1f);

        asyncLoadLevel = SceneManager.LoadSceneAsync(m_winSceneName, LoadSceneMode.Single);

        while (!asyncLoadLevel.isDone)
        {
            print ("Loading the Scene");

            yield return null;
        }

        Transition.instance.Close();

        // Runs after the win scene is loaded, so the saved file no longer holds the finished
        // tournament.
        ResetTournment();
    }

    /// <summary>
    /// The 3-second wait keeps the transition open while standings refresh. A MatchManager must be
    /// present in the scene at that point.
    /// </summary>
    IEnumerator ToNextMatch()
    {
        yield return new WaitForSeconds(3f);

        Teams.instance.LoadTeams();
        FindObjectOfType<MatchManager>().ToNextMatch(true);
        SetupGroupUi(true);
        Transition.instance.Close();
    }

    /// <summary>
    /// In the player's group only the two teams other than the player and the current opponent are
    /// simulated. The other groups follow a fixed schedule on list positions: (0,1)(2,3), then
    /// (0,2)(1,3), then (0,3)(2,1), so every pair of the four meets once across the three rounds.
    /// </summary>
    void GroupRound(int group)
    {
        Team playingTeamT = Teams.instance.Teamss[playingTeam];
        Team opponent = GetPlayingTeam();

        List<Team> teamsListG = Teams.instance.GetTeamsInGroup(group);

        if (group == playingTeamT.group)
        {
            teamsListG.Remove(playingTeamT);
            teamsListG.Remove(opponent);

            if (playerPhase == 321 || playerPhase == 322 || playerPhase == 323)
            {
                SaveMatchResult(teamsListG[0], teamsListG[1]);
            }
        }
        else
        {
            if (playerPhase == 321)
            {
                SaveMatchResult(teamsListG[0], teamsListG[1]);
                SaveMatchResult(teamsListG[2], teamsListG[3]);
            }
            else if (playerPhase == 322)
            {
                SaveMatchResult(teamsListG[0], teamsListG[2]);
                SaveMatchResult(teamsListG[1], teamsListG[3]);
            }
            else if (playerPhase == 323)
            {
                SaveMatchResult(teamsListG[0], teamsListG[3]);
                SaveMatchResult(teamsListG[2], teamsListG[1]);
            }
        }
    }

    /// <summary>
    /// Records both sides of one match: a win gives codes 1/0 and points 3/0, and a draw (null
    /// winner) gives code 2 and 1 point to each team.
    /// </summary>
    void SaveMatchResult(Team team1, Team team2)
    {
        Team winTeam = GetMatchResult(team1, team2);

        int team1I = Teams.instance.Teamss.IndexOf(team1);
        int team2I = Teams.instance.Teamss.IndexOf(team2);

        int team1M = 0;
        int team2M = 0;

        int team1P = 0;
        int team2P = 0;

        if (winTeam == null)
        {
            team1M = team2M = 2;            
            team1P = team2P = 1;
        }
        else if(winTeam == team1)
        {
            team1M = 1;
            team1P = 3;
            team2M = 0;
            team2P = 0;
        }
        else if(winTeam == team2)
        {
            team1M = 0;
            team1P = 0;
            team2M = 1;
            team2P = 3;
        }

        results[team1I].results = helper.AddItemToArray(results[team1I].results, team1M);
        results[team1I].points += team1P;

        results[team2I].results = helper.AddItemToArray(results[team2I].results, team2M);
        results[team2I].points += team2P;
    }

    /// <summary>
    /// With draws allowed, Range(0, 10) yields an int from 0 to 9, so 3 of 10 outcomes return null.
    /// Otherwise an int from 0 to totalLuck-1 is drawn and team1 wins when it is at most
    /// team1.luck. For example, lucks 3 and 2 give 0..4, and team1 takes 0..3.
    /// </summary>
    Team GetMatchResult(Team team1, Team team2, bool allowDraw = true)
    {
        int totalLuck = team1.luck + team2.luck;

        if (allowDraw)
        {
            float gDecision = UnityEngine.Random.Range(0, 10); //Get random num between 0-9

            if (gDecision < 3) return null;
        }

        float rNum = UnityEngine.Random.Range(0, totalLuck);

        if (rNum <= team1.luck) return team1;

        return team2;
    }

    /// <summary>
    /// Does nothing when the current scene has no GroupUi; otherwise it shows the player's group.
    /// </summary>
    void SetupGroupUi(bool next = false)
    {
        GroupUi groupUi = FindObjectOfType<GroupUi>();

        if (groupUi != null)
        {
            List<TeamWithResults> groupTeams = Teams.instance.GetTeamsInGroupWithResults(Teams.instance.Teamss[playingTeam].group);
            groupUi.Setup(groupTeams, next);
        }
    }

    /// <summary>
    /// PlayerPrefs returns an empty string for a missing key, so an unset name also yields the
    /// "null" sentinel; only 5 to 12 characters pass.
    /// </summary>
    string GetPlayerName()
    {
        string name = PlayerPrefs.GetString(PLAYERNAME);

        if(name.Length < 5 || name.Length > 12)
        {
            return "null";
        }

        return name;
    }

    /// <summary>
    /// Start's entry point and the point RestartRoutine returns to. shoesInfo is read from the
    /// MenuStorage in the menu scene after the one-second wait, so the menu scene must contain one.
    /// </summary>
    IEnumerator LoadingRoutine()
    {
        Load();
        Teams.instance.LoadTeams();
        CheckCurrentShoes();

        asyncLoadLevel = SceneManager.LoadSceneAsync(m_menuSceneName, LoadSceneMode.Single);
        while (!asyncLoadLevel.isDone)
        {
            yield return null;
        }

        AdsManager.instance.hideBanner();
        AdsManager.instance.showBannerAd();

        yield return new WaitForSeconds(1f);

        shoesInfo = FindObjectOfType<MenuStorage>().store.shoes;

        SoundManager.instance.PlayBackgroundMusic(menuClip);

        StartCoroutine("RunGameLoop");
    }

    /// <summary>
    /// Runs the three stages in sequence; EndLevelRoutine starts this loop again, so it repeats for
    /// as long as the controller lives.
    /// </summary>
    IEnumerator RunGameLoop()
    {
        yield return StartCoroutine("StartLevelRoutine");
        yield return StartCoroutine("PlayLevelRoutine");
        yield return StartCoroutine("EndLevelRoutine");
    }

    IEnumerator StartLevelRoutine()
    {
        Debug.Log("StartLevel");

        if (startLevelEvent != null)
        {
            startLevelEvent.Invoke();
        }

        // For a player not yet saved, this writes the first save file.
        if (newPlayer) Save();

        PlayerPrefSetter();

        ConnectionChecked = false;
        NetworkController.instance.CheckConnection();

        // Gives the connection check time to start before the id is created and sent.
        yield return new WaitForSeconds(2f);

        if (playerID == "null")
        {
            playerID = GetUniqueID();
            Save();
            NetworkController.instance.AddTop(playerID);
        }

        // Blocks until ConnectionChecked is set to true outside this coroutine.
        while (!ConnectionChecked)
        {
            yield return null;
        }

        if(checkConnection)
        {
            if (GetPlayerName() == "null")
            {
                UnlockAnimation.instance.Alert("Welcome to Russ Game, To compet online with other players please provide your name or a nickname, Enjoy!");
                UnlockAnimation.instance.ShowSettings();
            }
            else
            {
                NetworkController.instance.GetTop();
            }
        }


        Transition.instance.Close();

        // Held here until StartTournment sets the flag; the flag is cleared again at the end so
        // the next loop waits once more.
        while (!m_hasLevelStarted)
        {
            yield return null;
        }


        Transition.instance.Open();

        yield return new WaitForSeconds(1f);

        asyncLoadLevel = SceneManager.LoadSceneAsync(m_levelScenName, LoadSceneMode.Single);

        while (!asyncLoadLevel.isDone)
        {
            yield return null;
        }

        SetupGroupUi();

        yield return new WaitForSeconds(2f);

        Transition.instance.Close();

        m_hasLevelStarted = false;
    }

    /// <summary>
    /// Marks play as running, then waits until IsGameOver is set elsewhere. Both flags are cleared
    /// afterwards so the next match starts from a clean state.
    /// </summary>
    IEnumerator PlayLevelRoutine()
    {
        Debug.Log("PlayLevel");

        if (playLevelEvent != null)
        {
            playLevelEvent.Invoke();
        }

        m_isGamePlaying = true;

        yield return new WaitForSeconds(delay);

        while (!m_isGameOver)
        {
            yield return null;
        }

        m_isGamePlaying = false;
        m_isGameOver = false;
    }

    IEnumerator EndLevelRoutine()
    {
        Debug.Log("EndLevel");

        if (endLevelEvent != null)
        {
            endLevelEvent.Invoke();
        }

        Transition.instance.Open();

        yield return new WaitForSeconds(1f);

        // Before returning to the menu, swaps back to shoe 0 if the equipped shoe is no longer
        // unlocked.
        CheckCurrentShoes();

        asyncLoadLevel = SceneManager.LoadSceneAsync(m_menuSceneName, LoadSceneMode.Single);

        while (!asyncLoadLevel.isDone)
        {
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        Transition.instance.Close();
        SoundManager.instance.PlayBackgroundMusic(menuClip);

        AdsManager.instance.hideBanner();
        AdsManager.instance.showBannerAd();

        StartCoroutine("RunGameLoop");
    }

    /// <summary>
    /// StopAllCoroutines ends the running game loop before the start scene is reloaded and
    /// LoadingRoutine runs again.
    /// </summary>
    public void RestartGame()
    {
        Transition.instance.Open();
        StopAllCoroutines();
        StartCoroutine("RestartRoutine");
    }

    IEnumerator RestartRoutine()
    {
        asyncLoadLevel = SceneManager.LoadSceneAsync("Start", LoadSceneMode.Single);

        while (!asyncLoadLevel.isDone)
        {
            yield return null;
        }

        StartCoroutine("LoadingRoutine");
    }

    /// <summary>
    /// Only missing keys get defaults. The sound key stands in for the team and shoe keys, and the
    /// difficulty key for match time and notification, so those are written in groups.
    /// </summary>
    void PlayerPrefSetter()
    {
        if (!PlayerPrefs.HasKey(PLAYERPREFSOUNDKEY))
        {
            PlayerPrefs.SetInt(PLAYERPREFSOUNDKEY, 0);
            PlayerPrefs.SetString(PLAYERPREFSELECTEDTEAM, "Egypt");
            PlayerPrefs.SetInt(PLAYERSELECTEDSHOE, 0);
        }

        if (!PlayerPrefs.HasKey(PLAYERTUTORIAL))
        {
            PlayerPrefs.SetInt(PLAYERTUTORIAL, 0);
        }

        if (!PlayerPrefs.HasKey(PLAYERGAMEDIFFICULTY))
        {
            PlayerPrefs.SetInt(PLAYERGAMEDIFFICULTY, 1);
            PlayerPrefs.SetInt(PLAYERMATCHTIME, 5);
            PlayerPrefs.SetInt(PLAYENOTIFICATION, 0);
        }
    }

    /// <summary>
    /// id must be a valid index into shoes; matches are added to the remaining count and saved.
    /// </summary>
    public void UnlockShoes(int id, int matches = 1)
    {
        if (shoes[id] != null)
        {
            shoes[id].matches += matches;
            Save();
        }
    }

    public void UseShoes(int id)
    {
        if (shoes[id] != null)
        {
            // Uses up one match, never going below zero.
            shoes[id].matches -= 1;

            if (shoes[id].matches < 0) shoes[id].matches = 0;

            Save();
        }
    }

    /// <summary>
    /// Shoe 0 and every shoe with matches left count as unlocked; noads == 1 unlocks all of them.
    /// </summary>
    public bool ShoesUnlocked(int id)
    {
        if (noads == 1) return true;


        if ((shoes[id] != null && shoes[id].matches > 0) || id == 0)
        {
            return true;
        }

        return false;
    }

    #region Utilities

    void MakeSingletone()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The candidate id joins the system language with hex values of two random numbers, seconds
    /// since a fixed moment and Time.time in microseconds. An id already stored under "ID" in
    /// PlayerPrefs wins over it, so repeated calls return the same value.
    /// </summary>
    public string GetUniqueID()
    {
        string key = "ID";
        var random = new System.Random();
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        string uniqueID = Application.systemLanguage + // Language
                    "-" + string.Format("{0:X}", random.Next(1000000000)) +
                    "-" + string.Format("{0:X}", System.Convert.ToInt32(timestamp)) +
                    "-" + string.Format("{0:X}", System.Convert.ToInt32(Time.time * 1000000)) +
                    "-" + string.Format("{0:X}", random.Next(1000000000));

        if (PlayerPrefs.HasKey(key))
        {
            uniqueID = PlayerPrefs.GetString(key);
        }
        else
        {
            PlayerPrefs.SetString(key, uniqueID);
            PlayerPrefs.Save();
        }

        return uniqueID;
    }

    /// <summary>
    /// Copies only match counts into the existing shoes by position, keeping the ids and names from
    /// SetupShoes, so the file may not hold more shoes than the array. currentShoe comes from the
    /// file as its own object, so only its id ties it to an entry of shoes.
    /// </summary>
    void Setup(PlayerData loadedData)
    {
        newPlayer = loadedData.newPlayer;
        allTimeGoals = loadedData.allTimeGoals;
        winnerTeams = loadedData.winnerTeams;

        int i = 0;

        foreach (Shoes shoesR in loadedData.shoes)
        {
            shoes[i].matches = shoesR.matches;
            i++;
        }

        playingTeam = loadedData.playingTeam;
        playerPhase = loadedData.playerPhase;
        phase16 = loadedData.phase16;
        phase8 = loadedData.phase8;
        phase4 = loadedData.phase4;
        phase2 = loadedData.phase2;
        roundMatches = loadedData.roundMatches;
        results = loadedData.results;
        currentShoe = loadedData.currentShoe;

        noads = loadedData.noads;
        goalAgainst = loadedData.goalAgainst;

        d_wins = loadedData.d_wins;
        d_loss = loadedData.d_loss;
        d_cups = loadedData.d_cups;
        d_matches = loadedData.d_matches;
        d_draw = loadedData.d_draw;
        d_favoriteTeam = loadedData.d_favoriteTeam;
        playerID = loadedData.playerID;
    }

    public void Click()
    {
        SoundManager.instance.PlaySingle(clickSound);
    }

    /// <summary>
    /// Overwrites settings.dat in the persistent data path with a full snapshot, and always stores
    /// newPlayer as false.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/settings.dat");

        results = Teams.instance.TeamResults;

        PlayerData data = new PlayerData(false, allTimeGoals, winnerTeams, shoes, playingTeam, playerPhase, phase16,
                                        phase8, phase4, phase2, roundMatches, results, currentShoe, noads, goalAgainst, d_wins, d_loss, d_cups, d_matches, d_draw, d_favoriteTeam, playerID);

        bf.Serialize(file, data);

        file.Close();
    }

    /// <summary>
    /// A missing file is created by saving the current defaults. A SerializationException,
    /// including one thrown by SaveDataBinder for an unexpected type, is logged and leaves the
    /// in-memory values untouched. The stream is closed before Setup runs.
    /// </summary>
    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/settings.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/settings.dat", FileMode.Open);

            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            catch (SerializationException e)
            {
                Debug.Log("Save data not loaded: " + e.Message);
                return;
            }
            finally
            {
                file.Close();
            }

            Setup(data);
            Debug.Log("GA: " + goalAgainst);
            Teams.instance.LoadTeams();
        }
        else
        {
            Save();
        }
    }
    #endregion
}

/// <summary>
/// Resolves each type named in the save data and lets only allowed types through; any other type
/// stops the load with a SerializationException.
/// </summary>
class SaveDataBinder : SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        System.Type type = System.Type.GetType(typeName + ", " + assemblyName);

        if (type != null && IsAllowed(type)) return type;

        throw new SerializationException("Unexpected type in save data: " + typeName);
    }

    /// <summary>
    /// Checks arrays and List&lt;T&gt; by their element type. For example, int[] passes because int
    /// is primitive, and List&lt;Shoes&gt; passes because Shoes is in the same assembly as
    /// PlayerData.
    /// </summary>
    static bool IsAllowed(System.Type type)
    {
        if (type.IsArray) return IsAllowed(type.GetElementType());

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return IsAllowed(type.GetGenericArguments()[0]);
        }

        return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(PlayerData).Assembly;
    }
}

/// <summary>
/// The on-disk save record that Save writes and Load reads. Deserialization does not run the
/// constructor or the field initializers.
/// </summary>
[System.Serializable]
class PlayerData
{
    public bool newPlayer;
    public int allTimeGoals;
    public int[] winnerTeams;
    public Shoes[] shoes;
    public Shoes currentShoe;

    public int playingTeam = 2;
    public int playerPhase;
    public int[] phase16;
    public int[] phase8;
    public int[] phase4;
    public int[] phase2;
    public int[] roundMatches;    
    public MatchResults[] results = new MatchResults[32];

    /// <summary>
    /// Marked optional so that files written without these fields still load; missing ints stay 0.
    /// </summary>
    [OptionalField(VersionAdded = 6)]
    public int noads;

    [OptionalField(VersionAdded = 6)]
    public int goalAgainst;
    
    [OptionalField(VersionAdded = 6)]
    public int d_wins;
    [OptionalField(VersionAdded = 6)]
    public int d_loss;
    [OptionalField(VersionAdded = 6)]
    public int d_draw;
    [OptionalField(VersionAdded = 6)]
    public int d_cups;
    [OptionalField(VersionAdded = 6)]
    public int d_matches;
    [OptionalField(VersionAdded = 6)]
    public int d_favoriteTeam;
    [OptionalField(VersionAdded = 6)]
    public string playerID;

    public PlayerData(bool newPlayer, int allTimeGoals, int[] winnerTeams, Shoes[] shoes, int playingTeam, int playerPhase, int[] phase16, int[] phase8, int[] phase4,
                    int[] phase2, int[] roundMatches, MatchResults[] results, Shoes currentShoe, int noads, int goalAgainst, int d_wins, int d_loss, int d_cups, int d_matches, int d_draw,
                    int d_favoriteTeam, string playerID)
    {
        this.newPlayer = newPlayer;
        this.allTimeGoals = allTimeGoals;
        this.winnerTeams = winnerTeams;
        this.shoes = shoes;
        this.playingTeam = playingTeam;
        this.playerPhase = playerPhase;
        this.phase16 = phase16;
        this.phase8 = phase8;
        this.phase4 = phase4;
        this.phase2 = phase2;
        this.roundMatches = roundMatches;
        this.results = results;
        this.currentShoe = currentShoe;

        this.noads = noads;
        this.goalAgainst = goalAgainst;
        this.d_wins = d_wins;
        this.d_loss = d_loss;
        this.d_cups = d_cups;
        this.d_matches = d_matches;
        this.d_draw = d_draw;
        this.d_favoriteTeam = d_favoriteTeam;
        this.playerID = playerID;
    }

    /// <summary>
    /// Runs before stored values are filled in, so files without these fields get -1 and "null",
    /// while files that have them overwrite both.
    /// </summary>
    [OnDeserializing]
    void SetOptionalFieldDefaults(StreamingContext sc)
    {
        d_favoriteTeam = -1;
        playerID = "null";
    }
}

/// <summary>
/// matches is the number of uses left; UnlockShoes adds to it and UseShoes takes from it.
/// </summary>
[System.Serializable]
public class Shoes
{
    public int id;
    public string name;
    public int matches;

    public Shoes(int id, string name, int matches)
    {
        this.id = id;
        this.name = name;
        this.matches = matches;
    }
}
