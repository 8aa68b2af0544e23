/*
 * Spins the object endlessly about its local z axis, one full turn every 1.5 s at a constant rate,
 * until Stop kills the sequence.
 */
using UnityEngine;
using DG.Tweening;

public class Rotate : MonoBehaviour
{
    public float speed;
    private Sequence seq;

    // Start is called before the first frame update
    void Start()
    {
        seq = DOTween.Sequence();
        var idle =  transform.DOLocalRotate(new Vector3(0, 0, 360), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear).SetRelative();
        seq.Append(idle).SetLoops(-1);
    }

    public void Stop()
    {
        // Guards a Stop call made before Start has created the sequence.
        if (seq != null)
        {
            seq.Kill();
        }
    }
}
