using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resource (asset bundle) download progress view. It starts the download, shows the progress and
/// pops itself when the download is done.
/// </summary>
public class UIUpdate : HView
{
	public static UIUpdate current = null;

	public Text TextProgress;

	void Awake()
	{
		current = this;
		InitCanvas();
	}

	void Start()
	{
		ResManager.shared().StartDownloadAssetBundles();
	}

	void OnDestroy()
	{
		if (current == this)
			current = null;
	}

	void Update()
	{
		float fProgress = ResManager.shared().GetAssetBundleDownloadProgress();
		TextProgress.text = (int)fProgress + "% " + ResManager.shared().GetAssetBundleProgressString();

		if (fProgress >= 100 && !ResManager.shared().IsDownloadingAssetBundles())
			SuperView.current.PopView(this);
	}

	public override bool OnBtnEscape()
	{
		return false;
	}
}
