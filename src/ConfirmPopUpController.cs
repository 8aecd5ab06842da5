using System;
using UnityEngine.UI;

/// <summary>
/// A question with Yes and No buttons (OnYes, OnNo); the answer is handed on when the popup has closed.
/// </summary>
public class ConfirmPopUpController : BasePopUp
{
    public Text txtInfo;

    Action<bool> onAnswer;
    bool answer;

    public static ConfirmPopUpController CreateRestart()
    {
        return BasePopUp.Show<ConfirmPopUpController>("RestartPopup");
    }

    public static ConfirmPopUpController CreateAlert()
    {
        return BasePopUp.Show<ConfirmPopUpController>("AlertPopup");
    }

    public void Show(string msg, Action<bool> onAnswer)
    {
        txtInfo.text = msg;
        this.onAnswer = onAnswer;
    }

    public void OnYes()
    {
        answer = true;
        Close();
    }

    public void OnNo()
    {
        answer = false;
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        onAnswer(answer);
    }
}
