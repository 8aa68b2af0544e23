/*
 * Sets one alpha value on the SpriteMeshInstance of every direct child of allSpriteParent and
 * keeps each color's RGB, so each child must carry one.
 */
using Anima2D;
using UnityEngine;

public class CharacterAnim : MonoBehaviour
{
    public Transform allSpriteParent;

    public void SetAlpha(float value)
    {
        for (int i = 0; i < allSpriteParent.childCount; i++)
        {
            var _color = allSpriteParent.GetChild(i).GetComponent<SpriteMeshInstance>().color;
            _color.a = value;
            allSpriteParent.GetChild(i).GetComponent<SpriteMeshInstance>().color = _color;
        }
    }
}
