/*
 * Xorshift random number generator with 128 bits of state held in four uints. Only w comes from
 * the seed, and the parameterless constructor seeds from the current clock ticks. GetRand drops
 * low decimal digits from the next number, then takes it modulo max.
 */
using UnityEngine;
using System;

namespace Dralavel
{
    public class Xorshift
    {
        private uint x;
        private uint y;
        private uint z;
        private uint w;

        public Xorshift() : this((uint)System.DateTime.Now.Ticks)
        {
        }

        public Xorshift(uint seed)
        {
            x = 123456789;
            y = 362436069;
            z = 521288629;
            w = seed;
        }

        /// <summary>
        /// 0以上の乱数を生成する
        /// </summary>
        public uint Next()
        {
            var t = x ^ (x << 11);
            // Shifts the state words down one place; the new w mixes the old w with the old x.
            x = y; y = z; z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));

            return w;
        }

        /// <summary>
        /// 0以上の値を返す。
        /// </summary>
        public int GetRand(int max, int randomId = 1)
        {
            // randomId 1 keeps all digits, and values below 1 are treated the same. For example,
            // randomId 3 drops two digits: 123456 becomes 1234, and with max 10 that gives 4.
            int id = randomId - 1;
            if (id < 0)
            {
                id = 0;
            }

            uint num = Next();
            uint upperDigits = GetDigit(num, id);

            return (int)(upperDigits % (uint)max);
        }

        /// <summary>
        /// digitNum桁目から上の値を返す
        /// </summary>
        private uint GetDigit(uint num, int digitNum)
        {
            if (digitNum <= 0)
            {
                return num;
            }

            // Divides by 10 once per step of digitNum.
            return GetDigit(num / 10, digitNum - 1);
        }
    }
}
