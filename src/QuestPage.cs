/*
 * Slides quest buttons in with staggered delays, and on Back or a quest choice slides them out.
 * After a delay scaled by the button count it either rebuilds the menu page or loads the chosen
 * quest scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class QuestPage : MonoBehaviour
{
    [SerializeField]
    private Graphic _headerText;

    [SerializeField]
    private Graphic _overlay;

    [SerializeField]
    private RectTransform[] _questButtons;

    void OnEnable()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        for(int i = 0, total = _questButtons.Length; i < total; i++)
        {
            // Button i starts after i times 0.2 s; with four buttons the last starts at 0.6 s and
            // settles at 0.9 s.
            _questButtons[i].DOAnchorPosY(-65f, 0.3f).SetDelay((i*0.2f)).SetEase(Ease.OutBack);
        }
        _overlay.DOFade(0.6f, 0.25f);
        _headerText.DOFade(1f, 0.25f);
    }


    public void OnBackBttnClick()
    {
        _headerText.DOFade(0f, 0.25f);
        // Counting down does not change the timing: delays still use i, so button 0 leaves first.
        for(int i = (_questButtons.Length-1); i >= 0; i--)
        {
            _questButtons[i].DOAnchorPosY(820f, 0.3f).SetDelay((i*0.2f)).SetEase(Ease.InBack);
        }

        _overlay.DOFade(0f, 0.25f).SetDelay((_questButtons.Length-1)*0.2f);

        // The string must match the method name; four buttons wait 1 s, past the 0.9 s the last
        // exit tween needs.
        Invoke("LoadMainMaenu", _questButtons.Length * 0.25f);
    }

    private void LoadMainMaenu()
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
        Destroy(this.gameObject);
    }

    public void OnQuestClick(int questIndex)
    {
        _headerText.DOFade(0f, 0.25f);
        for(int i = (_questButtons.Length-1); i >= 0; i--)
        {
            _questButtons[i].DOAnchorPosY(820f, 0.3f).SetDelay((i*0.2f)).SetEase(Ease.InBack);
        }

        _overlay.DOFade(0f, 0.25f).SetDelay((_questButtons.Length-1)*0.2f);
        // Started by name with the index as its argument; indexes other than 0, 1 and 2 wait and
        // then load nothing.
        StartCoroutine("LoadScene", questIndex);
    }

    private IEnumerator LoadScene(int questIndex)
    {
        yield return new WaitForSeconds((_questButtons.Length * 0.25f));

        if(questIndex == 0)
            SceneLoader.LoadScene("janet_scene_1");
        else if(questIndex == 1)
            SceneLoader.LoadScene("merle_scene_1");
        else if(questIndex == 2)
            SceneLoader.LoadScene("Uga_scene_1");
    }
}
