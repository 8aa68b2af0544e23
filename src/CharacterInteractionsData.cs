using System;

/// <summary>
/// One row of CharacterInteractions: when Charactera meets Characterb, Charactera's animator gets
/// Triggera.
/// </summary>
[Serializable]
public class CharacterInteractionsData
{
    public string Charactera;
    public string Characterb;
    public string Triggera;
}
