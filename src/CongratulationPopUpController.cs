/// <summary>
/// A message with one OK button (wired to OnYes), answering true.
/// </summary>
public class CongratulationPopUpController : ConfirmPopUpController
{
    public static CongratulationPopUpController Create()
    {
        return BasePopUp.Show<CongratulationPopUpController>("CongratulationPopup");
    }
}
