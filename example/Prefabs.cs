using UnityEngine;
using static Example.Build;

namespace Example
{
    // The prefabs that several scenes load, under their Resources names.
    public static class Prefabs
    {
        public static void Register()
        {
            Host.RegisterPrefab("BlockLayer2", () => Ui("BlockLayer2").gameObject);
            Host.RegisterPrefab("RestartPopup", () => Confirm<ConfirmPopUpController>("RestartPopup", true));
            Host.RegisterPrefab("AlertPopup", () => Confirm<ConfirmPopUpController>("AlertPopup", true));
            Host.RegisterPrefab("CongratulationPopup", () => Confirm<CongratulationPopUpController>("CongratulationPopup", false));
            Host.RegisterPrefab("PresentPopup", Present);
            Host.RegisterPrefab("StarAnimImage", () => Sprite("StarAnimImage").gameObject);
            Host.RegisterPrefab("MagicParticle", () => Obj<ParticleSystem>("MagicParticle").gameObject);
        }

        // The present offered after a level, with a button that closes it.
        static GameObject Present()
        {
            var popup = Ui<PresentPopupController>("PresentPopup");
            popup.present = Ui("Present", popup.gameObject);
            Button("Close", popup.gameObject, 3, 3, popup.Close);
            return popup.gameObject;
        }

        // A question with Yes and No buttons, or a message with one OK button.
        static GameObject Confirm<T>(string name, bool question) where T : ConfirmPopUpController
        {
            var root = Ui(name).gameObject;
            var popup = root.AddComponent<T>();
            popup.txtInfo = Text("Info", root, 0, 1);
            Button(question ? "Yes" : "OK", root, question ? -2 : 0, -2, popup.OnYes);
            if (question)
                Button("No", root, 2, -2, popup.OnNo);
            return root;
        }
    }
}
