/*
 * Draws random integers from one shared RNGCryptoServiceProvider, with every draw made under a
 * static lock object held through Lock.
 */
namespace Syrobex.iSudoku.Utilities {
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// A helper RNG class that can get random integer.
    /// </summary>
    internal sealed class RandomHelper
    {
        private RandomHelper() { }

        private static object _lock = new object();
        private static RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();

        // Get random number giving min and max value of the random number
        public static int GetRandomNumber(int min, int max) {
            // The range includes min and excludes max: for min 1 and max 10, GetRandomNumber(9)
            // gives 0 to 8, and adding 1 gives 1 to 9.
            return GetRandomNumber(max - min) + min;
        }

        /// <summary>
        /// Get a random number with the random number being less than the
        /// param, max.
        /// </summary>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int GetRandomNumber(int max) {
            using (Lock lck = new Lock(_lock)) {
                // Guarantee that only one instance is used to get random
                // numbers
                byte[] rand = new byte[4];
                _rng.GetBytes(rand);
                // Four random bytes read as a uint are reduced modulo max, giving 0 to max - 1; a
                // max of 0 makes the modulo throw DivideByZeroException.
                return (int)(BitConverter.ToUInt32(rand, 0) % (uint)max);
            }
        }
    }
}
