/*
 * A ScriptableObject deck of action cards tagged with a store product id. It offers a
 * case-insensitive card lookup and a static shuffle that returns a reordered copy.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;

public class ActionCardDeck : ScriptableObject 
{
    public EStoreProductId ProductID;
    public List<ActionCard> ActionCards;

    public ActionCardDeck()
    {
        ActionCards = new List<ActionCard>();
    }

    public ActionCard GetCardByCardID(string aCardID)
    {
        for(int i = 0; i < ActionCards.Count; ++i)
        {
            // Both ids are upper-cased, so "tiger" matches "TIGER". The first match wins, and null
            // comes back when none matches.
            if(ActionCards[i].CardID.ToUpper().Equals(aCardID.ToUpper()))
            {
                return ActionCards[i];
            }
        }

        return null;
    }

    public static List<ActionCard> Shuffle(List<ActionCard> aCards)
    {
        //Cloning cards list
        List<ActionCard> tShuffledCards = new List<ActionCard>(aCards);

        // Unity's global Random, seeded once at start-up (OnitamaApplicationManager).
        int n = tShuffledCards.Count;
        // This is a Fisher–Yates pass that leaves the input untouched. Each slot n, going down
        // from Count-1 to 1, swaps with a random index in [0, n]. The n + 1 is needed because the
        // integer Random.Range excludes its maximum.
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            ActionCard value = tShuffledCards[k];
            tShuffledCards[k] = tShuffledCards[n];
            tShuffledCards[n] = value;
        }

        return tShuffledCards;
    }
}
