/*
 * Wraps two on-screen buttons, found as the Left and Right children, and forwards their
 * UITouchScale touch-down and touch-up events to four public actions, each fired only when
 * something is assigned to it. Both buttons start out pushed sideways and slide back in or out by
 * offsetX.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CarDriveConrolPad : MonoBehaviour {

	protected Image leftBtn;
	protected Image rightBtn;
	public Action OnLeftDown;
	public Action OnLeftUp;
	public Action OnRightDown;
	public Action OnRightUp;

	private float offsetX = 300f;

	// Use this for initialization
	void Start()
	{
		leftBtn = transform.Find ("Left").GetComponent<Image> ();
		rightBtn = transform.Find ("Right").GetComponent<Image> ();

		UITouchScale leftTouch = leftBtn.GetComponent<UITouchScale> ();
		UITouchScale rightTouch = rightBtn.GetComponent<UITouchScale> ();

		leftTouch.onTouchDown.AddListener (LeftDown);
		leftTouch.onTouchUp.AddListener (LeftUp);
		rightTouch.onTouchDown.AddListener (RightDown);
		rightTouch.onTouchUp.AddListener (RightUp);

		// These zero-duration relative moves push each button 300 units outward at start.
		// ShowButton and HideButton also move relative to where the buttons are now, so the two
		// calls need to alternate to land back on the same positions.
		leftBtn.rectTransform.DOAnchorPosX (-offsetX, 0f, false).SetRelative ();
		rightBtn.rectTransform.DOAnchorPosX (offsetX, 0f, false).SetRelative ();
	}

	public void ShowButton()
	{
		leftBtn.rectTransform.DOAnchorPosX (offsetX, 0.5f, false).SetRelative ();
		rightBtn.rectTransform.DOAnchorPosX (-offsetX, 0.5f, false).SetRelative ();
	}

	public void HideButton()
	{
		leftBtn.rectTransform.DOAnchorPosX (-offsetX, 0.5f, false).SetRelative ();
		rightBtn.rectTransform.DOAnchorPosX (offsetX, 0.5f, false).SetRelative ();
	}

	void LeftDown()
	{
		if (OnLeftDown != null)
			OnLeftDown ();
	}

	void LeftUp()
	{
		if (OnLeftUp != null)
			OnLeftUp ();
	}

	void RightDown()
	{
		if (OnRightDown != null)
			OnRightDown ();
	}

	void RightUp()
	{
		if (OnRightUp != null)
			OnRightUp ();
	}

}
