/*
 * Spawns a random prefab from its list when its own collider is tapped. It moves the prefab to a
 * jittered end point and counts down a quota. The first tap on it only arms it and plays the can
 * or can't-generate animation. Every later tap generates, because the flag is set again after each
 * one. The quota is returned when a destroyed Generated shares a name with one of its prefabs,
 * capped at maxObjsGenerated, and is saved through GeneratorData.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	Generator:
		- Needs to have a Reference to the Objects it can generate
		- Needs to have a start position
		- Needs to have an end position
		- Randomly choose the object it generates
		- Generate at a pace
		
	ObjectInstantiateEvent
		- Instantiate the Generated Object
		- Transition the object from the start to the end position
		- Set the object's state to falling or not, depending
*/
[RequireComponent(typeof(Base))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class Generator : MonoBehaviour {
	[Tooltip("The object(s) that this Generator generates")]
	public List<Generated> generatedObjects;
	
	[Tooltip("The position where the generated object first appears")]
	public Transform generatedStartPosition;

	[Tooltip("The position where the generated object moves to after appearing at the start position")]
	public Transform generatedEndPosition;
	
	[Tooltip("If this Generator should obey the configured max number of objs that it can generate, before things need to be trashed")]
	public bool ObeysMaxLimit = true;
	
	[Tooltip("The maximum number of this type that the generator can generate")]
	public uint maxObjsGenerated = 20;
	
	[Tooltip("The number of seconds that the Generated object takes to go from the start to end position")]
	public float moveTime;
	
	[Tooltip("The end position will be +/- this much variation in X and Y")]
	public Vector2 randomPositionVariability;

	/// <summary>
	/// Filled from maxObjsGenerated in Awake; DeserializeData can replace it later.
	/// </summary>
	private uint numLeftToGenerate;
	
	Base _base;
	bool isReadyToGenerate;
	
	bool shouldGenerate;

	/// <summary>
	/// Prefab names used to recognise this generator's destroyed objects. Duplicate names are
	/// stored once.
	/// </summary>
	HashSet<string> generatedObjNames;

	Animator animator;

	enum Triggers { OnGenerate, OnCantGenerate }

	public string GeneratorName {
		get { return _base.GetName(); }
	}
	
	// Use this for initialization
	void Awake () {
		_base = GetComponent<Base>();
		animator = GetComponent<Animator>();
		isReadyToGenerate = true;

		numLeftToGenerate = maxObjsGenerated;

		InputHandler.OnTapStartEvent += OnTouchStart;
		InputHandler.OnPointerUpEvent += OnTouchEnd;

		Generated.OnDestroyedEvent += Regenerate;

		if (!HasGeneratedObjectsToChooseFrom())
		{
			Debug.LogErrorFormat("{0} has no Generated objects set", _base.GetName());
		}
		else
		{
			generatedObjNames = new HashSet<string>();
			foreach (var generatedObj in generatedObjects)
			{
				var generatedComp = generatedObj.GetComponent<Base>();
				var generatedName = generatedComp.GetName();
				if (!generatedObjNames.Contains(generatedName))
				{
					generatedObjNames.Add(generatedName);
				}
			}
		}
	}


    private void OnDestroy()
    {
		InputHandler.OnTapStartEvent -= OnTouchStart;
		InputHandler.OnPointerUpEvent -= OnTouchEnd;

		Generated.OnDestroyedEvent -= Regenerate;
	}

    public void OnTouchStart (RaycastHit2D hit)
	{
		// Tap events are static and shared, so each generator reacts only to hits on itself.
		if (hit.transform == transform)
		{
			if (shouldGenerate)
			{
				isReadyToGenerate = true;
				Generate();
			}

			shouldGenerate = true;
			PlayGeneratingAnimation();
		}
	}

	void PlayGeneratingAnimation()
    {
		if (CanGenerate())
		{
			animator.SetTrigger(Triggers.OnGenerate.ToString());
		}
        else
        {
			animator.SetTrigger(Triggers.OnCantGenerate.ToString());
		}
	}

	public void OnTouchEnd (RaycastHit2D hit)
	{
		isReadyToGenerate = true;
	}

	private bool HasGeneratedObjectsToChooseFrom()
	{
		return generatedObjects.Count > 0;
	}
	
	public void Generate()
	{
		if (!HasGeneratedObjectsToChooseFrom())
		{
			return;
		}
		// Integer Random.Range excludes the upper bound, giving an index from 0 to Count-1.
		Generated objToGenerate = generatedObjects[Random.Range(0, generatedObjects.Count)];

		if (isReadyToGenerate && CanGenerate())
		{
			shouldGenerate = false;
			Vector3 startPosition = generatedStartPosition.position;

			GameObject generatedGameObject = Instantiate(objToGenerate.gameObject, startPosition, Quaternion.identity);
			Generated generated = generatedGameObject.GetComponent<Generated>();

			numLeftToGenerate--;

			Vector2 endPosition = generatedEndPosition.position;
			// For example, with a variability of (1, 0.5) and an end point of (4, 2), x lies in
			// [3, 5] and y in [1.5, 2.5].
			endPosition.x += Random.Range(-randomPositionVariability.x, randomPositionVariability.x);
			endPosition.y += Random.Range(-randomPositionVariability.y, randomPositionVariability.y);
			
			generated.OnGenerated(endPosition, moveTime, this);
			// Blocks another direct Generate call until the next pointer-up or tap.
			isReadyToGenerate = false;
		}
	}

	private bool CanGenerate()
    {
		// Example: ObeysMaxLimit true with 0 left gives false; ObeysMaxLimit false always gives
		// true.
		return (!ObeysMaxLimit) || (numLeftToGenerate != 0);
	}

    public void Regenerate(string trashedObjName)
	{
		if (!HasGeneratedObjectsToChooseFrom()){
			return;
		}
		if (generatedObjNames.Contains(trashedObjName))
		{
			// Every generator that lists this name gets a slot back.
			numLeftToGenerate++;
			// For example, with a maximum of 20 and 20 left, the count reaches 21 and is set back
			// to 20.
			if (numLeftToGenerate > maxObjsGenerated)
            {
				numLeftToGenerate = maxObjsGenerated;
            }
		}
	}

	/// <summary>
	/// Only the remaining count is saved.
	/// </summary>
	public GeneratorData SerializeData()
    {
		return new GeneratorData
		{
			numLeft = numLeftToGenerate,
		};
    }

	public void DeserializeData(GeneratorData data)
	{
		numLeftToGenerate = data.numLeft;
	}
}
