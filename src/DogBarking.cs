/*
 * Starts one of two bark animations at random and sets a random speed parameter between 0.5 and
 * 1.5; an odd roll from 0–99 picks "Dog_barking".
 */
using UnityEngine;

public class DogBarking : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    void Start()
    {
        float speed = Random.Range(0.5f, 1.5f);
        if ((Random.Range(0, 100) % 2) > 0)
        {
            _animator.Play("Dog_barking");
        }
        else
        {
            _animator.Play("Dog_barking_01");
        }

        _animator.SetFloat("speed", speed);

    }
}
