/*
 * Particle system whose settings come entirely from a ParticleData record rather than from
 * constants. The constructor stores the game, the content manager and the record, then runs the
 * base Initialize and LoadContent. InitializeSettings copies each record field into
 * ParticleSettings. Along the way it turns the duration into a TimeSpan, the texture name into a
 * path under textures/Particle, and the gravity and colour components into vectors.
 */
using System;
using fernEngine.partical.ms.system;
using fernEngine.partical.ms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.camera;
using OSDaia.ShareData.Particle;

namespace House_of_Spice.GamePlay.Particle
{
    public class CustomEffect01:ParticleSystem
    {
        private ParticleData particleData;
  
        public CustomEffect01(Game game, ContentManager content, ParticleData particleData) 
        {
            this.game = game;
            this.content = content;
            // The record is stored before base.Initialize and base.LoadContent, so it is already
            // present whenever the base class calls InitializeSettings.
            this.particleData = particleData;
            
            base.Initialize();
            base.LoadContent();
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"textures/Particle/" + particleData.texture;

            settings.MaxParticles = particleData.max;

            // duration is read as seconds, so 1.5 becomes a Duration of 1.5 seconds.
            settings.Duration = TimeSpan.FromSeconds(particleData.duration);
            
            settings.DurationRandomness = particleData.durationRandom;

            settings.EmitterVelocitySensitivity = particleData.emitterVelocitySensitivity;
      
            settings.MinHorizontalVelocity = particleData.hMin;
            settings.MaxHorizontalVelocity = particleData.hMax;

            settings.MinVerticalVelocity = particleData.vMin;
            settings.MaxVerticalVelocity = particleData.vMax;

            settings.Gravity = new Microsoft.Xna.Framework.Vector3(particleData.gravityX, particleData.gravityY, particleData.gravityZ);

            settings.EndVelocity = particleData.endVelocity;

            settings.MinRotateSpeed = particleData.minRotate;
            settings.MaxRotateSpeed = particleData.maxRotate;

            settings.MinStartSize = particleData.minStartSize;
            settings.MaxStartSize = particleData.maxStartSize;
       
            settings.MinEndSize = particleData.minEndSize;
            settings.MaxEndSize = particleData.maxEndSize;

            // The start colour fills MinColor and the end colour fills MaxColor; Color(Vector4)
            // takes components from 0 to 1, so 1,0,0,1 gives 255,0,0,255.
            settings.MinColor = new Color(new Vector4(particleData.startColorR, particleData.startColorG, particleData.startColorB, particleData.startColorA));
            settings.MaxColor = new Color(new Vector4(particleData.endColorR, particleData.endColorG, particleData.endColorB, particleData.endColorA));
    
        }
    }
}
