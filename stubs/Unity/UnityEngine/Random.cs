// Stand-in for UnityEngine.Random: one seedable generator (StandIn.Reset seeds it; InitState reseeds it).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The fixed start seed makes runs repeat, while Unity seeds its generator differently at
        /// each start.
        /// </summary>
        static System.Random generator = new System.Random(12345);

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static float value => (float)generator.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
    }
}
