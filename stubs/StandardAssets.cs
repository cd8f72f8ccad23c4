// Stand-in for the Standard Assets particle multiplier script that the explosion reads.
namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : UnityEngine.MonoBehaviour
    {
        public float multiplier = 1f;
    }
}
