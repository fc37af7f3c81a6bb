// Stand-in for UnityEngine.ParticleSystem: only the main module's duration (Unity's default 5 seconds); nothing is emitted.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float mainDuration = 5f;

        /// <summary>As in Unity, a handle onto the system: `var m = ps.main; m.duration = 2f;` writes through.</summary>
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.mainDuration; set => system.mainDuration = value; }
        }
    }
}
