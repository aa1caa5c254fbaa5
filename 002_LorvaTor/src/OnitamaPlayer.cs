using LorvaTor.EltaVio;
using System;
using AsmodeeNet.RestApi;

public class OnitamaPlayer : Player
{
    public OnitamaPlayer(com.zenmerix.Player aPlayer, EPlayerPresence aPlayerPresence) : base(aPlayer, aPlayerPresence)
    {
        // A new GUID is made for each instance, so it is not kept between sessions.
        GUID = Guid.NewGuid();
    }
    
	//The GUID is currently NOT used as a user id. This is only used for client specific implementations.
    public Guid GUID { get; private set; }
    public FetchRank RankInfo { get; set; }
}
