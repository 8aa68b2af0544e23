/*
 * Holds four edges taken from World's bounds and moved inward by a Base's edge offsets.
 */
using UnityEngine;
using UnityEngine.Events;

public class PositionLimits
{
    public PositionLimits(){}
    
    public float Upper {get; private set;}
    public float Lower {get; private set;}
    public float Left {get; private set;}
    public float Right {get; private set;}

    /// <summary>
    /// Needs World.Initialize first. For example, top 5 with TopEdgeOffset 1 gives Upper 4, and
    /// left -8 with LeftEdgeOffset 1 gives Left -7.
    /// </summary>
    public static PositionLimits Create(Base _base)
    {
        return new PositionLimits(){
            Upper = World.GetTopOfTheWorld() - _base.TopEdgeOffset,
            Lower = World.GetBottomOfTheWorld() + _base.BottomEdgeOffset,
            Left = World.GetWorldLeftEdge() + _base.LeftEdgeOffset,
            Right = World.GetWorldRightEdge() - _base.RightEdgeOffset
        };
    }


}
