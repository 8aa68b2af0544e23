/*
 * Game manager variant whose per-frame update only advances the parallax through the assigned
 * ParallaxManager.
 */
using UnityEngine;

public class PaoloQuestManager : GameManager
{
    [SerializeField]
    private ParallaxManager _parallaxManager = null;

    private void Start()
    {
    }

    protected override void Update()
    {
        this._parallaxManager.UpdateParallax();
    }
}
