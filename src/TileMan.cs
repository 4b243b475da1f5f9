/*
 * Drives a letter-textured character's Animator through walking, dancing, falling and misc
 * actions, and offers an OnGUI debug panel that triggers them. DoDance, DoWalk and DoMisc clear
 * the private flags and set their own, while DoFall only clears them. Each then starts
 * SetAnimation, which pushes the flags to the Animator, writes the enum value to the Action
 * integer and raises the named state-machine bool; fall and misc lower that bool one frame later.
 * The stop and get-up methods clear their flag and reset Action to 0. SpawnInstance moves this
 * same object and picks its letter texture by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileMan : Character
{
	/// <summary>
	/// Matched by name, ignoring case, against the letter passed to SpawnInstance.
	/// </summary>
	public Texture[] letter_textures;

	public bool show_onGUI_stuff = true;

	/*******************************/
	/********* ANIMATOR ************/
	/*******************************/
	// Dances
	public enum eTMDances
	{
		Bavarian,
		BreakdanceFlair,
		BreakdanceFootwork,
		BreakdanceHeadSpin,
		CanCan,
		Chicken,
		Elvis1,
		Elvis2,
		Elvis3,
		Elvis4,
		Elvis5,
		GagnamStyle,
		Russian,
		HeavyMetal,
		Count
	}
	// Walks
	public enum eTMWalksOrClap
	{
		Applause,
		Sneak,
		Balloon,
		Catwalk,
		Drunk,
		Leash,
		Moonwalk,
		Run,
		Walk,
		WaveArm,
		WaveArmLeft,
		WaveArmRight,
		Count
	}
	// Falling backwards
	public enum eTMFalling
	{
		Backwards,
		Forwards,
		Count
	}

	// Misc
	public enum eTMMisc
	{
		Cheer1,
		Cheer2,
		Flex,
		PushUp,
		StarJump,
		HandOverEyesL,
		HandOverEyesR,
		HighFive,
		Laughing,
		LookLeft,
		LookRight,
		ScratchBottomLeft,
		ScratchBottomRight,
		ScratchHeadLeft,
		ScratchHeadRight,
		VictoryJump,
		Yippee,
		FistPump,
		Count
	}

	// State machine
	public enum eTMStateMachines
	{
		Walking,
		Dancing,
		Falling,
		Misc,
		Count
	}

	// State machine variables
	[HideInInspector]
	public bool dancing = false;
	/// <summary>
	/// UpdateAnimator mirrors these flags into Animator bools; getup is not sent and only gates the
	/// debug panel's get-up button.
	/// </summary>
	private bool walking = false;
	private bool misc = false;
	private bool skid = false;
	private bool run = false;
	private bool falling = false;
	private bool getup = false;

	// Track state
	private eTMStateMachines state = eTMStateMachines.Walking, next_state;

	///////////////////////////////////////////////////////////////////////////////////

	public override void Start ()
    {
        base.Start();
    }

	private void UpdateAnimator ()
	{
		// Each flag goes to the Animator bool with the same name capitalised, so these parameter
		// names must exist in the controller.
		animator.SetBool("Walking", walking);
		animator.SetBool("Dancing", dancing);
		animator.SetBool("Misc", misc);
		animator.SetBool("Skid", skid);
		animator.SetBool("Run", run);
		animator.SetBool("Falling", falling);
	}

	private void ResetAnimator()
	{
		// Clears the flags only; UpdateAnimator or SetAnimation must run afterwards to apply them.
		walking = dancing = misc = skid = run = falling = getup = false;
	}

	public void ClearTheBoard()
	{
		ResetAnimator ();
		UpdateAnimator ();
	}

	private bool IsReset
	{
		get
		{
			return walking && dancing && misc && skid && run && falling && getup;
		}
	}

	public TileMan SpawnInstance(string letter, Vector3 position, Vector3 rotation)
	{
		// Lowercased and trimmed, so "A " matches a texture named "a".
		letter = letter.ToLower().Trim();

		// Returns a TileMan on this same object; nothing is instantiated, so the caller's object
		// itself is moved.
		TileMan instance = GetComponent<TileMan>();
		instance.transform.position = position;
		instance.transform.eulerAngles = rotation;

		Renderer letter_renderer = instance.transform.GetComponentInChildren<Renderer>();
		// Cleared first so the check below can tell whether any texture matched.
		letter_renderer.material.mainTexture = null;

		// The loop does not break, so a later texture with the same name wins.
		foreach (Texture tex in letter_textures)
		{
			if(tex.name.ToLower() == letter)
			{
				letter_renderer.material.mainTexture = tex;
			}
		}

		// Destroy is deferred to the end of the frame, and the reference is still returned.
		if(null == letter_renderer.material.mainTexture)
		{
			Destroy(instance.gameObject);
		}

		return instance;
	}

	/*******************************/
	/********* ANIMATION ***********/
	/*******************************/

	IEnumerator SetAnimation(string state_machine, int action, bool prevent_loop = true, string force = "")
	{
		// Walk looping bug
		if (state_machine == eTMWalksOrClap.Walk.ToString() && action == 0)
		{
			Debug.LogWarning("Somehow action is 0");
			yield break;
		}

		// Applies the flags the caller just set before the state-machine bool is raised.
		UpdateAnimator();

		// Action carries the enum's integer value: eTMDances.Elvis1 sends 6.
		animator.SetInteger("Action", action);
		animator.SetBool(state_machine, true);

		// A non-empty force name jumps straight to that Animator state, from its start, on layer
		// 0.
		if (force != string.Empty)
		{
			animator.Play(force, 0, 0.0f);
		}

		// Waiting until the end of the frame lets the Animator update once with the bool raised
		// before it is lowered.
		yield return new WaitForEndOfFrame();

		if (prevent_loop)
		{
			animator.SetBool(state_machine, false);
		}
	}

	public void DoIdle(bool force = false)
	{
		// Clears every flag; with force it also cross-fades to RunStop over 0.5 seconds.
		ResetAnimator();
		UpdateAnimator();
		if(force)
		{
			animator.CrossFadeInFixedTime("RunStop", 0.5f);
		}
	}

	// Dance - called via in-game button

	public void DoDance(eTMDances dance, string force_ = "")
	{
        ResetAnimator();
        dancing = true;
		// prevent_loop is false, so Dancing stays raised until StopDancing.
		StartCoroutine(SetAnimation(eTMStateMachines.Dancing.ToString(), (int)dance, false, force_));
	}

	// Walk - called via in-game button

	public void DoApplause()
	{
		// Applause runs through the walking state machine; force is false, so WalkNormal is not
		// played directly.
		DoWalk(eTMWalksOrClap.Applause, false, false, "WalkNormal");
	}

	public void StopApplause()
	{
		getup = true;
		StopWalking();
	}

	public void DoWalk(eTMWalksOrClap walk, bool run = false, bool force = false, string forced_state = "WalkNormal")
	{
		ResetAnimator();
		walking = true;
		// Assigns the field; the parameter of the same name shadows it.
		this.run = run;
		// forced_state is played only when force is true.
		StartCoroutine(SetAnimation(eTMStateMachines.Walking.ToString(), (int)walk, false, force ? forced_state : string.Empty));
	}

	public void StopWalking()
	{
		// Lowers Walking and resets Action to 0 and leaves the other flags as they are.
		walking = false;
		UpdateAnimator();
		animator.SetInteger("Action", 0);
		animator.SetBool(eTMStateMachines.Walking.ToString(), false);
	}

	public void StopRunning()
	{
		run = false;
		UpdateAnimator ();
		animator.SetInteger ("Action", 0);
	}

	public void SkidToStop()
	{
		// Clears running and walking together but leaves Action unchanged, unlike StopRunning.
		run = false;
		walking = false;
		UpdateAnimator ();
	}

	public void StopDancing()
	{
        dancing = false;
		UpdateAnimator ();
		animator.SetInteger("Action", 0);
		animator.SetBool(eTMStateMachines.Dancing.ToString(), false);
	}

	// Falling

	public void DoFall (eTMFalling fall)
	{
		// Clears the flags without setting falling, so UpdateAnimator sends Falling as false;
		// SetAnimation then raises it for one frame.
		ResetAnimator ();
		StartCoroutine (SetAnimation (eTMStateMachines.Falling.ToString(), (int)fall));
	}

	public void DoGetup ()
	{
		// The Animator hears about getting up only through Falling turning false and Action
		// returning to 0.
		getup = true;
		UpdateAnimator ();
		animator.SetInteger ("Action", 0);
		animator.SetBool (eTMStateMachines.Falling.ToString(), false);
	}

	// Misc - called via in-game button

	public void DoMisc(eTMMisc misc, string force_ = "")
	{
		ResetAnimator();
		this.misc = true;
		// Misc actions play once, because the bool drops after a frame.
		StartCoroutine(SetAnimation(eTMStateMachines.Misc.ToString(), (int)misc, true, force_));
	}

	private void OnGUI ()
	{
		if (!show_onGUI_stuff)
		{
			return;
		}

		GUILayout.BeginArea(new Rect(15, 15, 350, Screen.height - 30));
		GUILayout.BeginHorizontal();

		// Panel on left

		GUILayout.BeginVertical();

		// Falling never gets a button. While walking or dancing, only that state's button appears.
		for (eTMStateMachines state = eTMStateMachines.Walking; state < eTMStateMachines.Count; state++)
		{
			if (state == eTMStateMachines.Falling)
			{
				continue;
			}

			if ((!walking || (walking && state == eTMStateMachines.Walking)) && (!dancing || (dancing && state == eTMStateMachines.Dancing)))
			{
				if (GUILayout.Button(state.ToString()))
				{
					next_state = state;
				}
			}
		}

		GUILayout.EndVertical();

		// Panel on right

		GUILayout.BeginVertical();

		switch (state)
		{
			case eTMStateMachines.Dancing:
				if (dancing)
				{
					if (GUILayout.Button("Stop dancing"))
					{
						StopDancing();
					}
				}
				else
				{
					for (eTMDances dance = eTMDances.Bavarian; dance < eTMDances.Count; dance++)
					{
						if (GUILayout.Button(dance.ToString()))
						{
							DoDance(dance);
						}
					}
				}
			break;

			case eTMStateMachines.Walking:
				if (walking)
				{
					if (GUILayout.Button("Stop walking"))
					{
						StopWalking();
					}
				}
				else
				{
					for (eTMWalksOrClap walk = eTMWalksOrClap.Applause; walk < eTMWalksOrClap.Count; walk++)
					{
						if (GUILayout.Button(walk.ToString()))
						{
							// Run is set when the action's name contains "run", so only Run
							// qualifies.
							DoWalk(walk, walk.ToString().ToLower().IndexOf("run") >= 0);
						}
					}
				}
			break;

			case eTMStateMachines.Falling:
				// Show if not getup
				if (!getup)
				{
					if (GUILayout.Button("Get up after fall"))
					{
						DoGetup();
					}
				}
			break;

			case eTMStateMachines.Misc:
				for (eTMMisc misc = eTMMisc.Cheer1; misc < eTMMisc.Count; misc++)
				{
					if (GUILayout.Button(misc.ToString()))
					{
						DoMisc(misc);
					}
				}
			break;
		}

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// Switching columns only after the panel is drawn keeps the controls the same for the
		// whole of this GUI event.
		state = next_state;
	}
}
