// Stands in for UnityEngine.ParticleSystem: play state and colour only, nothing is emitted.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;

        [Obsolete("Use main.startColor")]
        public Color startColor { get; set; } = Color.white;

        [Obsolete("Use emission.enabled")]
        public bool enableEmission { get; set; } = true;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
