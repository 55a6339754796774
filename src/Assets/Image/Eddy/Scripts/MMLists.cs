/*
 * Shuffles a list in place with Unity's random generator, swapping each position with one at or
 * after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public static class MMLists
    {
        public static void Shuffle<T>(this IList<T> ts) {
      var count = ts.Count;
      var last = count - 1;
      for (var i = 0; i < last; ++i) {
        // The exclusive upper bound gives i to count-1, so an element can stay where it is.
        var rnd = UnityEngine.Random.Range(i, count);
        var tmp = ts[i];
        ts[i] = ts[rnd];
        ts[rnd] = tmp;
      }
    }
    }
