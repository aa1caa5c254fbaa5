/*
 * Resolves card ids and store product ids to decks: a base deck plus a list of DLC decks. Card id
 * lookups search the base deck first, then the DLC decks in list order. GetUsedDecks builds a deck
 * list from product ids, and GetCards pools and shuffles such a list to deal cards.
 * GetDecksUsedString turns a deck list into a comma-separated label. Some methods read the base
 * deck through GameManager.Instance.DeckMap rather than this instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LorvaTor;
using LorvaTor.StoreModule;

public class ActionCardDeckMap : ScriptableObject
{
    public ActionCardDeck BaseDeck;
    public List<ActionCardDeckInfo> DLCCardDecks = new List<ActionCardDeckInfo>();

    public ActionCardDeckMap()
    {
        DLCCardDecks = new List<ActionCardDeckInfo>();
    }

    public ActionCardDeck GetDLCDeck(EStoreProductId aStoreProductID)
    {
		// Exists and Find scan with the same predicate. The first matching entry's Deck is
		// returned, and that Deck may itself be null.
		if (DLCCardDecks.Exists(i => i.ProductID == aStoreProductID))
		{
			return DLCCardDecks.Find(i => i.ProductID == aStoreProductID).Deck;
		}
        return null;
    }

    public List<ActionCard> GetCards(List<ActionCardDeck> aUsedDecks, int aNumbCardsToGet)
    {
        List<ActionCard> tCards = new List<ActionCard>();

        foreach (ActionCardDeck tDeck in aUsedDecks) 
        {
            tCards.AddRange(tDeck.ActionCards);
        }

        // A negative count, or one larger than the pool, becomes 0, so an empty list is returned
        // instead of throwing. For example, with a pool of 48 cards, asking for 50 yields none.
        if (aNumbCardsToGet < 0 || aNumbCardsToGet > tCards.Count)
        {
            aNumbCardsToGet = 0;
        }
            
        // Shuffling a copy keeps the deck lists intact. A deck passed twice puts its cards in the
        // pool twice.
        List<ActionCard> tShuffledCards = ActionCardDeck.Shuffle(tCards);

        return tShuffledCards.GetRange(0, aNumbCardsToGet);
    }

    public List<ActionCardDeck> GetDecksFromCardsUsed(string[] aCardIDs)
    {
        List<ActionCardDeck> tUsedDecks = new List<ActionCardDeck>();
        ActionCard tCard = null;

        for (int i = 0; i < aCardIDs.Length; ++i)
        {
            string tCardID = aCardIDs[i];

            tCard = BaseDeck.GetCardByCardID(tCardID);
            if (tCard != null)
            {
                // Each deck is added at most once, in the order its first card id is seen.
                if(!tUsedDecks.Contains(BaseDeck))
                {
                    tUsedDecks.Add(BaseDeck);
                }
                continue;
            }
            foreach (ActionCardDeckInfo tDeck in DLCCardDecks)
            {
                if (tDeck.Deck != null)
                {
                    tCard = tDeck.Deck.GetCardByCardID(tCardID);
                    if (tCard != null)
                    {
                        if (!tUsedDecks.Contains(tDeck.Deck))
                        {
                            tUsedDecks.Add(tDeck.Deck);
                        }
                        // The search stops at the first DLC deck holding the id. An id found in no
                        // deck adds nothing.
                        break;
                    }
                }
            }
        }

        return tUsedDecks;
    }

    public List<ActionCardDeck> GetUsedDecks(List<EStoreProductId> aDlcElements, bool aUseBaseDeck = true)
    {
        List<ActionCardDeck> tUsedDecks = new List<ActionCardDeck>();
        
        if(aUseBaseDeck)
        {
            tUsedDecks.Add(GameManager.Instance.DeckMap.BaseDeck);
        }

        foreach(EStoreProductId tDLCElement in aDlcElements)
        {
            // A product id is skipped if it has no store data, if its category is not Deck, or if
            // it has no mapped DLC deck.
            StoreProductData tProductData = StoreManager.Instance.ProductData.ToList().Find(pd => pd.ProductId == tDLCElement);
            if (tProductData != null)
            {
                if (tProductData.ProductCategory == EStoreProductCategory.Deck)
                {
                    ActionCardDeck tNewDeck = GameManager.Instance.DeckMap.GetDLCDeck(tDLCElement);
                    if (tNewDeck != null)
                    {
                        if (!tUsedDecks.Contains(tNewDeck))
                        {
                            tUsedDecks.Add(tNewDeck);
                        }
                    }
                }
            }
        }

        return tUsedDecks;
    }

    public List<ActionCard> GetCardsByCardID(string[] aCardIDs)
    {
        // The result keeps one slot per id, in input order. An id found in no deck leaves null in
        // its slot.
        ActionCard[] tCards = new ActionCard[aCardIDs.Length];
        ActionCard tCard = null;

        for (int i = 0; i < aCardIDs.Length; ++i)
        {
            string tCardID = aCardIDs[i];

            tCard = BaseDeck.GetCardByCardID(tCardID);
            if (tCard != null)
            {
                tCards[i] = tCard;
                continue;
            }
            foreach (ActionCardDeckInfo tDeck in DLCCardDecks)
            {
                if (tDeck.Deck != null)
                {
                    tCard = tDeck.Deck.GetCardByCardID(tCardID);
                    if (tCard != null)
                    {
                        tCards[i] = tCard;
                        break;
                    }
                }
            }
        }

        return tCards.ToList();
    }

    public string GetDecksUsedString(List<ActionCardDeck> aDecksUsed)
    {
        string tDecksUsedString = string.Empty;

        foreach (ActionCardDeck tDeck in aDecksUsed)
        {
            // Every entry ends with a comma, so the base deck followed by product X gives
            // "BaseDeck,X,". An empty list gives an empty string.
            tDecksUsedString += (tDeck == GameManager.Instance.DeckMap.BaseDeck ? "BaseDeck" : tDeck.ProductID.ToString()) + ",";
        }

        return tDecksUsedString;
    }
}
