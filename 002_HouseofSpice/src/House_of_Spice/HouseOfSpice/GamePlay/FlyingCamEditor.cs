using Microsoft.Xna.Framework;
using House_of_Spice.cam;
using House_of_Spice.GamePlay.Data;
using OSDaia.ShareData.Level;

namespace House_of_Spice.GamePlay
{
    /// <summary>
    /// Flies the camera along the level's path (DataManager.flyingCamDataCollector).
    /// </summary>
    public class FlyingCamEditor
    {
        public static float totalTime;  // length of the path in ms

        private myCamera camera;
        private FlyingCamData[] camList;
        private float curTime;

        public FlyingCamEditor(Game game, myCamera camera)
        {
            this.camera = camera;
            camList = DataManager.flyingCamDataCollector.flyingCamList;
            totalTime = 0;
            for (int i = 1; i < camList.Length; i++)
                totalTime += camList[i].time;
            Restart();
        }

        public void Restart()
        {
            curTime = 0;
            camera.camVelocity = Vector3.Zero;
            camera.SetView(camList[0].position, camList[0].target);
        }

        public void Update(GameTime gameTime)
        {
            int elapsed = gameTime.ElapsedGameTime.Milliseconds;
            curTime += elapsed;

            // find the stretch (i - 1 -> i) that holds curTime
            float t = curTime;
            int i = 1;
            while (i < camList.Length - 1 && t > camList[i].time)
            {
                t -= camList[i].time;
                i++;
            }
            float amount = camList[i].time > 0 ? MathHelper.Clamp(t / camList[i].time, 0, 1) : 1;

            Vector3 oldPos = camera.cameraPosition;
            if (camList[i].movingCamType == MovingCamType.smooth)
            {
                // Catmull-Rom through the neighbours (ends repeat)
                FlyingCamData p0 = camList[i > 1 ? i - 2 : 0], p3 = camList[i < camList.Length - 1 ? i + 1 : i];
                camera.SetView(Vector3.CatmullRom(p0.position, camList[i - 1].position, camList[i].position, p3.position, amount),
                    Vector3.CatmullRom(p0.target, camList[i - 1].target, camList[i].target, p3.target, amount));
            }
            else
            {
                camera.SetView(Vector3.Lerp(camList[i - 1].position, camList[i].position, amount),
                    Vector3.Lerp(camList[i - 1].target, camList[i].target, amount));
            }
            if (elapsed > 0)
                camera.camVelocity = (camera.cameraPosition - oldPos) * (1000f / elapsed);
        }
    }
}
