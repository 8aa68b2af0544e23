/*
 * Advances every assigned parallax layer by one step each time UpdateParallax is called.
 */
using UnityEngine;

public class ParallaxManager : MonoBehaviour
{
    public SpriteParallax[] _childParallax;

    public void UpdateParallax()
    {
        for (int i = 0; i < _childParallax.Length; i++)
        {
            if(_childParallax[i] != null)
            {
                _childParallax[i].ScrollParallax();
            }
        }
    }
}
