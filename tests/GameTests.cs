/*
 * Rebuilds the game from the Start scene for each test and drives it with engine frames, checking
 * the menu, the group stage, the knockouts, saving and the shoes. Clean empties the engine, its
 * prefs and every singleton, so the next scene's Awake methods set them again. Each GameTests
 * object points persistentDataPath at its own temporary folder and deletes it on Dispose, which
 * leaves the saved file as the only state carried from one StartGame to the next. HelperTests
 * checks the small helper functions on the same emptied state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine's and the game's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example's scenes join it: loaded from "Start" and driven by frames.
public class GameTests : IDisposable
{
    /// <summary>
    /// Position of Brazil in Teamss, the first team of group 5.
    /// </summary>
    const int brazil = 16;

    /// <summary>
    /// xUnit builds a new instance for every test, so the Guid gives each test its own save folder.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "russgame-" + Guid.NewGuid());

    public GameTests()
    {
        Application.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    static GameController Game { get { return GameController.instance; } }

    internal static void Clean()
    {
        // Engine.Clear also empties PlayerPrefs, but the save folder is left alone.
        Engine.Clear();
        GameController.instance = null;
        Teams.instance = null;
        SoundManager.instance = null;
        AdsManager.instance = null;
        NetworkController.instance = null;
        Transition.instance = null;
        UnlockAnimation.instance = null;
    }

    // A new start of the game, from the Start scene until the Menu is up.
    static void StartGame(string playerName = null)
    {
        Clean();
        // The name is set after Clean, because Clean would wipe it.
        if (playerName != null) PlayerPrefs.SetString(GameController.PLAYERNAME, playerName);

        Scenes.Register();
        Engine.LoadFirstScene("Start");
        RunUntilShown("Menu");
    }

    static void RunUntilShown(string scene)
    {
        // If the condition never holds, Run simply returns after 3000 frames, and the assertions
        // that follow report the failure.
        Engine.Run(60, () => Engine.scene == scene && !Transition.instance.gameObject.activeSelf);
    }

    static void StartTournment(int team)
    {
        Object.FindObjectOfType<SelectTeam>().Select(team);
        Game.StartTournment();
        RunUntilShown("Match");
    }

    static void Play(params int[] results)
    {
        // Plays one round per result and waits for the transition to hide before the next one.
        foreach (int result in results)
        {
            Game.PlayRound(result);
            Engine.Run(60, () => !Transition.instance.gameObject.activeSelf);
        }
    }

    static int Index(Team team)
    {
        return Teams.instance.Teamss.IndexOf(team);
    }

    [Fact]
    public void StartBringsUpTheMenu()
    {
        StartGame();

        Assert.Equal("Menu", Engine.scene);
        Assert.Single(Object.FindObjectsOfType<GameController>());
        Assert.True(File.Exists(Path.Combine(dataPath, "settings.dat")));
        Assert.Same(Object.FindObjectOfType<MenuStorage>().store.shoes, Game.shoesInfo);
        Assert.Same(Game.menuClip, SoundManager.instance.musicSource.played.Last());
        Assert.True(SoundManager.instance.musicSource.loop);
        Assert.True(AdsManager.instance.bannerShown);
        Assert.NotEqual("null", Game.PlayerID);
        Assert.True(NetworkController.instance.players.ContainsKey(Game.PlayerID));
        Assert.False(Transition.instance.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData("Abcde", false)]
    [InlineData("Abcdefghijkl", false)]
    [InlineData("Abcdefghijklm", true)]
    public void TheMenuAsksForANameOf5To12Letters(string playerName, bool asked)
    {
        StartGame(playerName);

        // A missing name or one longer than 12 letters brings up both panels. Names of 5 and of 12
        // letters do not.
        Assert.Equal(asked, UnlockAnimation.instance.alertPanel.activeSelf);
        Assert.Equal(asked, UnlockAnimation.instance.settingsPanel.activeSelf);
    }

    [Fact]
    public void StartingATournmentShowsThePickedTeamsGroup()
    {
        StartGame();
        StartTournment(brazil);

        Assert.Equal(brazil, Game.playingTeam);
        // Phase value right after starting; one played round makes it 322, as
        // ANewStartGoesOnWithTheSave expects.
        Assert.Equal(321, Game.playerPhase);
        Assert.Equal("Match", Engine.scene);

        GroupUi groupUi = Object.FindObjectOfType<GroupUi>();
        Assert.Equal("Group E", groupUi.text.text);
        // Nothing has been played yet, so every team has 0 points and the stable sort keeps the
        // list order.
        Assert.Equal(new[] { "Brazil", "Switzerland", "Costa Rica", "Serbia" }, groupUi.phaseNodes.Select(n => n.teamName.text));
        Assert.All(groupUi.phaseNodes.SelectMany(n => new[] { n.firstMatchRes, n.secondMatchRes, n.thirdMatchRes }), i => Assert.Equal("not played", i.sprite.name));
        Assert.Equal("To The Match", groupUi.buttonText.text);
    }

    [Fact]
    public void TheGroupStageCountsEveryMatch()
    {
        StartGame();
        StartTournment(brazil);

        List<Team> opponents = Teams.instance.GetTeamsInGroup(Teams.instance.Teamss[brazil]);
        opponents.Remove(Teams.instance.Teamss[brazil]);
        List<Team> faced = new List<Team>();

        foreach (int result in new[] { 1, 2, 0 })
        {
            faced.Add(Game.GetPlayingTeam());
            Play(result);
        }

        // Brazil meets its group's other teams in the order third, first, second.
        Assert.Equal(new[] { opponents[2], opponents[0], opponents[1] }, faced);
        Assert.Equal(new[] { 1, 2, 0 }, Game.results[brazil].results);
        // One win and one draw: 3 + 1 = 4 points.
        Assert.Equal(4, Game.results[brazil].points);
        // Each opponent holds the mirror of Brazil's result in the same round: 1 against 0, and 2
        // against 2.
        Assert.Equal(new[] { 0, 2, 1 }, faced.Select((t, round) => Game.results[Index(t)].results[round]));

        for (int group = 1; group < 9; group++)
        {
            MatchResults[] results = Teams.instance.GetTeamsInGroup(group).Select(t => Teams.instance.TeamResults[Index(t)]).ToArray();

            Assert.All(results, r => Assert.Equal(3, r.results.Length));
            // Every team in every group has played three matches, with points equal to 3 × wins +
            // draws, and a group's wins equal its losses.
            Assert.All(results, r => Assert.Equal(3 * r.results.Count(x => x == 1) + r.results.Count(x => x == 2), r.points));
            Assert.Equal(results.Sum(r => r.results.Count(x => x == 1)), results.Sum(r => r.results.Count(x => x == 0)));
        }

        Assert.Equal("To Next Match", Object.FindObjectOfType<GroupUi>().buttonText.text);
    }

    [Fact]
    public void TheRoundOf16PairsGroupWinnersWithRunnersUp()
    {
        StartGame();
        StartTournment(brazil);
        Play(1, 2, 0);

        // Slot i takes the winner (i even) or the runner-up (i odd) of group order[i]. The pairs
        // therefore meet, for example, group 1's winner against group 2's runner-up, and later
        // group 2's winner against group 1's runner-up.
        int[] order = { 1, 2, 3, 4, 5, 6, 7, 8, 2, 1, 4, 3, 6, 5, 8, 7 };
        int[] expected = order.Select((group, i) =>
        {
            List<TeamWithResults> table = Teams.instance.GetTeamsInGroupWithResults(group);

            // Ties must fall back to team order.
            Assert.Equal(table.OrderByDescending(t => t.results.points).ThenBy(t => Index(t.team)), table);
            return Index(table[i % 2].team);
        }).ToArray();

        Assert.Equal(16, Game.playerPhase);
        Assert.Equal(expected, Game.phase16);
    }

    [Fact]
    public void WinningTheFinalCountsTheCup()
    {
        StartGame();
        StartTournment(brazil);
        // Three group wins and four knockout wins (round of 16, quarter-final, semi-final, final).
        Play(1, 1, 1, 1, 1, 1, 1);

        Assert.Equal(new[] { brazil }, Game.winnerTeams);
        Assert.Equal(1, Game.d_cups);
        Assert.Equal(brazil, Game.d_favoriteTeam);
        Assert.Equal("Win", Engine.scene);
        Assert.Equal(0, Game.playerPhase);
    }

    [Fact]
    public void LosingTheFinalLeavesTheOpponentTheWinner()
    {
        StartGame();
        StartTournment(brazil);
        // Six wins bring Brazil to the final, which the next round loses.
        Play(1, 1, 1, 1, 1, 1);
        Team opponent = Game.GetPlayingTeam();
        Play(0);

        Assert.Equal(new[] { Index(opponent) }, Game.winnerTeam);
        Assert.Equal(1, Game.playerPhase);
        Assert.Equal(0, Game.d_cups);
    }

    [Fact]
    public void LosingAKnockoutPutsTheOpponentThrough()
    {
        StartGame();
        StartTournment(brazil);
        // Three group wins, then a loss in the round of 16.
        Play(1, 1, 1);
        Team opponent = Game.GetPlayingTeam();
        Play(0);

        Assert.Equal(8, Game.playerPhase);
        Assert.Contains(Index(opponent), Game.phase8);
        Assert.DoesNotContain(brazil, Game.phase8);
        // Each phase8 entry is one of the two teams of its phase16 pair.
        Assert.All(Enumerable.Range(0, 8), i => Assert.Contains(Game.phase8[i], new[] { Game.phase16[2 * i], Game.phase16[2 * i + 1] }));
        Assert.Null(Game.GetPlayingTeam());
        // Once the player is out, there is no opponent and the name text is empty.
        Assert.Equal("", Object.FindObjectOfType<MatchManager>().opponentName.text);
    }

    [Fact]
    public void ANewStartGoesOnWithTheSave()
    {
        StartGame();
        StartTournment(brazil);
        Play(1);
        Game.UnlockShoes(3, 2);
        string playerID = Game.PlayerID;
        int[] results = Game.results[brazil].results;

        // The second start has cleared prefs and singletons, so phase, team, results, shoes and
        // the ID can only come back from settings.dat.
        StartGame();

        Assert.Equal(322, Game.playerPhase);
        Assert.Equal(brazil, Game.playingTeam);
        Assert.Equal(results, Teams.instance.TeamResults[brazil].results);
        Assert.Equal(3, Game.shoes[3].matches);
        Assert.Equal(playerID, Game.PlayerID);
    }

    [Fact]
    public void ASaveHoldingAnOutsideTypeIsRefusedAndTheGameStartsAfresh()
    {
        StartGame();
        StartTournment(brazil);

        using (FileStream file = File.Create(Path.Combine(dataPath, "settings.dat")))
        {
            // A System.Version object is written over the save. Loading refuses it, and the game
            // starts at phase 0.
            new BinaryFormatter().Serialize(file, new Version(1, 0));
        }

        StartGame();

        Assert.Equal("Menu", Engine.scene);
        Assert.Equal(0, Game.playerPhase);
    }

    [Fact]
    public void ShoesAreUnlockedForMatches()
    {
        StartGame();

        Game.UnlockShoes(2, 2);
        Assert.True(Game.ShoesUnlocked(2));

        // After four matches shoe 2 is down to 0 and locked again. Using shoe 0 leaves it
        // unlocked.
        for (int i = 0; i < 4; i++) Game.UseShoes(2);
        Game.UseShoes(0);

        Assert.Equal(0, Game.shoes[2].matches);
        Assert.False(Game.ShoesUnlocked(2));
        Assert.True(Game.ShoesUnlocked(0));

        Game.currentShoe = Game.shoes[2];
        // A locked current shoe is swapped for shoes[0].
        Game.CheckCurrentShoes();
        Assert.Same(Game.shoes[0], Game.currentShoe);

        // With noads set to 1, shoe 2 counts as unlocked even with 0 matches left.
        Game.noads = 1;
        Assert.True(Game.ShoesUnlocked(2));
    }

    [Fact]
    public void ResetTournmentClearsTheTournament()
    {
        StartGame();
        StartTournment(brazil);
        Play(1, 1, 1);

        Game.ResetTournment();

        Assert.Equal(0, Game.playerPhase);
        // After a reset, the playing team is index 2 and every team's results are empty.
        Assert.Equal(2, Game.playingTeam);
        Assert.Empty(Game.phase16);
        Assert.All(Teams.instance.TeamResults, r => Assert.Empty(r.results));
    }

    [Fact]
    public void RestartGameComesBackToTheMenuWithOneGameController()
    {
        StartGame();
        GameController game = Game;
        UnlockAnimation menu = UnlockAnimation.instance;

        game.RestartGame();
        RunUntilShown("Menu");

        // The menu is built anew, while the single GameController survives the reload.
        Assert.NotSame(menu, UnlockAnimation.instance);
        Assert.Same(game, Object.FindObjectsOfType<GameController>().Single());
        Assert.Same(game, GameController.instance);
    }

    [Fact]
    public void GameOverLoopsBackToTheMenu()
    {
        StartGame();
        int started = 0;
        // The event is replaced before the tournament starts, so only this listener counts, and it
        // must fire exactly once.
        Game.startLevelEvent = new UnityEvent();
        Game.startLevelEvent.AddListener(() => started++);
        StartTournment(brazil);

        Game.IsGameOver = true;
        RunUntilShown("Menu");

        Assert.Equal("Menu", Engine.scene);
        Assert.Equal(1, started);
        // The flag is cleared once the game is back at the Menu.
        Assert.False(Game.IsGameOver);
    }
}

public class HelperTests
{
    public HelperTests()
    {
        // Only static state is cleared here; these tests use no save folder.
        GameTests.Clean();
    }

    [Fact]
    public void CommaNumberGroupsThousands()
    {
        // The invariant culture makes the comma the thousands separator, as the expected string
        // needs.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        Assert.Equal("1,234,567", helper.commaNumber(1234567));
    }

    [Fact]
    public void InArrayFindsTheNeedleOrNot()
    {
        Shoes shoe = new Shoes(1, "Salah Boots", 1);
        Transform transform = new GameObject("a").transform;

        Assert.True(helper.inArray(new[] { "a", "b" }, "b"));
        Assert.False(helper.inArray(new[] { "a", "b" }, "c"));
        Assert.Equal(1, helper.inArray(new[] { 5, 7 }, 7));
        Assert.Equal(-1, helper.inArray(new[] { 5, 7 }, 9));
        Assert.Same(shoe, helper.inArray(new[] { shoe }, shoe));
        // Shoes are matched by reference: a new Shoes with the same values is not found, and null
        // comes back. The int version returns the index, or -1 when the value is missing.
        Assert.Null(helper.inArray(new[] { shoe }, new Shoes(1, "Salah Boots", 1)));
        Assert.True(helper.inArray(new[] { transform }, transform));
        Assert.False(helper.inArray(new[] { transform }, new GameObject("b").transform));
    }

    [Fact]
    public void AddItemToArrayAndRemoveAt()
    {
        int[] numbers = helper.AddItemToArray(new[] { 1, 2 }, 3);
        // [1, 2] plus 3 gives [1, 2, 3], and removing index 1 through the ref leaves [1, 3].
        helper.RemoveAt(ref numbers, 1);

        Assert.Equal(new[] { "a", "b" }, helper.AddItemToArray(new[] { "a" }, "b"));
        Assert.Equal(new[] { 1, 3 }, numbers);
    }

    [Fact]
    public void QuitEndsTheFrameLoop()
    {
        helper.Quit();
        Engine.Run(1);

        // No frame runs after Quit, so game time stays 0.
        Assert.Equal(0, Time.time);
    }

    [Fact]
    public void PauseStopsGameTimeAndASecondPauseStartsIt()
    {
        helper.Pause();
        Engine.Run(1);
        // Game time does not move while paused, and moves again after the second Pause.
        Assert.Equal(0, Time.time);

        helper.Pause();
        Engine.Run(1);
        Assert.True(Time.time > 0);
    }
}
