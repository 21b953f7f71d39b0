/*
 * Small Unity components for a game's UI, effects and startup. Popups read localized strings
 * through LocalTable.text, turn literal backslash-n pairs into line breaks, and call into the
 * shared gameManager and soundManager. Loading runs a startup sequence. A coroutine starts the ad
 * and store SDKs and waits for the product list or a 7-second cap. Update then tries a Google Play
 * login and loads the "Game" scene once, with a 10-second fallback. LocalTable picks the text
 * language from the device setting.
 */
using System.Collections;
using DocsPin;
using UnityEngine;

public class ReporterGUI : UnityEngine.MonoBehaviour
{
	private Reporter reporter;

	private void Awake()
	{
		// Awake runs before any OnGUI, so the Reporter on the same GameObject is cached before the
		// first draw.
		this.reporter = this.gameObject.GetComponent<Reporter>();
	}

	private void OnGUI()
	{
		// OnGUI can fire several times per frame, once per GUI event, and each call is forwarded
		// to the Reporter.
		this.reporter.OnGUIDraw();
	}
}


public class Rotate : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Kept as a field so each frame adds to this stored value rather than to eulerAngles read back
	/// from the rotation.
	/// </summary>
	private UnityEngine.Vector3 angle;

	private void Start()
	{
		this.angle = this.transform.eulerAngles;
	}

	private void Update()
	{
		// Spins at 100 degrees per second; at 60 fps, deltaTime of about 0.0167 adds roughly 1.67
		// degrees per frame. The value keeps growing without wrapping.
		this.angle.y = this.angle.y + UnityEngine.Time.deltaTime * 100f;
		this.transform.eulerAngles = this.angle;
	}
}


public class BoomEffect : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject m_rootObj;

	public void EndEffect()
	{
		// Hides m_rootObj, which can be a parent of this object, so the whole effect disappears.
		this.m_rootObj.SetActive(false);
	}
}


public class BottonMenu : MonoBehaviourHelper
{
	[UnityEngine.SerializeField()]
	private UIButton m_invite;

	[UnityEngine.SerializeField()]
	private UIButton m_achieve;

	[UnityEngine.SerializeField()]
	private UIButton m_rank;

	[UnityEngine.SerializeField()]
	private UIButton m_save;

	[UnityEngine.SerializeField()]
	private UIButton m_load;

	/// <summary>
	/// Mirrors the last ButtonOn or ButtonOff call and is false until one of them runs.
	/// </summary>
	public bool m_gamecenter;

	private void Start()
	{
	}

	/// <summary>
	/// Each of the five buttons gets both its enabled flag and its UIButtonColor state, so its
	/// drawn color matches whether it takes input.
	/// </summary>
	public void ButtonOn()
	{
		UnityEngine.Debug.Log("ButtonOn();");
		this.m_gamecenter = true;
		this.m_invite.enabled = true;
		this.m_invite.state = UIButtonColor.State.Normal;
		this.m_achieve.enabled = true;
		this.m_achieve.state = UIButtonColor.State.Normal;
		this.m_rank.enabled = true;
		this.m_rank.state = UIButtonColor.State.Normal;
		this.m_save.enabled = true;
		this.m_save.state = UIButtonColor.State.Normal;
		this.m_load.enabled = true;
		this.m_load.state = UIButtonColor.State.Normal;
	}

	public void ButtonOff()
	{
		UnityEngine.Debug.Log("ButtonOff();");
		this.m_gamecenter = false;
		this.m_invite.enabled = false;
		this.m_invite.state = UIButtonColor.State.Disabled;
		this.m_achieve.enabled = false;
		this.m_achieve.state = UIButtonColor.State.Disabled;
		this.m_rank.enabled = false;
		this.m_rank.state = UIButtonColor.State.Disabled;
		this.m_save.enabled = false;
		this.m_save.state = UIButtonColor.State.Disabled;
		this.m_load.enabled = false;
		this.m_load.state = UIButtonColor.State.Disabled;
	}
}


public class ContinuePopup : MonoBehaviourHelper
{
	[UnityEngine.SerializeField()]
	private StoreRoot m_storeRoot;

	[UnityEngine.SerializeField()]
	private UILabel m_textLabel;

	private void Start()
	{
		string message = LocalTable.text("KEYCONTINUE");
		if (message != null)
		{
			// Localized strings store a backslash followed by n; Replace makes real line breaks,
			// and the null check keeps Replace from throwing when no text comes back.
			message = message.Replace(@"\n", "\n");
		}
		this.m_textLabel.text = message;
	}

	public void Open()
	{
	}

