using Level6;
using UnityEngine;
using static Example.Build;

namespace Example
{
    // The finish page: the closing story (a tap on the subtitle skips a line, SkipBtn skips all),
    // then the game is done and goes back to the map.
    public static class FinishPage
    {
        public static void Register()
        {
            Host.RegisterScene("FinishPage", Scene);
        }

        static void Scene()
        {
            Obj<ParticleSystem>("leveldone");
            var canvas = Canvas();
            var view = Obj<FinishGameViewController>("GameView");
            var story = view.story = Story<Level6Story>("Story", view.gameObject, Subtitle(canvas));
            Button("SkipBtn", story.gameObject, 7, 4, story.SkipAll);
            story.gameObject.SetActive(false);
            Obj<FinishPageManager>("FinishPageManager");
        }
    }
}
