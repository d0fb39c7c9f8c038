/*
 * Shows two purchase buttons, double coins and a magic-hat package, and plays sound clips when
 * asked. Awake finds both buttons by child name, hides the ones already owned, and subscribes to
 * two static GameMain events. OnDestroy removes those subscriptions. Start broadcasts the current
 * double-coin flag and wires the click handlers. A successful double-coin purchase sets the config
 * flag and broadcasts it again, and the DisappearIcon handler answers that broadcast by hiding the
 * button. The PlaySound methods pass the assigned clips to SoundManager; only the fifth one loops.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
public class MissionsEarningController : MonoBehaviour {
    public AudioClip popBadgeSound;
    public AudioClip popLevelSound;
    public AudioClip moveSound;
    public AudioClip collectSound;
    public AudioClip shakeSound;
    /// <summary>
    /// Both are looked up in Awake, and every later method uses them without a null check.
    /// </summary>
    Button btndoublecoin, btnmagichat;
   

    void Awake() {

        btndoublecoin = GlobalTools.FindChild<Button>(transform, "btndoublecoinPackage");
        btnmagichat = GlobalTools.FindChild<Button>(transform, "magichatPackage");
        if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.MagicHat) && btnmagichat.gameObject.activeInHierarchy) {
            btnmagichat.gameObject.SetActive(false);
        }
        if (Singleton<GameMain>.Instance.config.isDoubleCoins && btndoublecoin.gameObject.activeInHierarchy) {
            btndoublecoin.gameObject.SetActive(false);
        }

        // These events are static, so the handlers must be removed in OnDestroy, or the event
        // would keep calling into a destroyed component.
        GameMain.DisappearIcon += GameMain_DisappearIcon;
        GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
    }

    /// <summary>
    /// Only MagicHat purchases are handled here; any other package type broadcast by GameMain is
    /// ignored.
    /// </summary>
    private void GameMain_WhichPackageBuy(PackageType obj) {
        if (obj == PackageType.MagicHat && btnmagichat.gameObject.activeInHierarchy) {
            btnmagichat.gameObject.SetActive(false);
        }
    }

    private void OnDestroy() {
        GameMain.DisappearIcon -= GameMain_DisappearIcon;
        GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
    }


    /// <summary>
    /// The double-coin button is hidden whichever value is passed.
    /// </summary>
    private void GameMain_DisappearIcon(bool obj) {
        if (obj) {
            btndoublecoin.gameObject.SetActive(false);
        }
        else {
            btndoublecoin.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start() {
        // GameMain_DisappearIcon was subscribed in Awake, so this broadcast also reaches this
        // component.
        GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);

        btnmagichat.onClick.AddListener(delegate
        {
            SDKManager.OpenPackage(PackageType.MagicHat);
        });

        btndoublecoin.onClick.AddListener(delegate
        {
            // Game time is frozen only while a round is running; otherwise timeScale is forced
            // back to 1.
            if (GameController.Instance.IsStarted) {
                Time.timeScale = 0;
            }
            else {
                Time.timeScale = 1;
            }
            //生成消息盒子
            ProupPromptManager.Instance.Show(string.Format("是否花费{0}元购买双倍金币增益？购买后永久享受特权，在游戏结算时得到双倍金币收益~~", 10),
                delegate
                {
                    // The amount 10 matches the number formatted into the prompt text above. Only
                    // the failure callback resets timeScale to 1.
                    GameMain.CheckBuyItem(10, Currency.RMB,
                    delegate
                    {
                        Singleton<GameMain>.Instance.config.isDoubleCoins = true;
                        GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
                    },
                    () => {
                        if (Time.timeScale != 1) {
                            Time.timeScale = 1;
                        }
                        DebugHelper.LogError("支付失败！！");
                    });   
                }
            , null);
            
        });

        // This runs after the checks in Awake, so both buttons end Start inactive either way.
        btndoublecoin.gameObject.SetActive(false);
        btnmagichat.gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update() {

    }
    public void PlaySound1() {
        Singleton<SoundManager>.Instance.PlaySound(popBadgeSound);
    }
    public void PlaySound2() {
        Singleton<SoundManager>.Instance.PlaySound(popLevelSound);
    }
    public void PlaySound3() {
        Singleton<SoundManager>.Instance.PlaySound(moveSound);
    }
    public void PlaySound4() {
        Singleton<SoundManager>.Instance.PlaySound(collectSound);
    }
    /// <summary>
    /// Starts a looping clip; StopSound5 ends it through SoundManager's StopSoundLoop.
    /// </summary>
    public void PlaySound5() {
        Singleton<SoundManager>.Instance.PlaySoundLoop(shakeSound);
    }
    public void StopSound5() {
        Singleton<SoundManager>.Instance.StopSoundLoop();
    }
}
