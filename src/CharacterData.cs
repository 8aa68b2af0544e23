/*
 * Pairs a character with its band of sorting orders and pushes a new start index to the character
 * only when it actually changes, which avoids redundant re-sorting of its parts.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterData {
    public CharacterData(Character character, int bandwidthSize, int bandwidthStartIndex) {
        this.character = character;
        bandwidth = new Bandwidth(bandwidthSize, bandwidthStartIndex);
    }

    public Character character { get; private set; }
    public Bandwidth bandwidth { get; private set; }

    public void SetBandwidthStartIndex(int startIndex) {
        if (bandwidth.startIndex != startIndex) {
            bandwidth.startIndex = startIndex;
            character.OccupyBandwidth(bandwidth);
        }
    }
}
