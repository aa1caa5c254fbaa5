/*
 * Pairs a store product id with a card deck, for GetDLCDeck lookups.
 */
using UnityEngine;

[System.Serializable]
public class ActionCardDeckInfo 
{
    public EStoreProductId ProductID;
    public ActionCardDeck Deck;
}