	public void OkBtn()
	{
		this.soundManager.PlaySoundBtn();
		// With at least one key, the continue goes ahead and the popup closes. With zero keys, the
		// store opens and this popup stays open, so OK can be pressed again after buying.
		if (this.gameManager.userSaveData.keyCount > 0)
		{
			this.gameManager.ContinueOkay();
			this.Close();
		}
		else if (!this.m_storeRoot.gameObject.activeSelf)
		{
			// The store object is activated before Open is called on it, and the activeSelf check
			// keeps a second press from reopening it.
			NGUITools.SetActive(this.m_storeRoot.gameObject, true);
			this.m_storeRoot.Open();
		}
	}

	public void CancelBtn()
	{
		this.soundManager.PlaySoundBtn();
		// Cancel tells the game manager first, then hides the popup.
		this.gameManager.ContinueCancel();
		this.Close();
	}

	public void Close()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
}


public class ExitPopup : MonoBehaviourHelper
{
	[UnityEngine.SerializeField()]
	private UILabel m_textLabel;

	[UnityEngine.SerializeField()]
	private MenuRoot m_menuRoot;

	public void Open()
	{
		// Pauses scaled time while the popup is shown; only CloseBtn sets timeScale back to 1. The
		// message depends on game state: exit text during Play, the end description otherwise.
		UnityEngine.Time.timeScale = 0f;
		if (this.gameManager.m_gameState == GameManager.GameState.Play)
		{
			string exitText = LocalTable.text("EXIT_TEXT");
			if (exitText != null)
			{
				exitText = exitText.Replace(@"\n", "\n");
			}
			this.m_textLabel.text = exitText;
			return;
		}
		string endText = LocalTable.text("UI_END_DESC");
		if (endText != null)
		{
			endText = endText.Replace(@"\n", "\n");
		}
		this.m_textLabel.text = endText;
	}

	public void OkBtn()
	{
		if (this.gameManager.m_gameState == GameManager.GameState.Play)
		{
			// This tween runs in scaled time. It can still advance because CloseBtn, called two
			// lines below, sets timeScale back to 1.
			DG.Tweening.ShortcutExtensions.DOScale(this.gameManager.m_levelLabel.transform, UnityEngine.Vector3.one, 0.1f);
			this.m_menuRoot.GameExit();
			this.CloseBtn();
			return;
		}
		// Outside Play, OK quits the app. The session is ended and save data written before Quit
		// is called.
		this.soundManager.PlaySoundBtn();
		Singleton<IGAWorksManager>.instance.EndSession();
		this.gameManager.userSaveData.SaveData();
		UnityEngine.Application.Quit();
	}

	public void CloseBtn()
	{
		this.soundManager.PlaySoundBtn();
		UnityEngine.Time.timeScale = 1f;
		// CloseBtn is also reached from OkBtn, so it deactivates only an active popup.
		if (this.gameObject.activeSelf)
		{
			NGUITools.SetActive(this.gameObject, false);
		}
	}
}


public class KeyEffect : MonoBehaviourHelper
{
	public UnityEngine.GameObject m_rootObj;

	public void EndEffect()
	{
		// An interstitial ad appears only when both limits hold. For example, level 11 with 0
		// purchased shows it, while level 10 or 500 purchased does not.
		if (this.gameManager.userSaveData.purchasedMoney < 500 && this.gameManager.userSaveData.gameLevel > 10)
		{
			Heyzap.HZInterstitialAd.Show();
		}
		this.m_rootObj.SetActive(false);
	}
}


public class KeyEffect2 : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField()]
	private UILabel m_label;

	public void KeyNumber(int number)
	{
		// For example, 3 gives "+3".
		this.m_label.text = string.Format("+{0}", number);
	}

	public void EndEffect()
	{
		this.gameObject.SetActive(false);
	}
}


public class Loading : UnityEngine.MonoBehaviour
{
	private bool _loadStore;

	/// <summary>
	/// Startup phase set by PrepareGame: 1 while SDKs start, 2 while waiting for the store, 3 when
	/// done.
	/// </summary>
	private int nStep;

	/// <summary>
	/// One timer shared by the 7-second store cap and the 10-second stage fallback; PrepareGame
	/// resets it when each phase starts.
	/// </summary>
	private float fStartTimeOut;

	private bool bStart;

	private bool bGoStage;

	/// <summary>
	/// Handoff from the coroutine to Update, read once to start the login step.
	/// </summary>
	private bool bLoadEnd;

	private MyIOSManager m_iosManager;

