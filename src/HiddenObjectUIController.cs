/*
 * Builds and updates the on-screen list of targets plus the hint and next buttons, driven by the
 * static events of HiddenObjectGameManager, which it subscribes to only while enabled. SetItemList
 * creates one half-transparent black icon per target id, SetFound tweens that icon to white, and
 * AllObjectFound enables the next button and hides the hint button. Pressing hint disables its
 * button and raises OnShowHint; the manager's countdown ticks then fill the button mask until a
 * tick of zero or less re-enables it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HiddenObjectUIController : MonoBehaviour {

	public static Action OnShowHint;

	[SerializeField] Transform _tileParent;
	[SerializeField] string _objectPrefabPath;
	[SerializeField] Button _nextBtn;
	[SerializeField] Button _hintBtn;
	[SerializeField] Image _hintBtnMask;
	[SerializeField] GameObject _ObjectivePanel;
	[SerializeField] string _nextSceneName;

	/// <summary>
	/// Maps each target id to its list icon so SetFound can tint the right one.
	/// </summary>
	Dictionary<int, Image> _listItems;

	void OnEnable () {

		// The next button stays locked until AllObjectFound runs.
		_nextBtn.interactable = false;

		// The target list only arrives if this subscription exists before the manager's Start
		// raises OnObjectToFindSet.
		HiddenObjectGameManager.OnObjectToFindSet += SetItemList;
		HiddenObjectGameManager.OnObjectFound += SetFound;
		HiddenObjectGameManager.OnAllObjectFound += AllObjectFound;
		HiddenObjectGameManager.OnHintTick += OnHintTick;
	}
	void OnDisable () {

		HiddenObjectGameManager.OnObjectToFindSet -= SetItemList;
		HiddenObjectGameManager.OnObjectFound -= SetFound;
		HiddenObjectGameManager.OnAllObjectFound -= AllObjectFound;
		HiddenObjectGameManager.OnHintTick -= OnHintTick;
	}

	public void OnNextClick(){

        _ObjectivePanel.SetActive(true);
    }

    public void Complete()
    {
        StartCoroutine("Next");
    }



    public IEnumerator Next()
    {
        Animation anim = _ObjectivePanel.GetComponent<Animation>();
        anim.Play("ObjectivePanelCloseAnimation");
        // Waits for the close clip's full length before handing _nextSceneName to
        // SceneLoader.LoadScene.
        yield return new WaitForSeconds(anim.clip.length);
        SceneLoader.LoadScene(_nextSceneName);
    }

    public void OnShowHintClick(){

		_hintBtn.interactable = false;

		if(OnShowHint != null){
			OnShowHint ();
		}
    }

	public void SetItemList(int[] itemIds){

		GameObject itemPrefab = Resources.Load<GameObject> (string.Format("{0}/HiddenObjectList", _objectPrefabPath));
		GameObject item = null;
		Image imageObject = null;
		Sprite itemSprite = null;
		Color grayColor = Color.black;

		_listItems = new Dictionary<int,Image> ();

		grayColor.a = 0.5f;

		for(int i = 0; i < itemIds.Length; i++){

			// For example, a path of Level and id 3 loads the sprite at Level/objects/object_3.
			itemSprite = Resources.Load<Sprite> (string.Format("{0}/objects/object_{1}", _objectPrefabPath, itemIds[i]));
			item = Instantiate (itemPrefab);
			item.transform.SetParent (_tileParent);
			item.transform.localScale = Vector3.one;

			imageObject = item.GetComponent<Image> ();

			imageObject.sprite = itemSprite;
			imageObject.preserveAspect = true;
			imageObject.color = grayColor;

			// Dictionary.Add throws if the same id appears twice in itemIds.
			_listItems.Add (itemIds [i], imageObject);

		}

	}

	public void SetFound(int id){

		Image listItem = null;

		_listItems.TryGetValue (id, out listItem);

		if(listItem != null){

			listItem.DOColor (Color.white, 0.5f);

		}

	}

	public void OnHintTick(float fillAmount){

		_hintBtnMask.fillAmount = fillAmount;

		if(fillAmount <= 0){
			_hintBtn.interactable = true;
		}

	}

	public void AllObjectFound(){

		_nextBtn.interactable = true;
		_hintBtn.gameObject.SetActive (false);

	}

}
