/*
 * Base for animated characters: an Animator plus overridable Start and idle-start hooks.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	public Animator animator;

    public virtual void OnIdleAnimationStart()
    {
    }

    public virtual void Start()
    {
        
    }
}
