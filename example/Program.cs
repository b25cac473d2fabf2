// The host program, in place of the Unity player: boots the scene, runs the frame loop and passes on the player's
// taps and button presses, one command a line, printing what the screen shows after each.
// Saves go under the folder named by the GAME_SAVE_DIR setting (default: "save" beside the program).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using AFramework;
using UnityEngine;

public static class Program
{
    const string Help = "Commands: tap, wait SECONDS, play, pause, revive, skip, close, background, quit";

    public static void Main()
    {
        string saveFolder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        if (string.IsNullOrEmpty(saveFolder))
            saveFolder = Path.Combine(AppContext.BaseDirectory, "save");
        var scene = SceneBuilder.Boot(saveFolder);
        Console.WriteLine(Help);
        Engine.Frame();
        Console.WriteLine(Describe(scene));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            Console.WriteLine(Run(scene, words) ?? Describe(scene));
        }
        Engine.SendApplicationQuit();
        Console.WriteLine("Quit: saved.");
    }

    /// <summary>Carries out one command; returns a message when it cannot.</summary>
    static string Run(Scene scene, string[] words)
    {
        switch (words[0])
        {
            case "tap":
                if (Covered(scene)) return "the popup or the revive choice covers the screen";
                Engine.Press(new Vector2(Screen.width / 2f, Screen.height / 3f));
                Engine.Advance(0.1f);
                return null;
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "wait needs a number of seconds";
                Engine.Advance(seconds);
                return null;
            case "play":
                return Press(Shown(scene.MainMenu.gameObject), scene.MainMenu.OnPlayClick, "no Play button on screen");
            case "pause":
                return Press(Shown(scene.IngameMenu.gameObject) && !Covered(scene), scene.IngameMenu.OnPauseClick, "no pause button on screen");
            case "revive":
                return Press(scene.RebornPanel.activeInHierarchy, scene.IngameMenu.OnRebornClick, "no revive choice on screen");
            case "skip":
                return Press(scene.RebornPanel.activeInHierarchy, scene.IngameMenu.OnSkipClick, "no revive choice on screen");
            case "close":
                return Press(scene.PopupPanel.activeInHierarchy, PopupUI.instance.OnCloseClick, "no popup on screen");
            case "background":
                Engine.SendApplicationFocus(false);
                Engine.SendApplicationPause(true);
                Engine.Frame();
                Engine.SendApplicationPause(false);
                Engine.SendApplicationFocus(true);
                Engine.Frame();
                return null;
            default:
                return Help;
        }
    }

    /// <summary>The popup and the revive choice cover the rest of the screen.</summary>
    static bool Covered(Scene scene)
    {
        return scene.RebornPanel.activeInHierarchy || scene.PopupPanel.activeInHierarchy;
    }

    /// <summary>Active and not scaled down to nothing, as the menus and the effect texts hide.</summary>
    static bool Shown(GameObject go)
    {
        return go.activeInHierarchy && go.transform.lossyScale.x > 0;
    }

    static string Press(bool shown, Action button, string refusal)
    {
        if (!shown) return refusal;
        button();
        Engine.Frame();
        return null;
    }

    /// <summary>What the screen shows: the HUD, the menu or popup that is up, the effects' texts.</summary>
    public static string Describe(Scene scene)
    {
        var s = new StringBuilder();
        if (scene.Logo != null)
            s.Append("[logo] ");
        s.AppendFormat(CultureInfo.InvariantCulture, "{0} | Score {1} | {2}Progress {3:0.00}",
            scene.LevelText.text, scene.ScoreText.text, scene.BestText.gameObject.activeSelf ? scene.BestText.text + " | " : "",
            scene.ProgressBar.fillAmount);
        if (Shown(scene.MainMenu.gameObject)) s.Append(" | Main menu: play");
        if (Shown(scene.IngameMenu.gameObject)) s.Append(" | Playing");
        if (scene.RebornPanel.activeInHierarchy) s.Append(" | Revive? revive / skip");
        if (scene.PopupPanel.activeInHierarchy) s.Append(" | Popup: " + scene.PopupText.text + " (close)");
        foreach (var text in new[] { scene.ComboText, scene.CompleteText, scene.MissText })
            if (Shown(text.gameObject)) s.Append(" | \"" + text.text + "\"");
        if (UIMIssWarning.instance != null && UIMIssWarning.instance.gameObject.activeSelf) s.Append(" | red warning");
        var intro = scene.BossIntro.GetCurrentAnimatorClipInfo(0);
        if (intro.Length > 0 && GameData.instance.CurrentGameLevel % 5 == 0) s.Append(" | BOSS FIGHT");
        var ball = UnityEngine.Object.FindObjectOfType<BulletObject>();
        if (ball != null) s.Append(" | ball: " + (ball is BulletRotateObject ? "rotating" : "plain"));
        return s.ToString();
    }
}
