/*
 * Runs a hidden-object round. Start picks _numObjectToFind target ids: one random slot holds
 * idForMandatoryItem, and the rest are drawn at random from a pool copied from _allItemIds, with
 * each pick removed from the pool. The targets are then broadcast through OnObjectToFindSet.
 * Finger taps are raycast against the Tile layer; a tapped object whose id is still in
 * _objectsToFind is animated away, reported through OnObjectFound and removed from the list, and
 * OnAllObjectFound fires once the found count equals the target count. EnableHint reports a
 * countdown through OnHintTick, and each hint request highlights a random remaining target and
 * restarts that countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;
using DG.Tweening;
using System;
public class HiddenObjectGameManager : MonoBehaviour {

	#region Public Variables
	public static Action<int[]> OnObjectToFindSet;
	public static Action<int> OnObjectFound;
	public static Action OnAllObjectFound;
	public static Action<float> OnHintTick;

	public int idForMandatoryItem = 6;

	#endregion

	#region Inspector Variables

	[SerializeField] HiddenObject [] _allTileItems;
	[SerializeField] int [] _allItemIds;
	[SerializeField] int _numObjectToFind;

	[SerializeField] ParticleSystem _hintEffect;
	[SerializeField] GameObject _foundEffect;

	[SerializeField] float _hintTimeout = 5f;

	#endregion

	#region Private Variables

	private List<int> _objectsToFind;
	private int _numObjectFound;

	#endregion

	#region MonoBehaviour Callbacks

	void OnEnable () {

		LeanTouch.OnFingerTap += OnFingerTap;
		HiddenObjectUIController.OnShowHint += OnShowHint;

	}
	void OnDisable () {

		LeanTouch.OnFingerTap -= OnFingerTap;
		HiddenObjectUIController.OnShowHint -= OnShowHint;

	}
	// Use this for initialization
	void Start () {

		var tempArray = new List<int>(_allItemIds);
		// Integer Random.Range excludes its upper bound, so with _numObjectToFind of 5 the
		// mandatory slot is 0 to 4.
		int mandatorySlot = UnityEngine.Random.Range (0, _numObjectToFind);

		_objectsToFind = new List<int> (_numObjectToFind);

		for(int i = 0; i < _numObjectToFind; i++) {
			// The -1 placeholders give the list its full length so slots can be assigned by index
			// below.
			_objectsToFind.Add (-1);
		}

		_objectsToFind [mandatorySlot] = idForMandatoryItem;
		// Removes the pool entry at position idForMandatoryItem before the other slots are drawn.
		tempArray.RemoveAt (idForMandatoryItem);

		for(int i = 0; i < _numObjectToFind; i++){

			if(i == mandatorySlot){
				continue;
			}

			int randomIndex = UnityEngine.Random.Range (0, tempArray.Count);

			_objectsToFind [i] = tempArray [randomIndex];
			// Removing the drawn entry keeps later slots from picking the same pool position
			// again.
			tempArray.RemoveAt (randomIndex);

		}

		if(OnObjectToFindSet != null){

			OnObjectToFindSet (_objectsToFind.ToArray ());

		}

		StartCoroutine ("EnableHint");
	}
	void OnFingerTap (LeanFinger finger) {

		Vector2 touchPosition = Camera.main.ScreenToWorldPoint(finger.ScreenPosition);
		// A zero direction and zero distance turn the raycast into a point test at the touch
		// position, limited to the Tile layer.
		RaycastHit2D hit = Physics2D.Raycast(touchPosition, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Tile"));

		if(hit) {

			HiddenObject hiddenObject = hit.collider.GetComponent<HiddenObject>();

			Debug.Log(" Id " + hiddenObject.ObjectId);

			for(int i = 0; i < _objectsToFind.Count; i++) {

				if(_objectsToFind[i] == hiddenObject.ObjectId) {

					SpriteRenderer sr = hit.collider.GetComponent<SpriteRenderer>();

					// Disabling the collider stops later taps from hitting this object while it
					// bounces up 0.5 units and fades out.
					hit.collider.enabled = false;
					hiddenObject.transform.DOMoveY(hiddenObject.transform.position.y+0.5f, 1f).SetEase(Ease.OutBounce);
					sr.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(()=> {

						hiddenObject.gameObject.SetActive(false);

					});

					if(OnObjectFound != null){

						OnObjectFound(_objectsToFind[i]);

					}

					_numObjectFound++;
					// Removing the id stops it from matching again and keeps OnShowHint from
					// choosing a found object; the break matters because the list has just
					// shifted.
					_objectsToFind.RemoveAt(i);
					StartCoroutine("ShowFoundEffect", hiddenObject.transform.position);
					break;
				}
			}

			if(_numObjectFound == _numObjectToFind && OnAllObjectFound != null){

				OnAllObjectFound();

			}

		}
	}

	public void OnShowHint(){

		int randomIndex = UnityEngine.Random.Range (0, _objectsToFind.Count);
		int id = _objectsToFind [randomIndex];

		for(int i = 0; i < _allTileItems.Length; i++){

			if (_allTileItems [i].ObjectId == id) {

				StartCoroutine ("ShowHintEffect", _allTileItems[i].transform.position);
				break;
			}
		}
		// Restarting the countdown here is what lets the UI re-enable the hint button once the new
		// tick reaches zero.
		StartCoroutine ("EnableHint");
	}
	#endregion
	private IEnumerator ShowHintEffect(Vector3 position){
		_hintEffect.transform.position = position;
		_hintEffect.gameObject.SetActive (true);
		yield return new WaitForSeconds (3f);
		_hintEffect.gameObject.SetActive (false);
	}

	private IEnumerator ShowFoundEffect(Vector3 position){
		_foundEffect.transform.position = position;
		_foundEffect.gameObject.SetActive (true);
		yield return new WaitForSeconds (1f);
		_foundEffect.gameObject.SetActive (false);
	}

	private IEnumerator EnableHint(){

		float hintCount = 0;

		// With _hintTimeout of 5, the tick sends 0.5 after 2.5 seconds; the loop runs until the
		// elapsed time passes the timeout, so the last tick is at or just below 0.
		while(hintCount <= _hintTimeout){

			hintCount += Time.deltaTime;

			if(OnHintTick != null){
				OnHintTick(1f - (hintCount / _hintTimeout));
			}
			yield return new WaitForEndOfFrame ();

		}

	}
}
