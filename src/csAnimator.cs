/*
 * Plays a named Animator state at once, on the Animator found at Awake.
 */
using UnityEngine;

public class csAnimator : MonoBehaviour
{
    Animator m_animator;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    public void ChangeAnimation(string stateName)
    {
        m_animator.Play(stateName);
    }
}
