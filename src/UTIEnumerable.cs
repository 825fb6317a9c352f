using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/**
 * Extensions for the IEnumerable type.
 */
public static class UTIEnumerable
{
    /// <summary>
    /// Calls the action function for every element in the enumerable.
    /// </summary>
    /// <typeparam name='T'>
    /// T is a generic type that is limited to be a class
    /// </typeparam>
    /// <param name='enumerable'>
    /// The IEnumerable which elements to work on. 
    /// </param>
    /// <param name='action'>
    /// Action.
    /// </param>
    public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action) where T : class
    {
        // The action runs once per element in enumeration order; a null enumerable or action
        // throws.
        foreach (T t in enumerable)
        {
            action(t);
        }
    }
}
