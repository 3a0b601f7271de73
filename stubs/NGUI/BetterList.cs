// Stand-in for NGUI's BetterList<T> (NGUI 3.x API surface used by this project): a growable array with a public size.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        for (int i = 0; i < size; i++)
        {
            if (EqualityComparer<T>.Default.Equals(buffer[i], item))
            {
                Array.Copy(buffer, i + 1, buffer, i, size - i - 1);
                buffer[--size] = default(T);
                return true;
            }
        }
        return false;
    }

    public void Clear() { size = 0; }
}
