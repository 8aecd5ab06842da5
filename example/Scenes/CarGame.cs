using Bone2D;
using UnityEngine;
using static Example.Build;

namespace Example
{
    // The car-drive game. Nothing in this code opens it, so the scene does what its missing caller
    // would: starts the game and reports the finish.
    // Blocks come down the road in the lanes x = -2..1; the car (1.9 wide, home at x = 0) meets
    // three of those four lanes and is safe from x = 2.4 on.
    public static class CarGame
    {
        public static void Register()
        {
            Host.RegisterScene("CarGame", Scene);
        }

        static void Scene()
        {
            var canvas = Canvas();
            var game = Obj<CarGameController>("CarGame");
            var root = game.gameObject;

            var pool = Obj("BlockPool", root, 0, 8);
            for (int i = 1; i <= 6; i++)
            {
                var block = Sprite("Block" + i, pool, 0, 0, "Block").gameObject;
                block.tag = "CarBlock";
                Box(block, 0.9f, 0.9f);
            }

            var road = Obj<BgMove>("BGMove", root);
            road.speed = 4;
            Sprite("Road1", road.gameObject, 0, 0, "Road");
            Sprite("Road2", road.gameObject, 0, 11, "Road");

            var car = Obj<DriveCar>("Car", root, 0, -3);
            car.force = 2;
            car.drivingSound = "Sound/car_drive";
            car.crashSound = "Sound/car_crash";
            car.gameObject.AddComponent<Rigidbody2D>();
            Box(car.gameObject, 1.9f, 1);
            var body = Sprite("Body", car.gameObject, 0, 0, "Car").gameObject.AddComponent<DisplaySpriteFrames>();
            body.frames = new[] { Resources.Load<Sprite>("Car"), Resources.Load<Sprite>("CarBroken") };

            var light = Sprite("light", root, 5, 2, "Light").gameObject.AddComponent<Armature>();
            light.animNames = new[] { "standby", "countdown" };
            light.clipLengths = new[] { 1f, 3f };
            Sprite("bang", root, 0, 0, "Bang").color = Color.clear;

            var pad = Obj<CarDriveConrolPad>("CarPad", canvas);
            Ui<UITouchScale>("Left", pad.gameObject, -6, -4);
            Ui<UITouchScale>("Right", pad.gameObject, 6, -4);
            game.controlPad = pad;

            var progress = Obj<ProgressIndicator>("Progress", canvas, 0, 5);
            progress.bar = Ui("Bar", progress.gameObject);
            progress.bar.gameObject.SetActive(false);
            progress.label = Text("Label", progress.gameObject);

            game.OnGameFinish = () => Debug.Log("car game finished");
            game.StartGame();
        }
    }
}
