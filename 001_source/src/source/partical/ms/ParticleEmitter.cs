using Microsoft.Xna.Framework;
using fernEngine.partical.ms.system;

namespace fernEngine.partical.ms
{
    /// <summary>
    /// Leaves particles along a moving point's path at a steady rate.
    /// </summary>
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            timeBetweenParticles = 1.0f / particlesPerSecond;
            previousPosition = initialPosition;
        }

        public void Update(GameTime gameTime, ref Vector3 newPosition)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (elapsedTime > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / elapsedTime;

                // time not spent on a particle last frame counts for this one
                float timeToSpend = timeLeftOver + elapsedTime;
                float particleTime = -timeLeftOver;
                while (timeToSpend > timeBetweenParticles)
                {
                    particleTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // where the point was when this particle left it
                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, particleTime / elapsedTime);
                    particleSystem.AddParticle(position, velocity);
                }
                timeLeftOver = timeToSpend;
            }
            previousPosition = newPosition;
        }
    }
}
