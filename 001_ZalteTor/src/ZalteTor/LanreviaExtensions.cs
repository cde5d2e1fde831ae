/*
 * Extension helpers that copy a slice of an array and turn Unix timestamps into DateTime values,
 * with fallback dates for some years and for out-of-range input.
 */
using System;
namespace ZalteTor 
{
    public static class LanreviaExtensions
    {
        /// <summary>
        /// Copies length elements starting at index into a new array; Array.Copy throws if the
        /// range runs past the end of data.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// Adds epoch seconds to 1970-01-01, giving Kind Unspecified. Results in 1970, 1990 or
        /// 2030, and values that overflow DateTime, return 1975-01-01, so epoch 0 yields
        /// 1975-01-01.
        /// </summary>
        public static DateTime EpochToDateTime(this long epoch)
        {
            if (String.IsNullOrEmpty(epoch.ToString()))
            {
                return new DateTime(1975, 1, 1);
            }
            try
            {
                DateTime result = DateTime.Parse("1/1/1970").AddSeconds(epoch);
                if (result.Year == 1970 || result.Year == 2030 || result.Year ==1990)
                {
                    return new DateTime(1975, 1, 1);
                }
                else
                {
                    return result;
                }
            }
            catch
            {
                return new DateTime(1975, 1, 1);
            }
        }
        /// <summary>
        /// Same conversion for milliseconds, but the fallback is the current UTC time plus two
        /// hours.
        /// </summary>
        public static DateTime EpochMilisecondsToDateTime(this long epoch)
        {
            if (String.IsNullOrEmpty(epoch.ToString()))
            {
                return new DateTime(1975, 1, 1);
            }
            try
            {
                DateTime result = DateTime.Parse("1/1/1970").AddMilliseconds(epoch);
                if (result.Year == 1970 || result.Year == 2030 || result.Year == 1990)
                {
                    return DateTime.UtcNow.AddHours(2);
                }
                else
                {
                    return result;
                }
            }
            catch
            {
                return DateTime.UtcNow.AddHours(2);
            }
        }
    }
}
