/*
 * Sets the attached Animator's playback speed at Start to a random value from 0.5 to 1.0.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    Animator m_animator;

    void Start()
    {
        m_animator = gameObject.GetComponent<Animator>();
        m_animator.speed = 0.5f + (Random.value * 0.5f);
    }


    void Update()
    {
    }
}