	private void Start()
	{
		// Handlers are registered before the coroutine starts so billing events raised by
		// LoadStore are caught. OnDestroy removes them, including the product handler added later.
		GooglePlayConnection.ActionPlayerConnected += this.OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += this.OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += this.OnConnectionResultReceived;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += this.OnBillingConnected;
		TimeManager timeManager = Singleton<TimeManager>.instance;
		this.StartCoroutine(this.PrepareGame());
	}

	private void Update()
	{
		if (this.bLoadEnd)
		{
			this.bLoadEnd = false;
			this.ProgressStart();
			this.bStart = true;
		}
		// If no product list arrives within 7 seconds of phase 2, the flag is forced true, which
		// ends the LoadStore wait. This is the only release when billing setup fails.
		if (this.nStep == 2)
		{
			this.fStartTimeOut = this.fStartTimeOut + UnityEngine.Time.deltaTime;
			if (this.fStartTimeOut > 7)
			{
				this.fStartTimeOut = 0f;
				this._loadStore = true;
			}
		}
		// Armed after ProgressStart. If no connection result arrives within 10 seconds, the scene
		// loads anyway; nStep is 3 by then, so only this block advances the timer.
		if (this.bStart)
		{
			this.fStartTimeOut = this.fStartTimeOut + UnityEngine.Time.deltaTime;
			if (this.fStartTimeOut > 10)
			{
				this.fStartTimeOut = 0f;
				this.GotoStage();
			}
		}
	}

	private void OnDestroy()
	{
		GooglePlayConnection.ActionPlayerConnected -= this.OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= this.OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived -= this.OnConnectionResultReceived;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= this.OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= this.OnRetriveProductsFinised;
	}

	private IEnumerator PrepareGame()
	{
		nStep = 1;
		UnityEngine.Debug.Log("PrepareGame 1");
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		yield return new WaitForEndOfFrame();
		AndroidInAppPurchaseManager.Instance.LoadStore();
		yield return new WaitForEndOfFrame();
		Singleton<IGAWorksManager>.instance.FirstTimeExperience("Enter_LoadingScene");
		Singleton<IGAWorksManager>.instance.ShowPopup("start_notice");
		yield return new WaitForEndOfFrame();
		nStep = 2;
		UnityEngine.Debug.Log("PrepareGame 2");
		fStartTimeOut = 0f;
		// Blocks until _loadStore is set, either by OnRetriveProductsFinised or by the timeout in
		// Update.
		yield return StartCoroutine(LoadStore());
		nStep = 3;
		UnityEngine.Debug.Log("PrepareGame 3");
		fStartTimeOut = 0f;
		bLoadEnd = true;
	}

	private IEnumerator LoadStore()
	{
		while (!_loadStore)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	private void ProgressStart()
	{
		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
		{
			if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
			{
				int tryFirstLogin = UnityEngine.PlayerPrefs.GetInt("TryFirstGPLogin", 0);
				// Login is tried on the first launch, or when an earlier login succeeded. For
				// example, TryFirstGPLogin 1 with BeCameGPLogin 0 skips straight to the stage.
				if (tryFirstLogin == 0 || (tryFirstLogin == 1 && UnityEngine.PlayerPrefs.GetInt("BeCameGPLogin", 0) == 1))
				{
					UnityEngine.PlayerPrefs.SetInt("TryFirstGPLogin", 1);
					// Scene loading now waits for OnConnectionResultReceived or the 10-second
					// fallback.
					SA_Singleton<GooglePlayConnection>.Instance.Connect();
				}
				else
				{
					this.GotoStage();
				}
			}
			else
			{
				this.GotoStage();
			}
		}
		else
		{
			// With no network, login is skipped.
			this.GotoStage();
		}
	}

	private void OnPlayerDisconnected()
	{
		UnityEngine.Debug.Log("Player Disconnected");
	}

	private void OnPlayerConnected()
	{
		UnityEngine.Debug.Log("Player Connected : " + SA_Singleton<GooglePlayManager>.Instance.player.name + "(" + SA_Singleton<GooglePlayManager>.Instance.currentAccount + ")");
	}

	private void OnConnectionResultReceived(GooglePlayConnectionResult result)
	{
		UnityEngine.Debug.Log("ConnectionResult :  " + result.code.ToString());
		if (result.IsSuccess)
		{
			UnityEngine.Debug.Log("Connected!");
			// Recording a success makes ProgressStart try the login again on later launches.
			UnityEngine.PlayerPrefs.SetInt("BeCameGPLogin", 1);
			this.GotoStage();
		}
		else
		{
			UnityEngine.Debug.Log("Connection failed with code : " + result.code.ToString());
			this.GotoStage();
		}
	}

	private void OnBillingConnected(BillingResult result)
	{
		// One-shot handler. It removes itself so a later billing setup event does not request
		// products again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= this.OnBillingConnected;
		if (result.isSuccess)
		{
			UnityEngine.Debug.Log("$$ OnBillingConnected : isSuccess = true");
			// Products are requested only after a successful setup, and the finished handler then
			// sets _loadStore.
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += this.OnRetriveProductsFinised;
		}
		UnityEngine.Debug.Log("$$ OnBillingConnected Connection Responce: " + result.response.ToString() + " $$ " + result.message);
	}

	private void OnRetriveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= this.OnRetriveProductsFinised;
		this._loadStore = true;
		UnityEngine.Debug.Log("$$ OnRetriveProductsFinised Connection Responce: " + result.response.ToString() + " $$ " + result.message);
	}

