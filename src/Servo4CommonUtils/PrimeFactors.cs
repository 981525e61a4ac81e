/*
 * Reduces a ratio of two integers by cancelling the prime factors they share.
 * GetReducedPrimeFactors factors both numbers with GetPrimeFactors, pairs each prime of the first
 * with one unused equal prime of the second, and multiplies what remains unpaired on each side.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion using directives

namespace Servo4CommonUtils
{
    /// <summary>
    /// Common Utility functions are present here for Mechanics,Parameter Manager,Interface Manager
    /// </summary>
    public class PrimeFactors
    {
        /// <summary>
        /// Returns an int[] {numerator, denominator}, typed as IEnumerable. For 12 and 18 the
        /// factors are [2,2,3] and [2,3,3]: the first 2 pairs with index 0, the second 2 finds no
        /// free 2, and the 3 pairs with index 1, giving {2, 3}.
        /// </summary>
        public System.Collections.IEnumerable GetReducedPrimeFactors(int factor1, int factor2)
        {
            bool foundFlag = false;
            int numerator = 1;
            int denominator = 1;

            int[] factor1Decomposition = GetPrimeFactors(factor1);
            int[] factor2Decomposition = GetPrimeFactors(factor2);

            // Holds the indexes of second-list primes already paired, so each copy cancels at most
            // once and repeated primes count by multiplicity.
            IList<int> foundFactorsIndexes = new List<int>();

            for (int i = 0; i < factor1Decomposition.Length; ++i)
            {
                for (int j = 0; j < factor2Decomposition.Length; ++j)
                {
                    if(! foundFactorsIndexes.Contains(j))
                        {
                     if (factor1Decomposition[i] == factor2Decomposition[j])
                     {
                          foundFlag = true;
                            foundFactorsIndexes.Add(j);
                            break;
                        }
                    }
                }
                if (!foundFlag)
                {
                    numerator = numerator * factor1Decomposition[i];
                }
                foundFlag = false;
            }
            for (int j = 0; j < factor2Decomposition.Length; ++j)
            {
                if (!foundFactorsIndexes.Contains(j))
                {
                    denominator = denominator * factor2Decomposition[j];
                }
            }
            return new int[] { numerator, denominator };

        }

        /// <summary>
        /// Helper for GetReducedFactors.
        /// </summary>
        /// <param name="num"> A number whose prime factorization is to be calculated.</param>
        /// <returns>An array containing the prime factors of num.</returns>
        private int[] GetPrimeFactors(int num)
        {
            System.Collections.ArrayList primes = new System.Collections.ArrayList();

            // The zero check stops an endless loop, since 0 % 2 is 0. Zero and one both return an
            // empty list, which counts as 1 in the products.
            while (num != 0 && num % 2 == 0)
            {
                primes.Add(2);
                num /= 2;
            }
                          
            // Check only odd numbers.
            int checkprime = 3;

            // Trial division by odd candidates. After a hit the same candidate is tried again, so
            // 9 gives 3, 3; the loop ends once the candidate exceeds the shrinking num.
            while (checkprime <= num)
            {
                if ( num % checkprime == 0)
                {
                    primes.Add(checkprime);
                    num /= checkprime;
                }
                else
                    checkprime += 2;
            }

            return (int[])primes.ToArray(typeof(int));
        
        }

    }

}
