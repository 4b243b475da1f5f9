using System.Linq;
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Singleton-style finger that fades its material and walks a path; the first instance to start
/// becomes Instance, later ones never replace it.
/// </summary>
public class TheFinger : MonoBehaviour
{
	public static TheFinger Instance;

	public MeshRenderer mesh_renderer;
	public Action onFingerReveal;
	public Action onFingerHidden;
	public Action onFadedIn;
	public Action onFadedOut;

	public float fade_in_speed = 1f;
	public float fade_out_speed = 1f;
	public float slide_duration = 2.5f;

	private Tween fade_tween;
	private Tween move_tween;

	private Coroutine loop_coroutine;

	private bool isFingerAnimating = false;
	private bool isFingerAnimatingPaused = false;

	void Start ()
	{
		// Alpha starts at 0 so the fade-out below ends at once and WaitForEndOfFade sees a fully
		// hidden finger.
		mesh_renderer.sharedMaterial.color = new Color (1f, 1f, 1f, 0f);// start invisibly
		ShowTheFinger (false);// hide finger

		if (Instance == null)
		{
			Instance = this;
		}
	}

	public void SendOutEvents(bool show)
	{
	  if (show && onFadedIn != null) {
	    onFadedIn();
	  }

	  if (!show && onFadedOut != null) {
	    onFadedOut();
	  }
	}

	public void StartShowingTheFinger()
	{
		if (onFingerReveal != null)
		{
			onFingerReveal ();
		}

		ShowTheFinger (true);
	}

	public void StopShowingTheFinger()
	{
		// Ending the loop also starts the fade-out, which the coroutine below waits on.
		EndLooping (true);
		
		StartCoroutine(WaitForEndOfFade());
	}
	
	private IEnumerator WaitForEndOfFade()
	{
		// Polls material alpha rather than the tween, so onFingerHidden fires only once alpha
		// reaches exactly 0.
		yield return new WaitWhile (() => {
			return mesh_renderer.sharedMaterial.color.a > 0f; // wait for fade to end
		});

		if (onFingerHidden != null)
		{
			onFingerHidden ();
		}
	}

	public void ShowTheFinger(bool show = true)
	{
		// Killing the old fade stops its OnComplete, so only the latest fade sends onFadedIn or
		// onFadedOut.
		if (fade_tween != null) {// if previous tween has not been killed
			fade_tween.Kill ();// suppress it
			fade_tween = null;// clear its reference
		}

		fade_tween = mesh_renderer.sharedMaterial.DOFade (show ? 1f : 0f, show ? fade_in_speed : fade_out_speed)
		.OnComplete (() => {
			// The loop coroutine waits for this null to know a fade has finished.
			fade_tween = null;// clear tween reference
			SendOutEvents (show);// notify...
		});
	}
	
	public void PauseFinger()
	{
		// Pausing only applies while a loop is running; a stray MoveTheFinger outside a loop is
		// not paused.
		if (isFingerAnimating)
		{
			move_tween.Pause();
			isFingerAnimatingPaused = true;
		}
	}
	
	public void ResumeFinger()
	{
		if (isFingerAnimatingPaused)
		{
			move_tween.Play();
			isFingerAnimatingPaused = false;
		}
	}

	/// <summary>
	/// Positions the finger in a location. It does not move the finger from point to point anymore
	/// </summary>
	/// <param name="position">Position.</param>
	public void PositionFinger(Vector3 position)
	{
		transform.localPosition = position;
	}
	
	/// <summary>
	/// Moves the finger in a target position
	/// </summary>
	/// <param name="target_pos">Target position.</param>
	public void MoveTheFinger(Vector3 target_pos)
	{
		// Killing drops the old OnComplete, so move_tween is nulled here rather than by that
		// callback.
		if (move_tween != null)
		{
			move_tween.Kill();
			move_tween = null;
		}

    isFingerAnimating = true;
    isFingerAnimatingPaused = false;

    move_tween = transform.DOLocalMove(target_pos, slide_duration)
      .OnComplete(() => {
        move_tween = null;
      });
	}

	/// <summary>
	/// Loops the Finger gesture between 2 points (expressed in local positions)
	/// </summary>
	/// <param name="origin">Origin.</param>
	/// <param name="destination">Destination.</param>
	public void LoopBetweenLocations(Vector3 origin, Vector3 destination)
	{
		LoopBetweenLocations (new Vector3[]{origin, destination});
	}

  public void LoopBetweenLocations (Vector3[] path)
  {
    // A second call starts another loop without stopping the first; call EndLooping before
    // restarting.
    loop_coroutine = StartCoroutine (__loopBetweenLocations (path));
  }

  public void EndLooping(bool end = true)
  {
    // With end false the finger fades back in instead of out, but the loop still stops.
    isFingerAnimating = false;
    isFingerAnimatingPaused = false;

    if (loop_coroutine != null) {
      StopCoroutine (loop_coroutine);// stop loop if any
    }

    loop_coroutine = null;
    
    ShowTheFinger (!end);// hide finger gesture if ending loop
  }

  /// <summary>
  /// Loops the finger's gesture between an array of positions
  /// </summary>
  /// <returns>The between locations.</returns>
  /// <param name="path">Path.</param>
  private IEnumerator __loopBetweenLocations (Vector3[] path)
  {
    int index = 0;

    while (true)
    {
      index = 0;
      
      PositionFinger (path [index]);// position cursor at origin
      ShowTheFinger (true);// show cursor
      
      yield return new WaitForEndOfFrame ();// make sure finger repositioned and made it visible (in case starting again)
      
      // Waiting on the null reference relies on ShowTheFinger clearing fade_tween in its
      // OnComplete.
      yield return new WaitUntil (() => {
        return null == fade_tween;
      });
      
      index = 1;
      while (index < path.Length)
      {
        yield return new WaitWhile (() => {// hold while paused between moves
          return isFingerAnimatingPaused;
        });

        MoveTheFinger (path [index]);// move finger to new location
        
        yield return new WaitForEndOfFrame ();// make sure finger was sent to new location

        yield return new WaitUntil (() => {
          return null == move_tween;
        });

        // 0.1 s pause between each point, so a 3-point path of 2.5 s slides takes about 5.2 s
        // before fading out.
        yield return new WaitForSeconds (0.1f);// short wait between movemenets
        
        index++;// step to next location
      }

      ShowTheFinger (false);// make finger disappear
      
      yield return new WaitForEndOfFrame ();// make sure finger's state is updated
      
      yield return new WaitUntil (() => {// wait for fading to end before repeating animation
        return null == fade_tween;
      });
      
      yield return new WaitForSeconds (0.1f);// wait short time before repeating action
    }
  }
}
