// Does Unity's part and the player's: builds the scenes, runs the frames and plays the game as a person would.
// dotnet run --project example -- TEAM RESULT... [--name NAME]    (RESULT: 0 loss, 1 win, 2 draw)
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Takes a "--name NAME" pair out of the arguments wherever it stands, so the first word left is
// the team and every later word is one round's result.
List<string> words = args.ToList();
int nameAt = words.IndexOf("--name");

// The pair is removed only when a value follows "--name". The name is stored before any scene is
// built, so the menu already sees it.
if (nameAt >= 0 && nameAt + 1 < words.Count)
{
    PlayerPrefs.SetString(GameController.PLAYERNAME, words[nameAt + 1]);
    words.RemoveRange(nameAt, 2);
}

// Exit codes: 2 when nothing is given, 1 for an unknown team, 0 when the run is complete.
if (words.Count == 0)
{
    System.Console.WriteLine("Use: TEAM RESULT... [--name NAME]   (RESULT: 0 loss, 1 win, 2 draw)");
    return 2;
}

Scenes.Register();
Engine.LoadFirstScene("Start");

// The lookup can only happen after the Start scene has been built, which is what creates
// Teams.instance.
Team team = Teams.instance.GetTeam(words[0]);

if (team == null)
{
    System.Console.WriteLine("No team is named " + words[0] + ". The teams: " + string.Join(", ", Teams.instance.Teamss.Select(t => t.name)));
    return 1;
}

// 60 seconds at 0.02 per frame allows up to 3000 frames. The run stops early once the Menu is up
// and the transition is hidden.
Engine.Run(60, () => Engine.scene == "Menu" && !Transition.instance.gameObject.activeSelf);
System.Console.WriteLine("== " + Engine.scene);

if (UnlockAnimation.instance.alertPanel.activeSelf) System.Console.WriteLine("Alert: " + UnlockAnimation.instance.alertText.text);
if (UnlockAnimation.instance.settingsPanel.activeSelf) System.Console.WriteLine("Settings are shown");

GameController game = GameController.instance;

UnityEngine.Object.FindObjectOfType<SelectTeam>().Select(Teams.instance.Teamss.IndexOf(team));
game.StartTournment();
Engine.Run(60, () => Engine.scene == "Match" && !Transition.instance.gameObject.activeSelf);

System.Console.WriteLine("== " + Engine.scene + ": " + Teams.instance.Teamss[game.playingTeam].name + ", phase " + game.playerPhase);
ShowScreen(game.GetPlayingTeam()?.name);

foreach (string result in words.Skip(1))
{
    // A result that is not a number makes int.Parse throw. The loop ends as soon as the Win scene
    // appears.
    game.PlayRound(int.Parse(result));
    Engine.Run(60, () => !Transition.instance.gameObject.activeSelf);

    System.Console.WriteLine("== Played " + result + ", phase " + game.playerPhase);

    if (Engine.scene == "Win")
    {
        System.Console.WriteLine("Cups won: " + game.d_cups);
        break;
    }

    ShowScreen(UnityEngine.Object.FindObjectOfType<MatchManager>().opponentName.text);
}

game.IsGameOver = true;
Engine.Run(60, () => Engine.scene == "Menu" && !Transition.instance.gameObject.activeSelf);
System.Console.WriteLine("== Back to the " + Engine.scene);
return 0;

// Prints the group title, then one row per team: the name padded to 16, the points right-aligned
// in 2 columns, and the three match sprites' names, with "-" where no sprite is set.
static void ShowScreen(string opponent)
{
    GroupUi groupUi = UnityEngine.Object.FindObjectOfType<GroupUi>();

    System.Console.WriteLine(groupUi.text.text);

    foreach (GroupPhaseNode node in groupUi.phaseNodes)
    {
        System.Console.WriteLine("  " + node.teamName.text.PadRight(16) + node.points.text.PadLeft(2) + "   " +
            string.Join(", ", new[] { node.firstMatchRes, node.secondMatchRes, node.thirdMatchRes }.Select(i => i.sprite?.name ?? "-")));
    }

    // When the player is out, the opponent is null or empty, and "none" is printed.
    System.Console.WriteLine("[" + groupUi.buttonText.text + "]  next opponent: " + (string.IsNullOrEmpty(opponent) ? "none" : opponent));
}
