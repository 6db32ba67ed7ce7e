/*
 * Holds the state of one projectile: current and previous position, direction, lifetime and wall
 * flags, plus a particle trail emitter that follows curPos. Restart returns the flags and lifetime
 * to their spawn values. Update only advances the trail, and Draw is empty, so the loaded model is
 * not rendered by this class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.physics;
using fernEngine.utils;
using fernEngine.camera;
using fernEngine.partical.ms.system;
using fernEngine.partical.ms;

namespace House_of_Spice.GamePlay.Weapon
{
    public class SpiceBullet : FernModel
    {
        public Vector3 curPos;
        public Vector3 lastPos;
        public Vector3 direction;
        public float timeLife;
        public float distanceToMainWall = 0;
        public bool isAlive;
        public bool isDraw;
        public bool isNeverHitWall = false;
        private ParticleEmitter tailLongParticle;
        /// <summary>
        /// The bullet starts inactive and hidden with a lifetime of 5000. The trail emitter is
        /// created at the zero position.
        /// </summary>
        public SpiceBullet(Game game,ContentManager  gamePlayContent,ParticleSystem particleSystem)
            : base(game)
        {
            curPos = Vector3.Zero;
            lastPos = Vector3.Zero;
            direction = Vector3.Zero;
            model = gamePlayContent.Load<Model>("Models\\Anim\\Z_Ball_p1");
            InitCommonData();
            isAlive = false;
            isDraw = false;
            timeLife = 5000f;
            distanceToMainWall = 0f;
            isNeverHitWall = false;
            tailLongParticle = new ParticleEmitter(particleSystem, 15f,curPos);
        }
        /// <summary>
        /// Resets the same values the constructor sets. curPos, lastPos and direction keep their
        /// previous values, so they must be assigned again before the bullet is reused.
        /// </summary>
        public void Restart()
        {
            isAlive = false;
            isDraw = false;
            timeLife = 5000f;
            distanceToMainWall = 0f;
            isNeverHitWall = false;
        }
        public override void Update(Camera camera, GameTime gameTime)
        {
            // curPos is passed by reference, so the trail follows the bullet only if curPos is
            // moved before this call.
            tailLongParticle.Update(gameTime,ref curPos);
        }
        public override void Draw(Camera camera)
        {
        }
    }
}
