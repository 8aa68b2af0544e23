using System.Collections.Generic;
using UnityEngine;

// The town's stage (a raised floor, x 9.5..16, bottom edges y 1..2.6; pan the view right to reach it): Ruby and Otto,
// a mic (MicList; characters within 1.2 units of it), a music stand and a Santa throne (InteractionPoints within 1.2),
// and the pair's rows in the CharacterInteractions asset (Ruby + Otto: Ruby waves; Otto + Ruby: Otto bows).
// Character centres on the stage are 5.8 units or more above Leo where he stands, beyond a character's 5-unit reach.
public static partial class Scenes
{
    static partial void TownCharacters(Town town)
    {
        new GameObject("MicList").AddComponent<MicList>();
        new GameObject("InteractionPointsList").AddComponent<InteractionPointsList>();
        town.Config.charToMicProximityThreshold = 1.2f;

        var stage = Decor("Stage", null, 12.75f, 1.8f, 6.5f, 1.6f);
        stage.transform.position = new Vector3(12.75f, 1.8f, 5f);
        stage.AddComponent<BoxCollider2D>().size = new Vector2(6.5f, 1.6f);
        stage.AddComponent<Floor>();

        // The mic stand; a character at it stands just to its right.
        var mic = Decor("Mic", null, 10.4f, 3.4f, 0.3f, 1.8f);
        mic.AddComponent<Ref>().Set("id", "");
        mic.AddComponent<Base>().baseName = "Mic";
        var spot = new GameObject("MicSpot").transform;
        spot.SetParent(mic.transform, false);
        spot.localPosition = new Vector3(0.6f, -0.6f, 0f);
        mic.AddComponent<Mic>().charPosition = spot;

        StagePoint("MusicStand", 15f, 2.4f, 0.8f, 1.4f);
        StagePoint("Santa Throne", 12.2f, 3.6f, 1.4f, 1.8f);

        StageCharacter(town, "Ruby", new Vector2(12.4f, 2.4f), "Wave", "MicDialogueJoke", "MicDialogueSong", "MicDialogueRiddle");
        var otto = StageCharacter(town, "Otto", new Vector2(14.2f, 3.2f), "Bow", "MicDialogueWeather", "MicDialogueStory");
        // Otto's hair is an Anima2D skinned mesh, the third of his body parts.
        var hair = new GameObject("Hair");
        hair.transform.SetParent(otto.transform.Find("OttoArt"), false);
        hair.transform.localPosition = new Vector3(0f, 1.25f, 0f);
        hair.AddComponent<Anima2D.SpriteMeshInstance>().Set("m_SortingOrder", 2)
            .Set("m_SpriteMesh", new Anima2D.SpriteMesh { name = "otto-hair" }.Set("m_Sprite", Sprite.Blank("otto-hair", 120, 40)));
        hair.AddComponent<CharacterBodyPart>();
        var rows = new List<CharacterInteractionsData>(town.Interactions.characterInteractions.dataArray) {
            new CharacterInteractionsData { Charactera = "Ruby", Characterb = "Otto", Triggera = "Wave" },
            new CharacterInteractionsData { Charactera = "Otto", Characterb = "Ruby", Triggera = "Bow" } };
        town.Interactions.characterInteractions.dataArray = rows.ToArray();
    }

    // An interaction point on the stage, named as the trigger it gives a character dropped within 1.2 units of it.
    static void StagePoint(string name, float x, float y, float w, float h)
    {
        var point = Decor(name, null, x, y, w, h);
        point.AddComponent<Ref>().Set("id", "");
        point.AddComponent<Base>().baseName = name;
        point.AddComponent<InteractionPoint>().interactionPointProximityThreshold = 1.2f;
    }

    // A stage character whose animator also has the mic's and the points' lines, a way back to Idle (the music stand
    // idles the others), and a "Brr" the throne may play.
    static Character StageCharacter(Town town, string name, Vector2 position, params string[] lines)
    {
        var triggers = new List<string>(lines) { "Introduction", "MusicStand", "Santa Throne" };
        var character = MakeCharacter(town, name, position, null, triggers.ToArray());
        ((AnimatorController)character.GetComponent<Animator>().runtimeAnimatorController).Transition(null, "Idle", "Idle");
        character.GetComponent<SFXPlayer>().brrClip = Clip("Brr", 1f);
        return character;
    }
}
