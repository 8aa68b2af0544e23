using UnityEngine;

/// <summary>
/// Surface that moves its object to the floor layer, which the falling raycasts always include.
/// </summary>
public class Floor : Surface {

	// Use this for initialization
	protected override void Awake(){
		base.Awake();
	}

	/// <summary>
	/// Does not call base.Start, so only the floor layer is set here.
	/// </summary>
	protected override void Start () {
		SetObjectLayer(World.FloorLayer);
	}
}
