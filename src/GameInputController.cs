/*
 * Holds global left/right movement flags and a tap event in static members, so any script can read
 * them without a reference. Update sets and clears the flags from the arrow keys each frame. The
 * virtual public handlers let other callers or subclasses drive the same state.
 */
using System;
using UnityEngine;

public class GameInputController : MonoBehaviour
{
	public static Action OnTap;

	public static bool Left {get; set;}
	public static bool Right {get; set;}

	public virtual void OnTapClicked ()
	{
		if (OnTap != null)
		{
			OnTap ();
		}
	}

	public virtual void OnMoveLeftDown()
	{
		Left = true;
	} 

	public virtual void OnMoveLeftUp()
	{
		Left = false;
	} 

	public virtual void OnMoveRightDown()
	{
		Right = true;
	}

	public virtual void OnMoveRightUp()
	{
		Right = false;
	} 

	protected virtual void Update ()
	{
		if (Input.GetKeyDown (KeyCode.LeftArrow))
		{
			OnMoveLeftDown ();
		}
		if (Input.GetKeyUp (KeyCode.LeftArrow))
		{
			OnMoveLeftUp ();
		}

		if (Input.GetKeyDown (KeyCode.RightArrow))
		{
			OnMoveRightDown ();
		}
		if (Input.GetKeyUp (KeyCode.RightArrow))
		{
			OnMoveRightUp ();
		}
	}
}
