/*
 * Shows the title and buttons after a one second delay, and on Play animates them out and destroys
 * itself. The destruction spawns the quest page, so leaving the menu and opening quests are one
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuPage : MonoBehaviour
{
	[SerializeField]
	private RectTransform _playBtn;

	[SerializeField]
	private RectTransform _settingsBtn;

	[SerializeField]
	private Graphic _titleImage;

	private bool _settingsToggle = false;

    void OnEnable()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    void OnDestroy()
    {
    	GameObject loadResource   = null;
    	RectTransform rectTrans = null;

	    loadResource      = Resources.Load<GameObject>("UI/Pages/QuestPage");
	    loadResource      = Instantiate(loadResource);
	    loadResource.transform.SetParent(this.transform.parent);
	    loadResource.transform.localScale = Vector3.one;

	    rectTrans            = loadResource.GetComponent<RectTransform>();
	    // Centers the quest page on its parent at a fixed 1728 by 970 size, since offsets of 864
	    // and 485 are measured from the shared center anchor.
	    rectTrans.anchorMax  = rectTrans.anchorMin = Vector3.one * .5f;
	    rectTrans.offsetMin  = (Vector2.right * -864f + Vector2.up * -485f);
	    rectTrans.offsetMax  = (Vector2.right * 864f + Vector2.up * 485f);
    }

	// Use this for initialization
	IEnumerator Start () {

		yield return new WaitForSeconds(1f);
		_titleImage.DOFade(1f, 0.75f).SetEase(Ease.Linear);

		_playBtn.DOAnchorPosY(170f, 0.5f).SetEase(Ease.OutBack);

		_settingsBtn.DOAnchorPosX(120f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
	}

	public void OnPlayClicked()
	{
		_titleImage.DOFade(0f, 0.75f).SetEase(Ease.Linear);
		_settingsBtn.DOAnchorPosX(-150f, 0.5f).SetEase(Ease.InBack);
		// Destroying the menu on completion is what spawns the quest page in OnDestroy.
		_playBtn.DOAnchorPosY(-210f, 0.5f).SetEase(Ease.InBack).SetDelay(0.3f).OnComplete(()=> { Destroy(this.gameObject); });
	}

	public void OnSettingsClicked()
	{
		_settingsToggle = !_settingsToggle;
	}
}
