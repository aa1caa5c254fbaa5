/*
 * Module asset holding an audio controller prefab reference; initialization only runs the base
 * module setup.
 */
using UnityEngine;

public class AudioModule : LorvaTor.BaseModule
{
    public GameObject AudioController;

    protected override void Initialize()
    {
        base.Initialize();
    }

    public override string GetModuleDescription()
    {
        return "Contains the prefab and the needed parts to play sounds";
    }
}