	private void GotoStage()
	{
		// GotoStage is reached from ProgressStart, the connection result and the 10-second timer,
		// so this flag keeps the scene from loading twice.
		if (this.bGoStage)
		{
			return;
		}
		Application.LoadLevel("Game");
		this.bGoStage = true;
	}
}

public class LocalTable : DocsDataSingleton<LocalTable>
{
	/// <summary>
	/// Column name passed to get for every text lookup.
	/// </summary>
	private const string TEXT = "text";

	private void Start()
	{
		UnityEngine.Debug.Log("OnLoadSuccess() LocalTable;");
		// Chinese and ChineseSimplified both load Simplified, and any language not listed loads
		// English.
		switch (UnityEngine.Application.systemLanguage)
		{
			case SystemLanguage.Korean:
			{
				UnityEngine.Debug.Log("SystemLanguage.Korean");
				DocsRoot.reloadAll(SystemLanguage.Korean);
				return;
			}
			case SystemLanguage.English:
			{
				UnityEngine.Debug.Log("SystemLanguage.English");
				DocsRoot.reloadAll(SystemLanguage.English);
				return;
			}
			case SystemLanguage.Japanese:
			{
				UnityEngine.Debug.Log("SystemLanguage.Japanese");
				DocsRoot.reloadAll(SystemLanguage.Japanese);
				return;
			}
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
			{
				UnityEngine.Debug.Log("SystemLanguage.ChineseSimplified");
				DocsRoot.reloadAll(SystemLanguage.ChineseSimplified);
				return;
			}
			case SystemLanguage.ChineseTraditional:
			{
				UnityEngine.Debug.Log("SystemLanguage.ChineseTraditional");
				DocsRoot.reloadAll(SystemLanguage.ChineseTraditional);
				return;
			}
			case SystemLanguage.French:
			{
				UnityEngine.Debug.Log("SystemLanguage.French");
				DocsRoot.reloadAll(SystemLanguage.French);
				return;
			}
			case SystemLanguage.German:
			{
				UnityEngine.Debug.Log("SystemLanguage.German");
				DocsRoot.reloadAll(SystemLanguage.German);
				return;
			}
			case SystemLanguage.Italian:
			{
				UnityEngine.Debug.Log("SystemLanguage.Italian");
				DocsRoot.reloadAll(SystemLanguage.Italian);
				return;
			}
			case SystemLanguage.Spanish:
			{
				UnityEngine.Debug.Log("SystemLanguage.Spanish");
				DocsRoot.reloadAll(SystemLanguage.Spanish);
				return;
			}
			case SystemLanguage.Russian:
			{
				UnityEngine.Debug.Log("SystemLanguage.Russian");
				DocsRoot.reloadAll(SystemLanguage.Russian);
				return;
			}
			case SystemLanguage.Portuguese:
			{
				UnityEngine.Debug.Log("SystemLanguage.Portuguese");
				DocsRoot.reloadAll(SystemLanguage.Portuguese);
				return;
			}
			case SystemLanguage.Thai:
			{
				UnityEngine.Debug.Log("SystemLanguage.Thai");
				DocsRoot.reloadAll(SystemLanguage.Thai);
				return;
			}
			case SystemLanguage.Vietnamese:
			{
				UnityEngine.Debug.Log("SystemLanguage.Vietnamese");
				DocsRoot.reloadAll(SystemLanguage.Vietnamese);
				return;
			}
			default:
			{
				UnityEngine.Debug.Log("SystemLanguage.English");
				DocsRoot.reloadAll(SystemLanguage.English);
				return;
			}
		}
	}

	public static string text(string key)
	{
		// Reads through the singleton instance; a null or empty key returns null without a lookup.
		return instance.getText(key);
	}

	public string getText(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		return this.get<string>(key, TEXT);
	}
}


public class LupinShield : UnityEngine.MonoBehaviour
{
	public void EndShield()
	{
		// Hides only this object, unlike the effects that hide a separate root.
		this.gameObject.SetActive(false);
	}
}
