/*
 * Computes floor square roots of unsigned integers using only shifts and subtraction.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class Util : MonoBehaviour
    {
        /// <summary>
        /// 整数开平方（向下取整）
        /// </summary>
        public static uint SqrtInt(uint val)
        {
            uint remainder = 0;
            uint root = 0;
            // Each of the 16 rounds brings down the next two top bits of val and tries to append a
            // 1 bit to root; for example, 10 gives 3.
            for (int i = 0; i < 16; i++)
            {
                root <<= 1;
                remainder = (remainder << 2) | (val >> 30);
                val <<= 2;
                uint trial = (root << 1) + 1;
                if (trial <= remainder)
                {
                    remainder -= trial;
                    root++;
                }
            }
            return root;
        }
    }
}
