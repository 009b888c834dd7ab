/*
 * Builds ordered arrangements lazily: Perm takes each element in turn, recurses on the others with
 * one slot fewer, and uses Before to put the taken element in front.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
   public static class CombiClass
   {
      public static IEnumerable<IEnumerable<T>> Perm<T>(this IEnumerable<T> items, int? k = null)
      {
         // With no k, every element is used. For example {1,2,3} yields 123, 132, 213, 231, 312,
         // 321. When k reaches 0, one empty sequence is yielded, which ends the recursion.
         k = k ?? items.Count();
         switch(k)
         {
            case 0:
               yield return Enumerable.Empty<T>();
               break;
            default:
               int i = 0;
               foreach(var item in items)
               {
                  var left = items.Where((_, index) => i != index);
                  foreach(var perm in left.Perm(k - 1))
                     yield return perm.Before(item);
                  i++;
               }
               break;
         }
      }
   
      public static IEnumerable<T> Before<T>(this IEnumerable<T> items, T first)
      {
         yield return first;
         foreach(var item in items)
            yield return item;
      }
   }

}
