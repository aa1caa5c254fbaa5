/*
 * Records one move as a card name, a start and target board cell, and a player id, with the cells
 * stored as four integers so JSON carries only whole coordinates. The Vector2 properties convert
 * to and from these integers, and every equality member compares start, card and target but never
 * the player id.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class PlayerMove
{
    public string CardUsed;
    /// <summary>
    /// Private fields need this attribute to be serialized, and the Vector2 properties are ignored,
    /// so each coordinate is written once.
    /// </summary>
    [JsonProperty]
    private int m_InitialPositionX, m_InitialPositionY, m_TargetPositionX, m_TargetPositionY;
    public int PlayerLocalID;

    /// <summary>
    /// Lets a serializer create an empty instance before filling its fields.
    /// </summary>
    public PlayerMove()
    {
        
    }

    public PlayerMove(Vector2 aPawnInitPosition, string aCardUsed, Vector2 aTargetPosition, int aPlayerLocalID)
    {
        InitialPosition = aPawnInitPosition;
        CardUsed = aCardUsed;
        TargetPosition = aTargetPosition;
        PlayerLocalID = aPlayerLocalID;
    }

    [JsonIgnore]
    public Vector2 InitialPosition
    {
        get => new Vector2(m_InitialPositionX, m_InitialPositionY);
        set
        {
            // The cast truncates toward zero, so (2.7, -1.5) is stored as (2, -1).
            m_InitialPositionX = (int) value.x;
            m_InitialPositionY = (int) value.y;
        }
    }

    [JsonIgnore]
    public Vector2 TargetPosition
    {
        get => new Vector2(m_TargetPositionX, m_TargetPositionY);
        set
        {
            m_TargetPositionX = (int) value.x;
            m_TargetPositionY = (int) value.y;
        }
    }
    
    public static bool operator ==(PlayerMove a, PlayerMove b)
    {
        if (ReferenceEquals(a, b))
            return true;
        
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            return false;

        // Coordinates are whole numbers, so a distance of zero means the positions match exactly.
        return Vector2.Distance(a.InitialPosition, b.InitialPosition) == 0 && a.CardUsed.Equals(b.CardUsed) &&
               Vector2.Distance(a.TargetPosition, b.TargetPosition) == 0;
    }

    public override int GetHashCode() => base.GetHashCode();
    public static bool operator !=(PlayerMove a, PlayerMove b) => !(a == b);

    public override bool Equals(object obj)
    {
        PlayerMove move = obj as PlayerMove;
        
        if (ReferenceEquals(move, null))
            return false;
        
        return Vector2.Distance(this.InitialPosition, move.InitialPosition) == 0 && this.CardUsed.Equals(move.CardUsed) &&
               Vector2.Distance(this.TargetPosition, move.TargetPosition) == 0;
    }

    /// <summary>
    /// Makes the same comparison as Equals(object), and is picked at compile time when the argument
    /// is typed PlayerMove.
    /// </summary>
    public bool Equals(PlayerMove b)
    {
       if (ReferenceEquals(b, null))
           return false;

       return Vector2.Distance(this.InitialPosition, b.InitialPosition) == 0 && this.CardUsed.Equals(b.CardUsed) &&
              Vector2.Distance(this.TargetPosition, b.TargetPosition) == 0;
    }
}
