// Stand-in for UnityEngine.Renderer: holds the shared material the game swaps; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }
}
