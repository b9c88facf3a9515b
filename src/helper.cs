/*
 * Provides static helpers for number formatting, linear lookups in arrays, growing and shrinking
 * arrays by one element, quitting and toggling pause.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public static class helper
{
    public static string commaNumber(int number)
    {
        // The "n0" format inserts the current culture's group separator and drops decimals.
        return number.ToString("n0");  // -> 1,234,567
    }

    public static bool inArray(string[] arr, string needle)
    {
        for(int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == needle) return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first matching index, or -1, which GetPhase16Team uses as "not found".
    /// </summary>
    public static int inArray(int[] arr, int needle)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == needle) return i;
        }

        return -1;
    }

    /// <summary>
    /// Compares references, so only the same Shoes object matches; the found element itself is
    /// returned, or null.
    /// </summary>
    public static Shoes inArray(Shoes[] arr, Shoes needle)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == needle) return arr[i];
        }

        return null;
    }

    public static bool inArray(Transform[] arr, Transform needle)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == needle) return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a new array one element longer and returns it, leaving the caller's array unchanged,
    /// so the result must be assigned back. arr must not be null.
    /// </summary>
    public static T[] AddItemToArray<T>(T[] arr, T item)
    {
        T[] array = arr;

        arr = new T[array.Length + 1];

        for (int i = 0; i < array.Length; i++)
        {
            arr[i] = array[i];
        }

        arr[arr.Length - 1] = item;

        return arr;
    }

    public static int[] AddItemToArray(int[] arr, int item)
    {
        int[] array = arr;

        arr = new int[array.Length + 1];

        for (int i = 0; i < array.Length; i++)
        {
            arr[i] = array[i];
        }

        arr[arr.Length - 1] = item;

        return arr;
    }

    /// <summary>
    /// Shifts later elements down over index and then shrinks the array by one; index is expected
    /// within 0..Length-1.
    /// </summary>
    public static void RemoveAt<T>(ref T[] arr, int index)
    {
        for (int a = index; a < arr.Length - 1; a++)
        {
            // moving elements downwards, to fill the gap at [index]
            arr[a] = arr[a + 1];
        }
        // finally, let's decrement Array's size by one
        Array.Resize(ref arr, arr.Length - 1);
    }

    public static void Quit()
    {
        Application.Quit();
    }

    public static void Pause()
    {
        // Switches between 0 and 1; any other time scale becomes 0.
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
    }
}
