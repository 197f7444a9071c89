/*
 * Generates one random stop index per reel into a shared array that is rewritten on each Update
 * call. The type chosen in the constructor selects Unity's Random or a RandomMT instance. Any
 * other value falls back to Unity.
 */
using System;
using Jaltalor;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DordaVik {
    /// <summary>
    /// Random Symbol Generator
    /// </summary>
    public class RNG
    {
        private int[] indexes;
        private RNGType type;
        private Action machineAction;
        private ReelData[] reels;
        private RandomMT rn;


        public RNG(RNGType type, ReelData[] reels)
        {
            indexes = new int[reels.Length];
            this.type = type;
            this.reels = reels;

            switch (type)
            {
                case RNGType.Unity:
                    this.machineAction = doUnity;
                    break;
                case RNGType.MersenneTwister:
                    this.rn = new RandomMT();
                    this.machineAction = doMt;
                    break;
                default:
                    this.machineAction = doUnity;
                    break;
            }
        }

        public void Update()
        {
            machineAction();
        }

        /// <summary>
        /// Get random symbols (for each reel)
        /// </summary>
        public int[] GetRandSymbols()
        {
            // Returns the internal array itself, so callers see it change on each Update and must
            // copy the values they need.
            return indexes;
        }


        #region private

        private int temp = 0;

        private void doUnity()
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                // The integer Random.Range excludes its maximum, so each index lies between 0 and
                // reels[i].Length - 1.
                temp = Random.Range(0,reels[i].Length);    
                indexes[i] = temp;
            }
        }

        private void doMt()
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                temp = rn.RandomRange(0,(reels[i].Length) - 1);    
                indexes[i] = temp;
            }
        }
        #endregion
    }
}
