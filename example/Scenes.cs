/*
 * Registers a builder for each scene name with Engine; each builder makes that scene's GameObjects
 * and wires their fields in code. Start makes one root holding the controller, teams, sound, ads
 * and network components, with a Transition child. Menu reads GameController.instance.shoes, so
 * that instance must be set before Menu loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// What each scene of the game holds, built in code as Unity would load it from the scene file,
// with blank placeholder sprites and clips. The example and the tests register these.
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Match", BuildMatch);
        // Win holds nothing, but it must still be registered: Engine looks the name up on load,
        // and an unknown name throws.
        Engine.RegisterScene("Win", () => { });
    }

    static void BuildStart()
    {
        GameObject root = new GameObject("GameController");
        GameController game = root.AddComponent<GameController>();
        game.clickSound = new AudioClip { name = "click" };
        game.menuClip = new AudioClip { name = "menu" };
        root.AddComponent<Teams>();
        SoundManager sound = root.AddComponent<SoundManager>();
        // Two sources keep music and effects apart, because PlayBackgroundMusic overwrites the
        // music source's clip and loop.
        sound.musicSource = root.AddComponent<AudioSource>();
        sound.efxSource = root.AddComponent<AudioSource>();
        root.AddComponent<AdsManager>();
        root.AddComponent<NetworkController>();
        Child(root, "Transition").AddComponent<Transition>();
    }

    static void BuildMenu()
    {
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<SelectTeam>();
        // Copies only each shoe's id, in order; shoes with ids 3 and 7 give store entries 3 and 7.
        menu.AddComponent<MenuStorage>().store = new Store { shoes = Array.ConvertAll(GameController.instance.shoes, s => new ShoesInfo { id = s.id }) };

        UnlockAnimation unlock = menu.AddComponent<UnlockAnimation>();
        unlock.alertPanel = Child(menu, "Alert");
        unlock.alertText = unlock.alertPanel.AddComponent<Text>();
        unlock.settingsPanel = Child(menu, "Settings");
        // Both panels start hidden, and Alert and ShowSettings turn them on.
        unlock.alertPanel.SetActive(false);
        unlock.settingsPanel.SetActive(false);
    }

    static void BuildMatch()
    {
        GameObject match = new GameObject("Match");
        match.AddComponent<MatchManager>().opponentName = match.AddComponent<Text>();

        GroupUi groupUi = match.AddComponent<GroupUi>();
        groupUi.text = match.AddComponent<Text>();
        groupUi.buttonText = match.AddComponent<Text>();
        groupUi.phaseNodes = new GroupPhaseNode[4];

        for (int i = 0; i < 4; i++)
        {
            GameObject row = Child(match, "Row " + i);
            GroupPhaseNode node = groupUi.phaseNodes[i] = row.AddComponent<GroupPhaseNode>();
            node.flag = row.AddComponent<Image>();
            node.teamName = row.AddComponent<Text>();
            node.points = row.AddComponent<Text>();
            node.firstMatchRes = row.AddComponent<Image>();
            node.secondMatchRes = row.AddComponent<Image>();
            node.thirdMatchRes = row.AddComponent<Image>();
            // Each row gets its own four sprites, in the order loss, win, draw, not played.
            node.matchConditions = Array.ConvertAll(new[] { "loss", "win", "draw", "not played" }, n => new Sprite { name = n });
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // A child goes with its parent, because a load clears root objects and a child counts as
        // gone once its parent is.
        child.transform.parent = parent.transform;
        return child;
    }
}
