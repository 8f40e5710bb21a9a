// Stand-in for the device's "is this app installed" check: answers from the offer wall's test installs.
using System;
using UnityEngine;

public class CheckAppInstalled : MonoBehaviour
{
	public string bundleID = "";
	public string customParam = "";
	public Action<CheckAppInstalled> resultCallback;
	public bool isInstalled = false;

	public virtual void Start()
	{
		isInstalled = OfferWall.IsEditorFakeInstalled(bundleID);
		if (resultCallback != null) resultCallback(this);
		Destroy(gameObject);
	}
}
