// The entries of a drop-down list, built from the texts and, where given, their keys at the same index.
using System;
using System.Collections.Generic;

public class ListDataCollection
{
    private List<ListData> items = new List<ListData>();

    public ListDataCollection(string[] contents) : this(contents, null)
    {
    }

    public ListDataCollection(string[] contents, string[] keys)
    {
        for (int i = 0; i < contents.Length; i++)
        {
            ListData d = new ListData();
            d.content = contents[i];
            d.pkey = keys == null ? null : keys[i];
            items.Add(d);
        }
    }

    public int Length
    {
        get { return items.Count; }
    }

    // Numbers the entries from 0 in list order.
    public void ReBuildIndex()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].index = i;
        }
    }

    // The entries from position start to position end; a negative end means up to the last one.
    public List<ListData> GetByPos(int start, int end)
    {
        if (end < 0 || end >= items.Count)
        {
            end = items.Count - 1;
        }
        return items.GetRange(start, Math.Max(0, end - start + 1));
    }

    // A window of at most count entries of source, from position start.
    public List<ListData> Filter(int start, int count, List<ListData> source)
    {
        start = Math.Min(Math.Max(start, 0), source.Count);
        return source.GetRange(start, Math.Min(count, source.Count - start));
    }
}
