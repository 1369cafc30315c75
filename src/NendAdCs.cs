/*
 * Keeps one interstitial ad controller across scenes: Awake keeps the first instance and destroys
 * only a duplicate component, Start loads the ad once with the app and spot IDs, and the show
 * methods display it at once, by chance or after a delay.
 */
using UnityEngine;
using System.Collections;

/*
 * インタースティシャル広告を表示する
 */
public class NendAdCs : MonoBehaviour {
	
	// シーン遷移時にインスタンスを残すように破壊防止。
	private static NendAdCs nendAdCs = null;

	[SerializeField]
	private const string NEND_APP_ID = "YOUR_NEND_API_KEY";
	[SerializeField]
	private const string NEND_SPOT_ID = "YOUR_NEND_SPOT_ID";

    private NendUnityPlugin.AD.NendAdInterstitial NendAdInterstitial;

	public static NendAdCs getNendAdCs () {
		return nendAdCs;
	}
	
	// ランダム値を取得する
	public static int RandomVal() {
		// Random.Range with int bounds excludes the maximum, so values run 1 to 10 and the
		// probability method shows the ad only on 10, a one-in-ten chance.
		return Random.Range(1, 11);
	}

	/// <summary>
	/// インスタンス生成時初期化
	/// </summary>
	void Awake () {
		//NEND広告が破棄されないようにしておく
		if (null == nendAdCs) {
			DontDestroyOnLoad (this);
			nendAdCs = this;
		} else {
			DestroyImmediate (this);
		}
	}

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // 初回ロード
        NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(NEND_APP_ID, NEND_SPOT_ID);
    }

    /// <summary>
    /// オンタップ
    /// </summary>
    public void OnShowNendAd() {
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Show ();
	}

	/// <summary>
	/// オンタップ：確レア
	/// </summary>
	public void OnShowNendAdProbability() {
		if (RandomVal()==10)OnShowNendAd();
	}

	/// <summary>
	/// 一定時間待機してから広告を出す
	/// </summary>
	/// <param name="time">秒</param>
	public IEnumerator OnShowNendAdWaitTime(float time = 1.0f)
	{
		// Runs only when started with StartCoroutine; the default time of 1.0 waits one second.
		yield return new WaitForSeconds(time);
		OnShowNendAd();
	}

}
