/*
 * Runs a car round. The car rises into view and a countdown plays. Then the background scrolls,
 * random road blocks drop in, and drive progress is reported every frame until gameTime is used
 * up. Control passes from StartGame through the countdown callback into Update, which times the
 * block drops and detects the finish. Hitting a CarBlock instead stops everything and opens a
 * popup that leads to a rewarded-ad continue or a full restart. Road blocks move between the
 * BlockPool child and the scrolling background. Ad plugin events pause or reset the round for ads
 * other than AdType.Reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Random = UnityEngine.Random;

public class CarGameController : Director
{
    protected Transform blockPool;
    protected BgMove scrollBg;
    protected DriveCar car;
    protected SpriteRenderer carCrashBg;
    protected Armature countdownArmature;

    [Space]
    public float gameTime = 60f;

    [HideInInspector]
    public float totalDriveTime;

    public CarDriveConrolPad controlPad;
    
    public float createBlockInterval = 3f;

    bool _isGameStart;
    bool _isGameFinish;
    bool _isGamePause;
    bool _isGameEnd;

    public Action OnGameFinish;

    private void OnDestroy()
    {
        // The pad is held by a field, not found under this transform, so it is destroyed
        // explicitly along with this controller.
        Destroy(controlPad.gameObject);
    }

    // Use this for initialization
    void Start ()
	{
		blockPool = transform.Find ("BlockPool");
		scrollBg = transform.Find ("BGMove").GetComponent<BgMove>();
		car = transform.Find ("Car").GetComponent<DriveCar>();
        countdownArmature = transform.Find ("light").GetComponent<Armature>();
        carCrashBg = transform.Find ("bang").GetComponent<SpriteRenderer>();
		scrollBg.OnChildReset += OnScrollBgChildReset;
		car.OnCarHit += Car_OnCarHit;

        // 车子初始化前往指定位置
		car.transform.position += new Vector3 (0, -5, 0);

        // 手柄事件监听
		controlPad.OnLeftDown += car.MoveLeftDown;
		controlPad.OnLeftUp += car.MoveLeftUp;
		controlPad.OnRightDown += car.MoveRightDown;
		controlPad.OnRightUp += car.MoveRightUp;
	}

    public override void OnDirectorPause()
    {
        PauseGame();
    }
    public override void OnDirectorResume()
    {
        ResumeGame();
    }

    #region Game Logic

    public void StartGame()
    {
        StartCoroutine(_StartGame());
    }

    /// <summary>
    /// After a half-second wait the car rises 5 units over 2 seconds, undoing the -5 offset from
    /// Start or ResetGame. Only when that tween ends are the pad shown and the countdown begun.
    /// Flags, scrolling and driving start only in the countdown callback, so DriveCar ignores input
    /// until then.
    /// </summary>
    IEnumerator _StartGame()
    {
        yield return new WaitForSeconds (0.5f);

        car.transform.DOLocalMoveY(5f, 2f, false).SetRelative().OnComplete(()=>
        {
            StartCountDownAnimation(() =>
            {
                _isGameStart = true;
                scrollBg.StartMove();
                car.StartDrive();
                StartCreateCarBlock();

                // Show Progress Indicator
                Messenger.DispatchEvent<string>("event_show_progress_indicator", name);
            });
            controlPad.ShowButton();
        });
    }

    public void StopGame()
    {
        _isGameStart = false;
        scrollBg.StopMove ();
        car.StopDrive ();
        StopCreateCarBlock ();
    }

    /// <summary>
    /// Freezes the countdown animator and its tweens even before the round starts, so a running
    /// countdown halts too. The road, blocks and car are stopped only once the round is running.
    /// </summary>
    public void PauseGame()
    {
        countdownArmature.animator.speed = 0f;
        _isGamePause = true;
        DOTween.Pause(countdownArmature.transform);

        if (!_isGameStart)
            return;

        scrollBg.StopMove();
        StopCreateCarBlock();
        car.StopDrive();
    }

    /// <summary>
    /// Restarts movement only for a round that is running and has not been marked ended by EndGame.
    /// </summary>
    public void ResumeGame()
    {
        _isGamePause = false;
        countdownArmature.animator.speed = 1f;
        DOTween.Play(countdownArmature.transform);

        if (!_isGameStart)
            return;

        if (_isGameEnd)
            return;

        scrollBg.StartMove();
        StartCreateCarBlock();
        car.StartDrive ();
    }

    /// <summary>
    /// Stops new blocks but leaves the road scrolling. Update then waits for the pool count check
    /// before running FinishGameAnimation.
    /// </summary>
    private void FinishGame()
    {
        _isGameStart = false;
        _isGameFinish = true;
        StopCreateCarBlock();
        Debug.Log("=== Finish Game ===");
    }

    private void FinishGameAnimation()
    {
        Debug.Log("=== FinishGameAnimation ===");
        controlPad.HideButton();

        // Removing the Rigidbody2D takes the car out of the physics simulation, so only the tweens
        // below move it.
        Destroy (car.GetComponent<Rigidbody2D> ());
        car.StopDrive ();

        car.transform.DOLocalMoveY(10f, 4f, false).SetRelative().OnComplete(ShowCongratulationPopUp);
        car.transform.DOLocalMoveX(0f, 1f, false);
    }
    private void ShowCongratulationPopUp()
    {
        var popup = CongratulationPopUpController.Create();
        popup.Show(" ", obj =>
        {
            if (obj) {
                OnGameFinish();
            }
        });
    }
    #endregion

    protected override void OnEnable()
    {
        base.OnEnable ();
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsDismissHandler;
    }
    protected override void OnDisable()
    {
        base.OnDisable ();
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsDismissHandler;
    }
    private void EndGame()
    {
        _isGameEnd = true;
    }
    /// <summary>
    /// ResetGame lowers the car again so that StartGame's rise brings it back to the same height.
    /// </summary>
    public void RestartGame()
    {
        ResetGame ();
        Messenger.DispatchEvent<string>("event_reset_progress_indicator_progress", name);
        StartGame ();
    }
	/// <summary>
	/// Continues after a crash without clearing totalDriveTime, so progress picks up where the hit
	/// left it. Movement resumes only after the countdown.
	/// </summary>
	public void ContinueGame()
	{
        ShowCarCrashBG(false);
        RecycleAllRoadBlock();
        car.Normal();
        car.ResetPosition();

        StartCountDownAnimation(() =>
        {
            _isGameEnd = false;
            _isGameStart = true;
            scrollBg.StartMove();
            car.StartDrive();
            StartCreateCarBlock();
        });
	}
	/// <summary>
	/// The car is moved 5 units down from its current spot, matching Start's offset, and its x is
	/// tweened back to 0.
	/// </summary>
	public void ResetGame()
	{
        controlPad.HideButton();

        _isGameStart = false;
        _isGameEnd  = false;
        _isGameFinish = false;
		car.Normal ();
		car.transform.position += new Vector3 (0, -5, 0);
		car.ResetPosition ();
		totalDriveTime = 0;
        ShowCarCrashBG(false);
        RecycleAllRoadBlock();
	}

    /// <summary>
    /// Confirming asks for a rewarded ad to continue the current round; declining restarts from
    /// zero.
    /// </summary>
    public void ShowRestartPopup()
    {
        var popup = ConfirmPopUpController.CreateRestart();
        popup.Show(" ", obj =>
        {
            if (obj)
            {
                ShowRewardToContinue();
            }
            else
            {
                RestartGame();
            }
        });
    }

    /// <summary>
    /// In the editor the ad step is skipped and the round continues at once. The reward listeners
    /// are added only when the plugin call returns true. Without a network only an alert appears,
    /// and the round stays stopped.
    /// </summary>
    void ShowRewardToContinue()
    {
        if (Application.isEditor)
        {
            ContinueGame();
            return;
        }
        if(PluginManager.netAvailable)
        {
            if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady())
            {
                PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
            }
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("The rewarding ads is not avaliable, please check your network settings & try again later.");
        }
    }

    private void OnAdsShowHandler(AdType type)
    {
        if (type != AdType.Reward )
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Resets the round when any ad other than AdType.Reward is dismissed.
    /// </summary>
    private void OnAdsDismissHandler(AdType type)
    {
        if (type != AdType.Reward) {
            ResetGame();
        }
    }

    /// <summary>
    /// The listeners are removed before completed is checked, so each rewarded attempt is handled
    /// once. An incomplete view does not continue the round.
    /// </summary>
    void OnAdsRewardHandler(string itemName, int amount, bool completed)
    {
        RemoveAllVideoListeners();
        if (completed)
            ContinueGame();
    }

    void OnAdsRemovedHandler(AdType adType)
    {
        if (adType == AdType.Rewarded_Video)
        {
            RemoveAllVideoListeners();
        }
    }

    void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }

    /// <summary>
    /// Slides the countdown light 5 units left with an OutBack ease and plays animation 1. When
    /// that ends, it slides the light 5 units back with InBack, switches to animation 0 and only
    /// then runs callback. The two relative moves cancel out, so a finished countdown leaves the
    /// light where it began.
    /// </summary>
    void StartCountDownAnimation(Action callback)
    {
        countdownArmature.transform.DOLocalMoveX(-5f, 0.5f, false).OnComplete(()=>
        {
            countdownArmature.PlayAnimationByIndex(1, ()=>
            {
                countdownArmature.transform.DOLocalMoveX(5f, 0.5f, false).SetRelative().OnComplete(()=>
                {
                    countdownArmature.PlayAnimationByIndex(0);

                    callback();

                }).SetEase(Ease.InBack);
            });
        }).SetRelative().SetEase(Ease.OutBack);
    }

    #region Road Block

    /// <summary>
    /// Only CarBlock children go back to the pool; other children of the road stay where they are.
    /// </summary>
    void OnScrollBgChildReset(Transform child)
    {
        if (child.gameObject.tag == "CarBlock")
        {
            RecycleRoadBlock (child);
        }
    }

    /// <summary>
    /// Only collisions with CarBlock-tagged colliders end the run.
    /// </summary>
    void Car_OnCarHit (Collision2D obj)
    {
        if (obj.collider.tag == "CarBlock") 
        {
            OnCarHit ();
            ShowRestartPopup ();
        }
    }

    void OnCarHit()
    {
        car.Broken ();
        ShowCarCrashBG(true);
        StopGame ();
    }

    void ShowCarCrashBG(bool show)
    {
        // 显示车子损坏后的背景
        if (show)
            carCrashBg.DOFade(1f, 0.3f);
        else
            carCrashBg.color = Color.clear;
    }

    #region Create 

    bool _createBlock;

    void StartCreateCarBlock()
    {
        _createBlock = true;
    }

    void StopCreateCarBlock()
    {
        _createBlock = false;
    }

    void CreateRoadBlock()
    {
        int count = blockPool.childCount;
        if (count == 0)
        {
            return;
        }
        // Random.Range with ints excludes the upper bound, so count lets every child in the pool be
        // picked, and a pool of one always yields index 0.
        Transform block = blockPool.GetChild(Random.Range(0, count));
        // Integer Random.Range(-2, 2) yields -2, -1, 0 or 1. The offset is set while the block is
        // still under the pool, and assigning parent keeps its world position, so the block then
        // travels with the road from that spot.
        block.localPosition = new Vector3(Random.Range(-2, 2), 0, 0);
        block.transform.parent = scrollBg.transform;
    }

    void RecycleAllRoadBlock()
    {
        // Walked from the last child back, since each block recycled leaves the road's children.
        for (int i = scrollBg.transform.childCount - 1; i >= 0; i--)
        {
            OnScrollBgChildReset(scrollBg.transform.GetChild(i));
        }
    }

    /// <summary>
    /// Resetting localPosition after reparenting parks every pooled block at the pool's origin.
    /// </summary>
    void RecycleRoadBlock(Transform block)
    {
        block.parent = blockPool;
        block.localPosition = Vector3.zero;
    }

    #endregion

    #endregion

    /// <summary>
    /// Not cleared when block creation stops, so time gathered before a pause or crash counts
    /// toward the next block.
    /// </summary>
    float _deltaTime;

    private void Update()
    {
        if (_isGameStart)
        {
            if (_isGamePause)
                return;

            totalDriveTime += Time.deltaTime;
            // With gameTime 60, 45 seconds of unpaused driving give prog 0.75. FinishGame runs on
            // the first frame that prog exceeds 1, and that frame's progress is still dispatched.
            float prog = totalDriveTime / gameTime;
            // Set Progress Indicator
            Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", name, prog);
            if (prog > 1f)
            {
                this.FinishGame();
            }

            if (_createBlock)
            {
                _deltaTime += Time.deltaTime;
                if (_deltaTime >= createBlockInterval)
                {
                    _deltaTime = 0f;
                    CreateRoadBlock();
                }
            }
        }
        if (_isGameFinish)
        {
            if (_isGamePause)
                return;

            // _isGameFinish is cleared first so the animation starts once, on the first unpaused
            // frame that the pool holds six children.
            if (blockPool.childCount == 6)
            {
                _isGameFinish = false;
                FinishGameAnimation ();
            }
        }
    }

}
