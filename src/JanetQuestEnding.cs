/*
 * Plays the ending sequence when the dialog's static OnNext event fires. The background fades to
 * white, the scene objects are swapped, and Janet walks and then climbs. After she goes idle, the
 * end popup is shown. Each step starts from the previous tween's OnComplete, so the popup appears
 * about 6.5 seconds after the event (0.5 + 1 + 4 + 1).
 */
using DG.Tweening;
using UnityEngine;

public class JanetQuestEnding : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _background;
    [SerializeField] private GameObject _managerGo;
    [SerializeField] private GameObject _ladderGo;
    [SerializeField] private GameObject _dialogPanelGo;
    [SerializeField] private GameObject _janetGo;
    [SerializeField] private GameEndingUIController _endingUIController;

    private Animator _janetAnimator;

    private void OnEnable()
    {
        SimpleDialogUIController.OnNext += StartEnding;
        _janetAnimator = _janetGo.GetComponent<Animator>();
    }

    private void OnDisable()
    {
        // Unsubscribing matters because the event is static and would otherwise keep calling this
        // component after it is disabled or destroyed.
        SimpleDialogUIController.OnNext -= StartEnding;
    }

    private void StartEnding()
    {
        _background.DOColor(Color.white, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _ladderGo.SetActive(true);
            _janetGo.SetActive(true);
            _managerGo.SetActive(false);
            _dialogPanelGo.SetActive(false);
            _janetAnimator.Play("Janet_Walking");
            MoveJanet();
        });
    }

    private void MoveJanet()
    {
        // The two-argument Vector3 constructor sets z to 0, so every move also puts Janet at depth
        // 0.
        _janetGo.transform.DOMove(new Vector3(1.17f, - 3.16f), 1f).SetEase( Ease.Linear).OnComplete(() =>
        {
            _janetAnimator.Play("Janet_ladder_climming");
            _janetGo.transform.DOMove(new Vector3(2.48f, 2.69f), 4f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _janetAnimator.Play("Janet_Idle_animation");
                // Invoke looks up ShowEndingPopup by name, so the string must match that method's
                // name.
                Invoke("ShowEndingPopup", 1f);
            });
        });
    }

    private void ShowEndingPopup()
    {
        _endingUIController.ShowEndPopup();
    }
}
