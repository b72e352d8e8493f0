/*
 * Keeps a singleton Bloom filter of forbidden words, built in InitLogic from a fixed list stored
 * in lower case. IsIllegalWord lowercases its input before the lookup, so matching ignores case
 * but must match the whole string, not a part of it. A false result is certain, while a true
 * result can be a false positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelbeRix;
using UnityEngine;

    // 读取非法词库
    public class IllegalCharFilter : LogicSingleton<IllegalCharFilter>
    {

        private BloomFilter _bloomFilter;

        public override void InitLogic()
        {
            base.InitLogic();
            List<string> filterlist = new List<string>()
            {
              "Fuck",
              "Shit",
              "Asshole",
              " ",
            };

            // The filter is sized from the word count, so every word must be in the list before it
            // is built.
            _bloomFilter = new BloomFilter(filterlist.Count);
            foreach (var word in filterlist)
            {
              _bloomFilter.Add(word.ToLower());
            }
        }

        public bool IsIllegalWord(string word)
        {
            // A null word makes ToLower throw.
            return _bloomFilter.JudgeIllegal(word.ToLower());
        }

        // 0.1%-->10%。重要影响因素:每个元素必须的计算量、每个元素要占的空间
        // 增加hash次数可以降低误识别率, 但会减少数组的可用位数
        public class BloomFilter
        {
            private BitArray _bitArray;
            // 总词数
            private int _wordSize;
            // 取hash的范围
            private int _bitArraySize;
            // hash次数
            private int _hashNum;
            /// <summary>
            /// Target false-positive rate used to size the bit array.
            /// </summary>
            private float _wrongRate = 0.00001f;

            public BloomFilter(int wordSize)
            {
                _wordSize = wordSize;
                // Standard Bloom sizing m = -n ln p / (ln 2)^2. For the 4 listed words: -4 *
                // ln(0.00001) = 46.05, and 46.05 / 0.4805 = 95.8, truncated to 95 bits.
                _bitArraySize = (int) ((-wordSize * Mathf.Log(_wrongRate)) /
                                       Mathf.Pow(Mathf.Log(2), 2));
                // The division is done in integers before the multiplication. For 95 bits and 4
                // words: 95 / 4 = 23, and 23 * 0.693 = 15.9, truncated to 15 probes.
                _hashNum = (int) (_bitArraySize / wordSize * Mathf.Log(2));

                _bitArray = new BitArray(_bitArraySize, false);
            }

            public void Add(string word)
            {
                // Seeding with the string's hash makes the probe positions depend only on the
                // word. The same word therefore sets and later tests the same bits, though two
                // probes may land on the same bit.
                System.Random rand = new System.Random(word.GetHashCode()); // random with a seed

                for (int i = 0; i < _hashNum; i++)
                {
                    _bitArray[rand.Next(_bitArraySize)] = true;
                }
            }

            public bool JudgeIllegal(string word)
            {
                System.Random rand = new System.Random(word.GetHashCode()); // random with a seed

                for (int i = 0; i < _hashNum; i++)
                {
                    // One unset bit proves the word was never added.
                    if( !_bitArray[rand.Next(_bitArraySize)] )
                    {
                        return false;
                    }
                }

                return true;
            }
        }

    }
