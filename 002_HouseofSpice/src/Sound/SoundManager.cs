using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using House_of_Spice.Storage;
using System.Collections.Generic;
using System;

namespace House_of_Spice.Sound
{
    public class AudioManager
    {
        #region Declaration Section
        // Engine resources.
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        public SoundBank soundBank, soundBankGamePlay;
        // Currently active cues.
        private List<Cue3D> activeCues = new List<Cue3D>();

        // Cue pool.
        private Game game;
        private Stack<Cue3D> cuePool = new Stack<Cue3D>();

        // 3D state.
        public AudioListener Listener
        {
            get { return listener; }
        }
        private AudioListener listener = new AudioListener();
        private AudioEmitter emitter = new AudioEmitter();
        object lockObject;
        #endregion
        #region Init Data
        public AudioManager(Game game)
        {
            this.game = game;
            // Create the audio engine and load the bank.
            audioEngine = new AudioEngine("Content/SoundFX/Sound_FX.xgs");
            waveBank = new WaveBank(audioEngine, "Content/SoundFX/Wave Bank.xwb");
            soundBankGamePlay = new SoundBank(audioEngine, "Content/SoundFX/Game play.xsb");
            soundBank = new SoundBank(audioEngine, "Content/SoundFX/Menu.xsb");
            // create a 200 cue pool
            for (int i = 0; i < 200; i++)
                cuePool.Push(new Cue3D());

            // Initalise emitter.
            emitter.Forward = Vector3.Zero;
            emitter.Up = Vector3.Up;
            emitter.Velocity = Vector3.Zero;
            lockObject = new object();
        }
        #endregion
        #region CleanUp
        public void Dispose()
        {
            soundBankGamePlay.Dispose();
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
        }
        #endregion
        #region Update
        public void Update(GameTime gameTime)
        {
            int i = 0;
            while (i < activeCues.Count)
            {
                Cue3D cueX;
                lock (lockObject)
                {
                    cueX = activeCues[i];

                    if (cueX == null)
                    {
                        cueX = new Cue3D();
                        cuePool.Push(cueX);
                        activeCues.RemoveAt(i);
                        continue;
                    }
                    // Has the cue been disposed?
                    if (cueX.Cue.IsDisposed)
                    {
                        // Push to pool.
                        cuePool.Push(cueX);

                        // Remove from active list.
                        activeCues.RemoveAt(i);

                        // Stay at this index since we've edited the list.
                        continue;
                    }
                    if (cueX.Cue.IsStopped)
                    {
                        cueX.Cue.Dispose();
                        i++;
                        continue;
                    }
                    // Is the cue pending playback?
                    if (cueX.isPlay)
                    {
                        Apply3D(cueX);
                        cueX.Cue.Play();
                        cueX.isPlay = false;
                    }
                    i++;
                }
            }
            // Update audio engine.
            audioEngine.Update();
        }
        #endregion
        #region Play Sound
        public void PlayMenuSound(string cueName)
        {
            //Play a cue.
            if (StorageManager.myConfig.SoundEnable) soundBank.PlayCue(cueName);
        }
        public Cue GetCueMenuSound(string cueName)
        {
            return soundBank.GetCue(cueName);
        }
        public void Play2DCueGamePlay(string cueName)
        {
            //Play the cue 
            if (StorageManager.myConfig.SoundEnable) soundBankGamePlay.PlayCue(cueName);
        }
        public void Play3DCueCopy(string cueName, Vector3 position)
        {
            if (!StorageManager.myConfig.SoundEnable) return;
            //try to create cue3d from the pool.
            Cue3D cue3D;
            lock (lockObject)
            {
                if (cuePool.Count > 0)
                {
                    //Get the first cue in the list (should be the top one)
                    cue3D = cuePool.Pop();
                }
                else
                {
                    //If we have no cues in the pool to work with, create a new cue.
                    cue3D = new Cue3D();
                }
                if (cue3D == null)
                {
                    cue3D = new Cue3D();
                }
                //Get the cue from the sound bank.
                cue3D.Cue = soundBankGamePlay.GetCue(cueName);
                cue3D.position = position;
                cue3D.isPlay = true;
                activeCues.Add(cue3D);
            }
        }
        private void Apply3D(Cue3D cue3D)
        {
            emitter.Position = cue3D.position;
            cue3D.Cue.Apply3D(listener, emitter);
        }
        #endregion
    }
}
