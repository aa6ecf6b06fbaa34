/*
 * Reorders a pack list in place: packs whose Type matches each entry of the type array come first,
 * grouped in array order and keeping their original order within a group, and every remaining pack
 * follows in random order.
 */
using System.Collections.Generic;
using System.Linq;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.Main
{
    public class SortPackages
    {
        public static void SortPacks(List<Pack> list, string[] type)
        {
            var sortedPacks = new List<Pack>();
            
            // The loop runs one step past the last type, and that extra step handles the packs
            // that matched no type.
            for (var i = 0; i <= type.Count(); i++)
            {
                if (i < type.Count())
                {
                    sortedPacks.AddRange(list.Where(t => t.Type.Equals(type[i])));
                }
                else
                {
                    // Every pack matched a type, so nothing is left to shuffle; the matches are
                    // copied back after the loop.
                    if (sortedPacks.Count == list.Count)
                    {
                        list.Clear();
                        break;
                    }

                    foreach (var pack in sortedPacks)
                    {
                        list.Remove(pack);
                    }

                    for (var t = 0; t < list.Count; t++ )
                    {
                        var temp = list[t];
                        // This is a Fisher–Yates shuffle: Unity's integer Random.Range excludes
                        // its upper bound, so slot t swaps with a random slot from t to the end.
                        var index = Random.Range(t, list.Count);
                        list[t] = list[index];
                        list[index] = temp;
                    }

                    sortedPacks.AddRange(list);
                    list.Clear();
                }
            }
            list.AddRange(sortedPacks);
        }
    }
}
