/*
 * Hands out non-negative integer IDs per category name, keeping each category's taken IDs in an
 * ascending list so lookups and removals can use binary search. Every insert goes through AddID,
 * which preserves that order. TakeID claims a specific ID, GetFreeID claims the smallest unused
 * one, and Validate rebuilds a category from a list of items and reassigns duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IDProvider
{
    [Serializable]
    private class IntListWrapper
    {
        public List<int> List = new List<int>();
    }

    [Serializable]
    private class StringListIntDictionnary : SerializableDictionary<string, IntListWrapper>
    {
        public StringListIntDictionnary() : base("Key", "Value", "New Key")
        {
        }
    }

    [SerializeField]
    private StringListIntDictionnary m_ids = new StringListIntDictionnary();

    public void Clear()
    {
        m_ids.Clear();
    }

    //Make sure that every item has its own id. if 2 items uses the same id. the second object
    // will get a new unique id.
    public void Validate<T>(string aCategory, List<T> aItems, Func<T, int> aGetCurrentIdFunc, Action<T, int> aSetIdAction)
    {
        if (aGetCurrentIdFunc == null)
        {
            Debug.LogError("IDProvider::Validate - aGetCurrentIdFunc is null");
            return;
        }


        // The category is emptied first so that IDs are re-claimed in list order. With IDs 0, 0,
        // 2, the first 0 and the 2 are kept, the second 0 is rejected, and it later receives 1.
        FreeAllID(aCategory);
        List<T> itemsWithIdsToChange = new List<T>();
        for (int i = 0; i < aItems.Count; i++)
        {
            if (!TakeID(aCategory, aGetCurrentIdFunc(aItems[i])))
            {
                itemsWithIdsToChange.Add(aItems[i]);
            }
        }

        // Replacement IDs are assigned only after all existing IDs are claimed, so a new ID never
        // collides with one held by a later item.
        if (itemsWithIdsToChange.Count > 0 && aSetIdAction == null)
        {
            Debug.LogError("IDProvide::Validate - Some items have invalids id but aSetIdAction is null");
            return;
        }

        for (int i = 0; i < itemsWithIdsToChange.Count; i++)
        {
            aSetIdAction(itemsWithIdsToChange[i], GetFreeID(aCategory));
        }
    }

    public bool TakeID(string aObjectName, int aId)
    {
        // Negative IDs are always rejected, which makes Validate reassign any item carrying one.
        if (aId < 0) return false;

        if (IsIDTaken(aObjectName, aId)) return false;
        AddID(aObjectName, aId);
        return true;
    }

    public void FreeID(string aObjectName, int aId)
    {
        if (!m_ids.ContainsKey(aObjectName)) return;

        int index = m_ids[aObjectName].List.BinarySearch(aId);
        if (index < 0) return;

        m_ids[aObjectName].List.RemoveAt(index);
    }

    public void FreeAllID(string aObjectName)
    {

        if (!m_ids.ContainsKey(aObjectName)) return;
        m_ids[aObjectName].List.Clear();
    }

    public int GetFreeID(string aObjectName)
    {
        if (!m_ids.ContainsKey(aObjectName))
        {
            // An unknown category starts at 0.
            AddID(aObjectName, 0);
            return 0;
        }

        var idList = m_ids[aObjectName];

        int id = GetNextFreeID(idList.List);
        AddID(aObjectName, id);

        return id;
    }

    public bool IsIDTaken(string aObjectName, int aId)
    {
        if (!m_ids.ContainsKey(aObjectName)) return false;

        return m_ids[aObjectName].List.BinarySearch(aId) >= 0;
    }

    /// <summary>
    /// Returns the first value missing from the sorted list. That is 0 if the list is empty or does
    /// not start at 0, otherwise the first gap (0, 1, 3 gives 2), or one past the last value (0, 1,
    /// 2 gives 3).
    /// </summary>
    private int GetNextFreeID(List<int> aSortedIDList)
    {
        if (aSortedIDList.Count == 0) return 0;

        if (aSortedIDList[0] != 0) return 0;

        if (aSortedIDList.Count == 1) return 1;

        for (int i = 1; i < aSortedIDList.Count; i++)
        {
            int delta = aSortedIDList[i] - aSortedIDList[i - 1];
            if (delta > 1) return aSortedIDList[i - 1] + 1;
        }

        return aSortedIDList[aSortedIDList.Count - 1] + 1;
    }

    private void AddSorted<T>(List<T> aList, T aItem)
        where T : IComparable<T>
    {
        if (aList.Count == 0)
        {
            aList.Add(aItem);
            return;
        }

        // Appending at either end avoids a search. Otherwise the complement of the binary search
        // result gives the insertion point, and a duplicate is inserted beside its equal.
        if (aList[aList.Count - 1].CompareTo(aItem) <= 0)
        {
            aList.Add(aItem);
            return;
        }

        if (aList[0].CompareTo(aItem) >= 0)
        {
            aList.Insert(0, aItem);
            return;
        }

        int index = aList.BinarySearch(aItem);
        if (index < 0)
        {
            index = ~index;
        }
        aList.Insert(index, aItem);
    }


    private void AddID(string aObjectName, int aID)
    {
        if (!m_ids.ContainsKey(aObjectName))
        {
            m_ids[aObjectName] = new IntListWrapper();
        }

        AddSorted(m_ids[aObjectName].List, aID);
    }
}
