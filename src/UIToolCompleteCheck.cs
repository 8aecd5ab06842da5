using UnityEngine;

/// <summary>
/// A level tool: knows whether it is done (the "OnComplete" message), whether it may be touched,
/// and whether it is used by a tap (clickTool) or by dragging.
/// </summary>
public class UIToolCompleteCheck : BaseTool
{
    public bool clickTool;
    public bool touchEnable = true;

    public bool Complete { get; private set; }

    void OnComplete()
    {
        Complete = true;
    }

    public void SetTouchEnable(bool enable)
    {
        touchEnable = enable;
    }

    // A tap tool is used by taps only, any other tool by dragging only.
    public bool CanUse(bool tap)
    {
        return touchEnable && !isLocked && tap == clickTool;
    }
}
