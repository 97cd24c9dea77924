/*
 * Holds small float helpers: tolerance comparison, random picks, linear remapping, and a
 * serialisable interval with inclusive or exclusive bounds that can test and sample numbers.
 */
using System;

using UnityEngine;

namespace Zenvarex.Helpers
{
    public static class MathZenvarex
    {
        public const float UnityVelocityEpsilon = 1e-3f;

        /// <summary>
        /// Method for value comparison
        /// </summary>
        /// <returns><c>true</c> if <paramref name="a"/> and <paramref name="b"/> are equal, <c>false</c> otherwise</returns>
        public static bool Approximately(float a, float b)
        {
            // Example: 0.0005 vs 0 is approximately equal, but 0.002 vs 0 is not.
            return Mathf.Abs(a - b) < UnityVelocityEpsilon;
        }

        /// <summary>
        /// Method for acquiring randomly chosen value from given array
        /// </summary>
        /// <returns>Randomly chosen value</returns>
        public static T GetRandomFromArray<T>(this T[] choices)
        {
            // The integer Random.Range excludes its maximum, so indices span 0 to Length-1. An
            // empty array has no valid index.
            return choices[UnityEngine.Random.Range(0, choices.Length)];
        }

        public static float Map(float x, float fromMin, float fromMax, float toMin, float toMax)
        {
            // This is a linear remap. Example: Map(5, 0, 10, 0, 100) returns 50. Equal fromMin and
            // fromMax divide by zero.
            return (x - fromMin) * (toMax - toMin) / (fromMax - fromMin) + toMin;
        }

        [Serializable]
        public struct Range
        {
            /// <summary>
            /// Both bounds are infinite and inclusive, so every finite number passes
            /// IsNumberInRange.
            /// </summary>
            public static Range Infinite = new Range(float.NegativeInfinity, float.PositiveInfinity, true, true);

            public float max;
            public bool isMaxInclusive;
            public float min;
            public bool isMinInclusive;

            public Range(float min, float max, bool isMinInclusive = true, bool isMaxInclusive = true)
            {
                this.min = min;
                this.isMinInclusive = isMinInclusive;
                this.max = max;
                this.isMaxInclusive = isMaxInclusive;
            }

            public bool IsNumberInRange(float number)
            {
                bool minimalCheck = isMinInclusive ? number >= min : number > min;
                bool maximalCheck = isMaxInclusive ? number <= max : number < max;

                return minimalCheck && maximalCheck;
            }

            public float RandomFloat()
            {
                // The float Random.Range includes both ends, so exclusive bounds are nudged inward
                // by Mathf.Epsilon.
                return UnityEngine.Random.Range(isMinInclusive ? min : min + Mathf.Epsilon,
                    isMaxInclusive ? max : max - Mathf.Epsilon);
            }

            public int RandomInt()
            {
                // Ceiling gives the smallest integer not below each bound.
                int minimal = Mathf.CeilToInt(min);
                int maximal = Mathf.CeilToInt(max);

                // Example: an exclusive min of 2 gives ceiling 2, which is bumped to 3 so 2 is
                // never returned.
                if (!isMinInclusive && minimal == min) minimal += 1;
                // The integer Random.Range excludes its maximum, so an integral inclusive max is
                // raised by one. Example: max 4 becomes 5, and 4 can then be returned. A
                // fractional max like 4.5 already rounds up to 5.
                if (isMaxInclusive && maximal == max) maximal += 1;

                return UnityEngine.Random.Range(minimal, maximal);
            }
        }
    }
}
