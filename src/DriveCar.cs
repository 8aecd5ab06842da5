/*
 * Moves the car sideways by setting its Rigidbody2D velocity while driving is enabled. On-screen
 * buttons and the arrow keys both call the same Down and Up methods. StartDrive and StopDrive gate
 * that input and loop or stop the driving sound. Collisions are forwarded through OnCarHit, and
 * Broken and Normal switch the displayed sprite frame between 1 and 0.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DriveCar : Director {

	private Rigidbody2D rBody;
	private DisplaySpriteFrames display;

	public float force = 1f;

    bool startDrive = false;

    [Space]
    public string drivingSound;
    public string crashSound;

    public Action<Collision2D> OnCarHit;
    void Start ()
	{
		rBody = GetComponent<Rigidbody2D> ();
		display = GetComponentInChildren<DisplaySpriteFrames> ();
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        AudioManager.Instance.StopMusicByPath(drivingSound);
    }

    /// <summary>
    /// Pausing holds only tweens on this transform, such as the one started by ResetPosition.
    /// </summary>
    public override void OnDirectorPause()
    {
        DOTween.Pause(transform);
    }

    public override void OnDirectorResume()
    {
        DOTween.Play(transform);
    }
    public void StartDrive()
    {
        startDrive = true;
        AudioManager.Instance.PlayMusic(drivingSound, 1f, true, false);
    }

    public void StopDrive()
    {
        startDrive = false;
        AudioManager.Instance.StopMusicByPath(drivingSound);
    }

    public void Broken ()
	{
		if (display)
			display.displayIndex = 1;
        // Zeroing the velocity stops any sideways slide at the moment of the crash.
        rBody.velocity = Vector2.zero;

        AudioManager.Instance.PlaySoundEffect(crashSound);
    }

    public void ResetPosition ()
	{
		transform.DOLocalMoveX (0, 0.5f, false);
	}

    public void Normal ()
	{
		if (display)
			display.displayIndex = 0;
	}

    /// <summary>
    /// Holding a direction sets a constant speed of force units per second. Releasing either
    /// direction sets it to zero, so letting go of left while holding right stops the car until
    /// right is pressed again.
    /// </summary>
    public void MoveLeftDown ()
	{
		if (!startDrive) {
            return;
        }
        rBody.velocity = new Vector2 (-force, 0);
    }


    public void MoveLeftUp ()
	{
        if (!startDrive)
            return;

        rBody.velocity = Vector2.zero;
    }


    public void MoveRightDown ()
	{
        if (!startDrive)
            return;
        rBody.velocity = new Vector2 (force, 0);
    }


    public void MoveRightUp ()
	{
        if (!startDrive)
            return;

        rBody.velocity = Vector2.zero;
    }

    private void OnCollisionEnter2D (Collision2D collision)
	{
		if (OnCarHit != null)
			OnCarHit (collision);
	}

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeftDown();
        }if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            MoveLeftUp();
        }if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRightDown();
        }if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            MoveRightUp();
        }
    }
}
