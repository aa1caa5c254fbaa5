/*
 * Module that, when initialized, instantiates the core application prefab as a child of the
 * module's parent object, then hands its config asset to the AsmodeeManager singleton, which only
 * stores it for later reads.
 */
using UnityEngine;
using AsmodeeNet.RestApi;
using AsmodeeNet.OAuth2;
using AsmodeeNet.Foundation;
using RentaBex.Common.Plugin.Network;
using RentaBex.PlayReal.Plugin.Network;
using com.zenmerix.@async;
using AsmodeeNet.Web;
using Newtonsoft.Json;

public class EltaVio : LorvaTor.BaseModule
{
	public GameObject CoreApplicationPrefab;
	
	public AsmodeeConfig Config;

    protected override void Initialize()
    {  
        GameObject coreApplication = GameObject.Instantiate(CoreApplicationPrefab);
        coreApplication.transform.SetParent(_ParentObject.transform);
		
		LorvaTor.EltaVio.AsmodeeManager.Instance.SetAsmodeeConfig(Config);
    }

	public override string GetModuleDescription()
	{
		return "Manages all Asmodee stuff. ServerScalable and RestApi";
	}
}
