namespace OSDaia.ShareData.Particle
{
    /// <summary>
    /// The particle effects, found by name.
    /// </summary>
    public class ParticleDateCollector
    {
        public ParticleData[] particleData;
    }

    public class ParticleData
    {
        public string name;
        public string texture;      // textures/Particle/<texture>
        public int max;
        public float duration;      // s
        public float durationRandom;
        public float emitterVelocitySensitivity;
        public float hMin, hMax, vMin, vMax;
        public float gravityX, gravityY, gravityZ;
        public float endVelocity;
        public float minRotate, maxRotate;
        public float minStartSize, maxStartSize, minEndSize, maxEndSize;
        public float startColorR, startColorG, startColorB, startColorA;
        public float endColorR, endColorG, endColorB, endColorA;
    }

    // particle groups: loaded with the level data, not used by the game
    public class ParticleGroupDataCollector
    {
    }
}
