// Stands in for UnityEngine.Random: a seedable random source (EngineHost.Seed sets it for tests).
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random source = new System.Random();

        public static void InitState(int seed) { source = new System.Random(seed); }

        /// <summary>Float in [min, max] (both ends possible, as in Unity).</summary>
        public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }

        /// <summary>Int in [min, max) (max excluded, as in Unity); min when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }

        [Obsolete("Use Random.Range")]
        public static int RandomRange(int min, int max) { return Range(min, max); }

        [Obsolete("Use Random.Range")]
        public static float RandomRange(float min, float max) { return Range(min, max); }

        public static float value { get { return (float)source.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = source.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(source.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
