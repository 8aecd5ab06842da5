/*
 * Code-entry popup. Each time it is shown, a random six-digit code is made and flashed digit by
 * digit on the keypad buttons. The player types the code with the number buttons, where the first
 * child deletes, and presses Go. A match shows a success message, plays effects and closes the
 * popup; a mismatch shows ERROR, shakes the window, and flashes a new code.
 */
using System;
using System.Collections;
using UnityEngine;
using Bone2D;
using DG.Tweening;
using UnityEngine.UI;

public class UnlockComputerPopupController : BasePopUp
{
    public RectTransform handTip;
    public RectTransform clickTip;
    public RectTransform buttonsParent;

    public Text displayText;
    public Button btnGo;

    [Space]
    public ParticleSystem doneParticle;
    

    bool _isFinished;

    int _passwd;
    int _passwdAnimationCount;
    float _interval = 0.4f;

    void Awake()
    {

        // Listeners are added once, in Awake, for every child of buttonsParent and for Go.
        SetupButtonsEvent();
    }

    void SetupButtonsEvent()
    {
        foreach (Transform item in buttonsParent)
        {
            var btn = item.GetComponent<Button>();
            // Each listener captures the btn from its own loop pass, so every listener passes its
            // own button.
            btn.onClick.AddListener(() =>
            {
                OnNumberButtonClick(btn);
            });
        }
        btnGo.onClick.AddListener(() =>
        {
            OnGoButtonClick(btnGo);
        });
    }

    protected override System.Collections.IEnumerator Start()
    {
        
        checkViewLoaded = Level2.LevelPageManager.Instance.gameViewController;
        return base.Start();
    }
    
    protected override void OnUnlockContents()
    {

    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    IEnumerator delayCallFunc(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }

    protected override void OnShow()
    {
        base.OnShow();

        ReCreatePasswd();
        ShowPasswdAnimation();
    }
    
    void OnGoButtonClick(Button btn)
    {
        // Turning off the Button component ignores repeat presses; it comes back on only after the
        // ERROR text finishes and stays off after a match.
        btn.enabled = false;
        bool match = CheckPasswd();
        if (match)
        {
            FinishAnimation();
        }
        else
        {
            // The text is cleared so that ERROR types out from empty over 0.3 s; only then is a
            // new code made and flashed.
            displayText.text = string.Empty;
            displayText.DOText("ERROR", 0.3f).OnComplete(() =>
            {
                btn.enabled = true;

                ReCreatePasswd();
                ShowPasswdAnimation();
            });
            ShakeWindow();
        }
    }

    void OnNumberButtonClick(Button btn)
    {
        // Index 0 deletes and index k+1 types digit k, matching GetChild(wd + 1) in the flash; for
        // example, index 4 types 3.
        var index = DisplayGameObjects.GetIndexInParent(btn.gameObject);
        if (index == 0)
        {
            DeletePasswd();
        }
        else
        {
            InputPasswd(index - 1);
        }
    }

    void DeletePasswd()
    {
        var currentString = displayText.text;
        if (currentString.Length > 0)
        {
            currentString = currentString.Substring(0, currentString.Length - 1);
            displayText.text = currentString;
        }
    }

    void InputPasswd(int index)
    {
        var currentString = displayText.text;
        // A leftover ERROR counts as empty, so the first digit replaces it, and input stops
        // growing at 6 characters.
        if (currentString == "ERROR") currentString = string.Empty;
        if (currentString.Length < 6)
        {
            currentString += index.ToString();
            displayText.text = currentString;
        }
    }

    void ReCreatePasswd()
    {
        // The integer Random.Range leaves out its maximum, so the code lies between 0 and 999998.
        _passwd = UnityEngine.Random.Range(0, 999999);
    }

    void ShowPasswdAnimation()
    {
        StartCoroutine(_ShowPasswdAnimation(_passwd));
    }

    IEnumerator _ShowPasswdAnimation(int passwd)
    {
        // A replay waits while the previous flash is still counting down, and is dropped if its
        // code has been replaced meanwhile.
        while (_passwdAnimationCount != 0)
            yield return null;
        if(passwd == _passwd)
        {
            // Short codes are padded to six digits, so 4217 becomes "004217" and flashes 0, 0, 4,
            // 2, 1, 7.
            string passwdString = passwd.ToString().PadLeft(6, '0');
            // The counter drops by one when each button's gray-then-white fade ends, so it reaches
            // zero only after all six flashes are done.
            _passwdAnimationCount = passwdString.Length;
            Debug.Log(passwdString);
            foreach (var item in passwdString)
            {
                int wd = int.Parse(item.ToString());
                // Each flash's 0.3 s fade ends before the next 0.4 s wait is over, so the flashes
                // never overlap.
                yield return new WaitForSeconds(_interval);
                var btn = buttonsParent.GetChild(wd + 1).GetComponent<Image>();
                btn.DOColor(Color.gray, 0.2f).OnComplete(() =>
                {
                    btn.DOColor(Color.white, 0.1f).OnComplete(() =>
                    {
                        _passwdAnimationCount--;
                    });
                });                
            }
        }
    }

    bool CheckPasswd()
    {
        // The comparison uses the padded string, so the player must type leading zeros: code 4217
        // needs "004217".
        if (_passwd.ToString().PadLeft(6, '0') == displayText.text)
        {
            return true;
        }
        return false;
    }

    void ShakeWindow()
    {
        // Shakes only along x, with strength 90, vibrato 20 and randomness 90, for 0.3 s.
        base.transform.DOShakePosition(0.3f, new Vector3(90f, 0f, 0f), 20, 90, false);
    }

    void FinishAnimation()
    {
        displayText.text = string.Empty;
        var anim = displayText.DOText("LOGIN SUCCESSFUL", 0.5f);
        _isFinished = true;
        // Input stays blocked until OnFinished has waited 1 s and closed the popup.
        BlockLayer.Show("BlockLayer2");
        StartCoroutine(OnFinished());
    }
    
    IEnumerator OnFinished()
    {
        doneParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        yield return new WaitForSeconds(1f);
        Close();
        BlockLayer.Remove();
    }

    protected override void OnClose()
    {
        base.OnClose();
        
    }
}
