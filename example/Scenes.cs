using UnityEngine;

namespace Example
{
    // The scenes and shared prefabs the host can build; each scene's builder adds its line here.
    public static class Scenes
    {
        public static void Register()
        {
            Prefabs.Register();
            CarGame.Register();
            Level1Scene.Register();
            Level2Scene.Register();
            Level3Scene.Register();
            Level4Scene.Register();
            Level5Scene.Register();
            FinishPage.Register();
            Extras.Register();
        }
    }
}
