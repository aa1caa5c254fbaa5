/*
 * Holds per-game player counts, play order, online flag and mode string.
 */
using UnityEngine;

public class AmplitudeGameInfo
{
    public int PlayerCountHuman;

    public int PlayerCountAI;

    public int PlayOrder;

    public bool IsOnline;

    public string Mode;
}
