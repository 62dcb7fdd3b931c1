/*
 * Averages a run of floats from a read-only collection, either as signed values or as magnitudes.
 * The one-argument forms cover the whole collection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Abi_2_Library.Visualizer
{
    public class VisualizationDataAnalyzer
    {
        public static float Average(ReadOnlyCollection<float> nums)
        {
            return Average(nums, 0, nums.Count);
        }

        public static float Average(ReadOnlyCollection<float> nums, int start, int length)
        {
            // An empty range returns 0 instead of dividing by zero.
            if (length == 0)
            {
                return 0;
            }

            float result = 0;
            // Sums indices start through start+length-1. All of them must lie inside the
            // collection, or the indexer throws.
            for (int x = start; x < start + length; x++)
            {
                result += nums[x];
            }

            return result / length;
        }

        public static float AverageByAbs(ReadOnlyCollection<float> nums)
        {
            return AverageByAbs(nums, 0, nums.Count);
        }

        public static float AverageByAbs(ReadOnlyCollection<float> nums, int start, int length)
        {
            if (length == 0)
            {
                return 0;
            }

            float result = 0;
            // Sums magnitudes: 3, -1, 4 gives 8/3, about 2.67, where Average gives 2.
            for (int x = start; x < start + length; x++)
            {
                result += Math.Abs(nums[x]);
            }

            return result / length;
        }
    }
}
