/*
 * Plays the gift splash and confetti particle systems with a particle cap clamped to a fixed
 * range. Start looks both systems up by scene object name, so the play methods work only after
 * Start has run and both objects exist.
 */
using UnityEngine;

namespace Lanlemex
{
    public class ParticleManager : ManagerBase<ParticleManager>
    {
        #region Gift Particle Emission

        private ParticleSystem _confetti;
        private ParticleSystem _splash;
        public readonly int MIN_VAL;
        public readonly int MAX_VAL = 5000;

        private void Start()
        {
            _confetti = GameObject.Find("GiftConfetti").transform.GetComponent<ParticleSystem>();
            _splash = GameObject.Find("GiftSplash").transform.GetComponent<ParticleSystem>();
        }

        public void splashParticle(int count)
        {
            var _main = _splash.main;
            _main.maxParticles = _adjustParticleCount(count);
            _splash.Play();
        }

        public void confettiParticle(int count)
        {
            var _main = _confetti.main;
            _main.maxParticles = _adjustParticleCount(count);
            _confetti.Play();
        }

        /// <summary>
        /// MIN_VAL is never assigned and stays 0, so for example 7000 becomes 5000 and -3 becomes
        /// 0.
        /// </summary>
        private int _adjustParticleCount(int val)
        {
            val = Mathf.Min(val, MAX_VAL);
            val = Mathf.Max(val, MIN_VAL);

            return val;
        }

        #endregion
    }
}
