/*
 * Turns the character interaction table into a two-level lookup from a first character name and a
 * second name to a trigger string, which GetTrigger reads. Initialize must run first, since the
 * lookup is null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharInteractionsMap : ScriptableObject
{
    public Dictionary<string, Dictionary<string, string>> interactionsMap;
    [Tooltip("CharacterInteractionsAsset.asset from Assets/Data")]
    public CharacterInteractions characterInteractions;

    public void Initialize()
    {
        interactionsMap = new Dictionary<string, Dictionary<string, string>>();
        for (int i = 0; i < characterInteractions.dataArray.Length; i++)
        {
            var charA = characterInteractions.dataArray[i].Charactera;
            if (!interactionsMap.ContainsKey(charA))
            {
                interactionsMap.Add(charA, new Dictionary<string, string>());
            }
            
            var charB = characterInteractions.dataArray[i].Characterb;
            var trigger = characterInteractions.dataArray[i].Triggera;
            // Dictionary.Add throws ArgumentException when the same pair of names appears twice in
            // the table, which stops the build partway through.
            interactionsMap[charA].Add(charB, trigger);
        }
    }

    public string GetTrigger(Character characterA, Character characterB)
    {
        var charANameFull = characterA.GetName();
        var charBNameFull = characterB.GetName();
       
        if (interactionsMap.ContainsKey(charANameFull) && interactionsMap[charANameFull].ContainsKey(charBNameFull))
        {
            var trigger = interactionsMap[charANameFull][charBNameFull];
            // Example: names "Cat" and "Dog" with trigger "Wave" log "Cat + Dog => Cat:Wave".
            var interactionString = string.Format("{0} + {1} => {0}:{2}", charANameFull, charBNameFull, trigger);
            Debug.Log(interactionString);

            return trigger;
        }
        else
        {
            // A missing pair is logged as an error and the caller gets null, so callers must
            // handle a null result.
            var interactionString = string.Format("{0} + {1} => {0}:????", charANameFull, charBNameFull);
            Debug.LogError(interactionString);

            return null;
        }
        
    }
}
