using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The town's first-time tutorial and its sound settings. Zoe presents the FTUE: two instructions, each a run of
// her animator's states stepped by a tap (the first step shows by itself), which she voices through her SFXPlayer
// (pooled sources); at the end she plays a one-shot jingle as the background track. Until the FTUE is done the
// home button (the town's ExitButton, the way back to the menu) is hidden and input is off.
// The music and SFX toggles sit on the canvas and click through pooled sources; the town's theme loops from the start.
public static partial class Scenes
{
    // The PlayerPrefs key (through Utility.StorageHelper) that stores the FTUE as completed; the menu's migration
    // sets it and its settings reset deletes it.
    public const string TutorialKey = "FTUECompleted";

    static partial void TownTutorial(Town town)
    {
        AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        var zoe = MakeCharacter(town, "Zoe", new Vector2(1.5f, -3f));
        zoe.GetComponent<SFXPlayer>().Set("audioClip01", Clip("ZoeHello", 1.5f)).Set("audioClip02", Clip("ZoeDragHint", 1.5f))
            .Set("audioClip03", Clip("TutorialDone", 2f));
        // Each instruction: EnableFTUE enters its first state, FTUENext steps on to its last one.
        ((AnimatorController)zoe.GetComponent<Animator>().runtimeAnimatorController)
            .State("Wave").State("Hello", 0.01f, eventMethod: "PlaySFXClip01").State("Point At Town").State("Greeted")
            .State("Show Drag").State("Drag Hint", 0.01f, eventMethod: "PlaySFXClip02").State("Drag Shown")
            .State("Bye", 0.1f, eventMethod: "PlayBGTrackClip03", next: "Idle")
            .Transition("Idle", "Wave", "EnableFTUE").Transition("Wave", "Hello", "FTUENext")
            .Transition("Hello", "Point At Town", "FTUENext").Transition("Point At Town", "Greeted", "FTUENext")
            .Transition("Greeted", "Show Drag", "EnableFTUE").Transition("Show Drag", "Drag Hint", "FTUENext")
            .Transition("Drag Hint", "Drag Shown", "FTUENext").Transition("Drag Shown", "Bye", "FTUENext");

        var ftue = new GameObject("FTUE");
        var set = ftue.AddComponent<InstructionSet>();
        set.instructions = new List<Instruction>();
        var steps = new List<FTUEInstruction>();
        foreach (var last in new[] { "Greeted", "Bye" })
        {
            var step = ftue.AddComponent<FTUEInstruction>();
            step.nextStateTrigger = "FTUENext";
            step.lastStateName = last;
            set.instructions.Add(step);
            steps.Add(step);
        }
        var tutorial = ftue.AddComponent<FTUE>();
        tutorial.storageKey = TutorialKey;
        tutorial.instructionSet = set;
        tutorial.homeButton = town.Exit.gameObject;
        town.Logic.initialFTUE = tutorial;
        town.Logic.Set("ftueCharacterName", "Zoe").Set("ftueInstructions", steps.ToArray());

        // The toggles: a button that flips the preference and the toggle's images, On and Off, with a click sound.
        Toggle Switch(string name, float x, string method)
        {
            var go = UI(name, town.Canvas.transform);
            Rect(go.transform, x, 460, 100, 100);   // along the top edge
            var toggle = go.AddComponent<Toggle>();
            Image Face(string state)
            {
                var face = new GameObject(name + state);
                face.transform.SetParent(go.transform, false);
                var image = face.AddComponent<Image>();
                image.sprite = Sprite.Blank(name.ToLowerInvariant() + "-" + state.ToLowerInvariant(), 100, 100);
                return image;
            }
            toggle.OnImage = Face("On");
            toggle.OffImage = Face("Off");
            var click = go.AddComponent<SFXPlayer>().Set("audioClip01", Clip("Click", 0.2f));
            var button = go.AddComponent<Button>();
            button.onClick.AddPersistentListener(town.Audio, method);
            button.onClick.AddPersistentListener(toggle, "ToggleState");
            button.onClick.AddPersistentListener(click, "PlaySFXClip01");
            return toggle;
        }
        town.Audio.Set("musicToggle", Switch("MusicToggle", -760f, "ToggleBackgroundTrack"))
            .Set("sfxToggle", Switch("SFXToggle", -640f, "ToggleSFXTrack"))
            .Set("backgroundTrack", Clip("TownTheme", 60f)).Set("playBGTrackOnAwake", true);
    }
}
