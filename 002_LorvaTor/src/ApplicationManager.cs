using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boot object of the application: initializes the LorvaTor modules under itself, then calls
/// OnInitDone once every object created meanwhile has run its Start.
/// </summary>
public class ApplicationManager : LorvaTor.MonoSingleton<ApplicationManager>
{
	[SerializeField]
	protected List<LorvaTor.BaseModule> Modules = new List<LorvaTor.BaseModule>();

	/// <summary>
	/// Modules are set up here, so a subclass can use their singletons right after base.Awake().
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		foreach (LorvaTor.BaseModule lModule in Modules)
		{
			lModule.GlobalInit(transform);
		}

		// Second pass: every module exists now, so modules may reach each other.
		foreach (LorvaTor.BaseModule lModule in Modules)
		{
			lModule.OnInitiationCompleted();
		}

		StartCoroutine(InitDoneCoroutine());
	}

	private IEnumerator InitDoneCoroutine()
	{
		// One frame later, the managers created by the modules have run their Start.
		yield return null;
		OnInitDone();
	}

	public virtual void OnInitDone() { }
}
