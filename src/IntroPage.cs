/*
 * Runs an animated intro panel that steps through character sub pages in SubPage order, loading
 * each page's prefab from Resources and swapping it in after the previous page hides. Passing the
 * last page plays an exit animation and destroys the panel, and that destruction spawns the menu
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroPage : MonoBehaviour
{
    [SerializeField]
    private Graphic _overlay;

    [SerializeField]
    private RectTransform _panelTransform;

    [SerializeField]
    private RectTransform _headerTransform;

    [SerializeField]
    private RectTransform _leftBtn;

    [SerializeField]
    private RectTransform _rightBtn;

    [SerializeField]
    private Transform _pageParent;

    private SubPage _currentPage;
    private IntroSubPage _introSubPage;

    void OnEnable()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Destroying the intro, which RemoveSelf does at the end of its exit animation, spawns the
    /// menu page under the same parent, stretched to fill it with anchors 0 to 1 and zero offsets.
    /// </summary>
    void OnDestroy()
    {
        GameObject loadResource   = null;
        RectTransform rectTrans = null;

        loadResource      = Resources.Load<GameObject>("UI/Pages/MenuPage");
        loadResource      = Instantiate(loadResource);
        loadResource.transform.SetParent(this.transform.parent);
        loadResource.transform.localScale = Vector3.one;

        rectTrans            = loadResource.GetComponent<RectTransform>();
        rectTrans.anchorMax  = Vector2.one;
        rectTrans.anchorMin  = Vector3.zero;
        rectTrans.offsetMin  = Vector3.zero;
        rectTrans.offsetMax  = Vector3.zero;
    }

    /// <summary>
    /// After a 0.5 s wait the overlay fades to 0.6, the panel rises to y 0 and then grows to 809 by
    /// 650 from 0.4 s, and the header drops in from 0.8 s; only when the header lands is the first
    /// sub page loaded and the right button shown.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(.5f);
        _overlay.DOFade(.6f, .25f);

        _panelTransform.DOAnchorPosY(0f, .4f).SetEase(Ease.OutBack);
        _panelTransform.DOSizeDelta(new Vector2(809f,650f), 0.4f).SetEase(Ease.OutBack).SetDelay(.4f);

        _headerTransform.DOAnchorPosY(305f, 0.5f).SetEase(Ease.OutBack).SetDelay(.8f).OnComplete(()=>
        {
            AddNextPage();
            _headerTransform.DOPunchRotation(Vector3.forward * UnityEngine.Random.Range(-15f, 15f), 0.4f, 10);
            _rightBtn.DOAnchorPosX(-120f, .25f).SetEase(Ease.OutBack);
        });

    }

    public void OnNextClick()
    {
        // Moving past the last enum member ends the intro instead of loading a page.
        _currentPage++;

        if(_currentPage > SubPage.UGA_SUB_PAGE)
        {
            RemoveSelf();
            return;
        }

        if(!Mathf.Approximately(_leftBtn.offsetMax.x, 310f))
        {
            if(!Mathf.Approximately(_leftBtn.offsetMin.x, 420f))
                _leftBtn.DOAnchorPosX(120f, 0.25f).SetEase(Ease.OutBack);
        }

        // The next page loads only from the hide callback, after the current page has finished
        // hiding.
        _introSubPage.HidePage(AddNextPage);
    }

    public void OnPrevClick()
    {
        _currentPage--;
        // Clamping keeps the index in range, so Prev on the first page reloads that same page.
        _currentPage = (SubPage)Mathf.Clamp((int)_currentPage, (int)SubPage.JANET_SUB_PAGE, (int)SubPage.UGA_SUB_PAGE);

        if(_currentPage == SubPage.JANET_SUB_PAGE)
            _leftBtn.DOAnchorPosX(-150f, 0.25f).SetEase(Ease.InBack);

        _introSubPage.HidePage(AddNextPage);

    }

    private void AddNextPage()
    {
        GameObject loadResource   = null;
        RectTransform rectTrans = null;

        // Only one sub page exists at a time: the previous instance is destroyed before its
        // replacement is created.
        if(_introSubPage != null)
        {
            Destroy(_introSubPage.gameObject);
            _introSubPage = null;
        }

        loadResource      = Resources.Load<GameObject>(GetCurrentSubPagePath);
        loadResource      = Instantiate(loadResource);
        loadResource.transform.SetParent(_pageParent);
        loadResource.transform.localScale = Vector3.one;

        rectTrans            = loadResource.GetComponent<RectTransform>();
        rectTrans.anchorMax  = Vector2.one;
        rectTrans.anchorMin  = Vector3.zero;
        rectTrans.offsetMax  = Vector3.zero;
        rectTrans.offsetMin  = Vector3.zero;

        _introSubPage = loadResource.GetComponent<IntroSubPage>();
        _introSubPage.ShowPage(OnShowPageComplete);
    }

    /// <summary>
    /// Maps the current sub page to its Resources path; any other value yields an empty string.
    /// </summary>
    private string GetCurrentSubPagePath
    {
        get
        {
            string path = string.Empty;
            if(_currentPage == SubPage.JANET_SUB_PAGE)
                path = string.Format("UI/janet_intro");
            else if(_currentPage == SubPage.MERLE_SUB_PAGE)
                path = string.Format("UI/merle_intro");
            else if(_currentPage == SubPage.PAOLO_SUB_PAGE)
                path = string.Format("UI/paolo_intro");
            else if(_currentPage == SubPage.UGA_SUB_PAGE)
                path = string.Format("UI/uga_intro");
            return path;
        }
    }

    private void OnShowPageComplete()
    {

    }

    private void RemoveSelf()
    {
        // After the sub page hides, the header leaves at once, the panel shrinks from 0.3 s, the
        // buttons slide out from 0.4 s, and the overlay fades and the panel lifts from 0.8 s;
        // destroying the object at 1.2 s triggers OnDestroy.
        _introSubPage.HidePage(()=>
        {

            Destroy(_introSubPage.gameObject);

            _headerTransform.DOAnchorPosY(600f, 0.4f).SetEase(Ease.InBack);
            _panelTransform.DOSizeDelta(new Vector2(809f, 250f), 0.4f).SetEase(Ease.InBack).SetDelay(0.3f);
            _leftBtn.DOAnchorPosX(-150f, 0.25f).SetEase(Ease.InBack).SetDelay(0.4f);

            _rightBtn.DOAnchorPosX(150f, 0.25f).SetEase(Ease.InBack).SetDelay(0.4f);
            _overlay.DOFade(0f, 0.25f).SetDelay(0.80f);
            _panelTransform.DOAnchorPosY(610f, 0.4f).SetDelay(0.8f).OnComplete(()=>
            {
                Debug.Log("On complete");
                Destroy(this.gameObject);
            });
        });
    }



}
