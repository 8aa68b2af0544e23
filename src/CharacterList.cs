/*
 * Gives each character a band of 100 sorting orders, stacked by list position, and keeps a static
 * set of enabled characters for proximity lookups. Characters found in Awake, and any enabled
 * later, arrive through Character's static events. When any character starts falling, the list is
 * sorted by landing height, highest first, and each entry gets the band for its new position, so
 * lower characters end up in higher bands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CharacterList : MonoBehaviour {
    private static readonly int CharacterBandwidthSize = 100;

    /// <summary>
    /// Static, so it is shared by all instances and outlives any single list.
    /// </summary>
    private static HashSet<Character> characters = new HashSet<Character>();

    public List<CharacterData> charDataList = new List<CharacterData>();

    private void Awake() {
        foreach (var character in FindObjectsOfType<Character>()) AddCharacter(character);

        RegisterEventHandlers();
    }

    private void AddCharacter(Character character) {
        if (!characters.Contains(character)) {
            characters.Add(character);
            // A character already in the list keeps its existing band entry instead of getting a
            // second one.
            if (charDataList.Exists(d => d.character == character)) return;

            // A new entry takes the next slot: the fourth character gets index 3 and start 300.
            var characterIndex = charDataList.Count;

            var data = new CharacterData(character, CharacterBandwidthSize,
                GetBandwidthStartIndexFor(characterIndex));
            charDataList.Add(data);
        }
    }

    private void RemoveCharacter(Character character) {
        // Only the lookup set is updated; the character's band entry stays in charDataList, and
        // AddCharacter reuses it.
        characters.Remove(character);
    }

    private int GetBandwidthStartIndexFor(int index) {
        return index * CharacterBandwidthSize;
    }

    public static Character FindNearbyCharacter(Character character) {
        Character nearest = null;

        // A match is only possible when the set holds at least one other character.
        if (characters.Count > 1) {
            var shortestDistance = Mathf.Infinity;

            foreach (var c in characters) {
                if (c != null && c != character) {
                    // The cast to Vector2 drops z, so only the 2D distance counts.
                    var distance = ((Vector2) (character.transform.position - c.transform.position))
                        .sqrMagnitude;

                    // The limit is the larger of the two squared radii: with radii 5 and 3 it is
                    // 25, meaning within 5 units.
                    if (distance < shortestDistance &&
                        distance < Mathf.Max(c.CharacterProximityThresholdSquared,
                            character.CharacterProximityThresholdSquared)
                    ) {
                        nearest = c;
                        shortestDistance = distance;
                    }
                }
            }
        }

        return nearest;
    }

    public void SortCharacters() {
        // Sorted by descending Y: the character landing highest gets index 0 and start 0, the next
        // start 100.
        charDataList = charDataList.OrderByDescending(x => x.character.TargetYCoordinate).ToList();
        for (var index = 0; index < charDataList.Count; index++) {
            var data = charDataList[index];
            data.SetBandwidthStartIndex(GetBandwidthStartIndexFor(index));
        }
    }

    private void OnDestroy() {
        DeregisterEventHandlers();
        charDataList.Clear();
    }

    private void RegisterEventHandlers() {
        Character.OnEnabledEvent += AddCharacter;
        Character.OnDiasbledEvent += RemoveCharacter;
        Character.OnCharacterFallStartEvent += SortCharacters;
    }

    private void DeregisterEventHandlers() {
        Character.OnEnabledEvent -= AddCharacter;
        Character.OnDiasbledEvent -= RemoveCharacter;
        Character.OnCharacterFallStartEvent -= SortCharacters;
    }

    public Character GetCharacterByName(string characterName) {
        foreach (var c in characters)
            if (c.GetName() == characterName)
                return c;
        return null;
    }
}
