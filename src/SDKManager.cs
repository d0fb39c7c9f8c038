/*
 * Bridges the game to the Android host activity. Outbound requests for ads, payment, quitting, the
 * more-games module and play-time reports all go through CallToAndroid. String setters fix the
 * carrier, the button style and the package types used for popups. Pay and PlayAds each store one
 * callback, which OnPayFinish and OnCloseAdvertising invoke later, so only the most recent
 * request's callback gets answered. Update reports whole seconds of time spent while isOnGame is
 * false, and a debug window lets a tester switch carrier, button style and package IDs at runtime.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SDKManager : Singleton<SDKManager>
{
    private UnityEngine.UI.Button virtualbuttons;
    private OperateType operate;
    private PackageType m_coinlessPackage;//金币商城空缺时的礼包id（可变）
    private PackageType m_enterhomePackage;//返回按钮时的弹出礼包id（可变）
    private PackageType m_collisionPackage;//游戏中碰撞时的弹出礼包id（固定）
    private PackageType m_entershopcoinsPackage;//进入金币商城界面时的弹出礼包id（固定）
    private PackageType m_enterproupmissionPackage;//进入任务面板界面时的弹出礼包id（固定）
    private ButtonType m_buttonType;

    private string m_about;
    private bool m_showMoreGame;
    private PackageType m_battlePackage;

    /// <summary>
    /// Single pending payment callback. Each Pay call replaces it, and OrderSuccess, OrderFailed
    /// and OrderCancel invoke whatever was stored last.
    /// </summary>
    private Action<PayResult> PayFinishEvent;
    private Action ADFinishEvent;

    /// <summary>
    /// Seconds accumulated while isOnGame is false; Update reports it each time it reaches
    /// nextReportTime.
    /// </summary>
    private float gameRunTime;
    public bool isOnGame;
    private float intervalAD;

    //for debug
    public bool isdebug = false;
    private Vector2 scrollpos;
    public Rect windowRect;
    public int windowID;
    private bool canReceiveToday = true;//今日是否还可以领取
    /// <summary>
    /// Next whole-second threshold for reporting gameRunTime; it starts at 1 and grows by one per
    /// report.
    /// </summary>
    private float nextReportTime = 1f;
    private string shopcoinsvalue = string.Empty;//金币商城
    private string coinlessvalue = string.Empty;//金币不足
    private string gamecollisionvalue = string.Empty;//游戏中发生碰撞
    private string enterhomevalue = string.Empty;//主界面
    private string proupmissionvalue = string.Empty;//任务面板界面
    private bool setGUI;
    private static Dictionary<string, int> hz;

    public OperateType Operate
    {
        get { return this.operate; }
    }

    public PackageType CoinlessPackage
    {
        get
        {
            return this.m_coinlessPackage;
        }
    }

    public PackageType EnterHomePackage
    {
        get
        {
            return this.m_enterhomePackage;
        }
    }

    public PackageType CollisionPackage
    {
        get
        {
            return this.m_collisionPackage;
        }
    }

    public PackageType EnterShopCoinsPackage
    {
        get
        {
            return this.m_entershopcoinsPackage;
        }
    }

    public PackageType EnterProupMissionPackage
    {
        get
        {
            return this.m_enterproupmissionPackage;
        }
    }

    public ButtonType MButtonType
    {
        get
        {
            return this.m_buttonType;
        }
    }

    public string AboutDesc
    {
        get
        {
            return this.m_about;
        }
    }

    public bool ShowMoreGame
    {
        get
        {
            return this.m_showMoreGame;
        }
    }

    public PackageType BattlePackage
    {
        get
        {
            return this.m_battlePackage;
        }
    }

    // Package popup style sent by the SDK: cheat buy/close buttons, price alpha 0-255.
    public bool IsCheatBuy { get; set; }
    public bool IsCheatClose { get; set; }
    public int PriceOpactiy { get; set; } = 255;

    #region FlyRouge特有代码

    /// <summary>
    /// The value is the enum's integer as text. int.Parse throws FormatException on non-numeric
    /// input and leaves the field unchanged. SetOperate and the Set*Package setters work the same
    /// way.
    /// </summary>
    public void SetButton(string value)
    {
        this.m_buttonType = (ButtonType)int.Parse(value);
    }

    public void SetOperate(string value)
    {
        operate = (OperateType)int.Parse(value);
    }

    public void SetAbout(string value)
    {
        this.m_about = value;
    }

    public void SetHomePackage(string value)
    {
        this.m_enterhomePackage = (PackageType)int.Parse(value);
    }

    public void SetCoinlessPackage(string value)
    {
        this.m_coinlessPackage = (PackageType)int.Parse(value);
    }

    public void SetCollisionPackage(string value)
    {
        this.m_collisionPackage = (PackageType)int.Parse(value);
    }

    public void SetShopCoinsPackage(string value)
    {
        this.m_entershopcoinsPackage = (PackageType)int.Parse(value);
    }

    public void SetProupMissionPackage(string value)
    {
        this.m_enterproupmissionPackage = (PackageType)int.Parse(value);
    }
    public bool IsCan()
    {
        return this.canReceiveToday;
    }

    /// <summary>
    /// Only the exact string "0" allows today's claim. Any other text disallows it, and a null
    /// argument throws at Equals.
    /// </summary>
    public void IsHaveToReceiveToday(string str)
    {
        if (str.Equals("0"))//可以领取
        {
            canReceiveToday = true;
        }
        else
        {
            canReceiveToday = false;
        }
    }

    /// <summary>
    /// Chooses the price column by the current carrier: CM, CU or CT, with any other OperateType
    /// falling back to CMPrice. A null package costs 0.
    /// </summary>
    public float GetPrice(Package package)
    {
        if (package != null)
        {
            float price;
            switch (operate)
            {
                case OperateType.CM:
                    price = package.CMPrice;
                    break;
                case OperateType.CU:
                    price = package.CUPrice;
                    break;
                case OperateType.CT:
                    price = package.CTPrice;
                    break;
                default:
                    price = package.CMPrice;
                    break;
            }
            return price;
        }
        else
        {
            return 0;
        }

    }

    public void OrderSuccess()
    {
        //①.执行成功的逻辑（发放道具）
        PayFinishEvent(PayResult.Success);
    }

    public void OrderFailed()
    {
        PayFinishEvent(PayResult.Failed);
    }

    public void OrderCancel()
    {
        PayFinishEvent(PayResult.Cancel);
    }

    /// <summary>
    /// Maps the host's result code: "0" is success, "1" is failure and "2" is cancellation. Any
    /// other string is ignored and no callback runs.
    /// </summary>
    public void OnPayFinish(string result)
    {
        switch (result)
        {
            case "0":
                OrderSuccess();
                break;
            case "1":
                OrderFailed();
                break;
            case "2":
                OrderCancel();
                break;
        }
    }
    #endregion

    void Awake()
    {

    }
    void Start()
    {

    }

    /// <summary>
    /// The enum's zero value, default(PackageType), means no override was set, so defaultPackage is
    /// shown instead.
    /// </summary>
    private void PopPackage(PackageType package, PackageType defaultPackage)
    {
        if (package == default(PackageType))
        {
            OpenPackage(defaultPackage);
        }
        else
        {
            OpenPackage(package);
        }
    }

    /// <summary>
    /// Static, so callers need no SDKManager instance. It does nothing for NoPackage or when no
    /// PackageControl exists. Otherwise it fetches the Package by its integer value through
    /// GameMain and shows it.
    /// </summary>
    public static void OpenPackage(PackageType package)
    {
        if (package == PackageType.NoPackage)
        {
            return;
        }
        if (PackageControl.Instance != null)
        {
            //防止弹出已经购买过的非重复性礼包
            if (Singleton<GameMain>.Instance.config.packageList != null)
            {
                // A match on Packtype alone is enough to return early without showing anything.
                var pt = Singleton<GameMain>.Instance.config.packageList.Find(p => p.Packtype == package);
                if (pt != null)
                {
                    return;
                }
            }
            PackageControl.Instance.Show(Singleton<GameMain>.Instance.GetPackage((int)package));
        }
    }

    /// <summary>
    /// The string argument is ignored. The last callback passed to PlayAds runs, and because it is
    /// never cleared, a repeated close notification runs it again.
    /// </summary>
    public void OnCloseAdvertising(string str)
    {
        if (ADFinishEvent != null)
        {
            ADFinishEvent();
        }
    }

    /// <summary>
    /// 根据特定概率调用android广告播放
    /// </summary>
    /// <param name="probability">激活概率</param>
    /// <param name="index">广告创意id</param>
    public void PlayAds(int probability, int index, Action call = null, float delayTimes = 0)
    {
        // Probabilities outside 1..100 show nothing. Random.Range(1, 101) yields 1 to 100
        // inclusive, and the ad plays when the roll is at most probability. With 30, rolls 1-30
        // play, a 30% chance; with 100 it always plays.
        if (1 > probability || probability > 100)
        {
            return;
        }
        int randomNum = UnityEngine.Random.Range(1, 101);
        if (probability < randomNum)
        {
            return;
        }
        // The delay runs as a coroutine on this component, so the ad never plays if the GameObject
        // is deactivated or destroyed before delayTimes elapses.
        StartCoroutine(WaitToAD(index, call, delayTimes));
    }

    private IEnumerator WaitToAD(int index, Action call = null, float delayTimes = 0)
    {
        yield return new WaitForSeconds(delayTimes);
        // Resolves to the PlayAds(int, Action) overload, which stores call as ADFinishEvent before
        // asking the host for the ad.
        PlayAds(index, call);
    }
    void Update()
    {
        //时长改为累加模式
        intervalAD += Time.deltaTime;
        if (!isOnGame)
        {
            gameRunTime += Time.deltaTime;
        }
        // At most one report per frame. With gameRunTime at 1.02 it sends "1" and moves the
        // threshold to 2. If one long frame passes several thresholds, later frames catch up one
        // report at a time, each sending the current floor.
        if (gameRunTime >= nextReportTime)
        {
            transmit(System.Math.Floor(gameRunTime).ToString());
            nextReportTime++;
        }
    }


    /// <summary>
    /// 播放暂停广告
    /// </summary>
    /// <param name="index">广告创意id</param>
    public void PlayAds(int index, Action call = null)
    {
        // Set before the call, so the callback stays registered even when CallToAndroid throws and
        // only the error is logged.
        ADFinishEvent = call;
        try
        {
            CallToAndroid("OpenAdvertising", index);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    public void QuitGame()
    {
        try
        {
            CallToAndroid("QuitGame");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// 播放暂停广告
    /// </summary>
    /// <param name="str">广告创意id</param>
    public void PlayAds(string str, Action call = null)
    {
        ADFinishEvent = call;
        try
        {
            CallToAndroid("OpenAdvertising", str);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }
    /// <summary>
    /// 传递广告播放时长
    /// </summary>
    /// <param name="str"></param>
    public void transmit(string str)
    {
        try
        {
            // Update passes whole seconds here as text, for example "3".
            CallToAndroid("ADTimeClock", str);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }
    /// <summary>
    /// 调用Android支付发起支付
    /// </summary>
    /// <param name="index">礼包计费代码</param>
    /// <param name="call">回调</param>
    public void Pay(int index, Action<PayResult> call)
    {
        // Replaces any earlier payment callback, so a result that arrives for an earlier Pay
        // reaches this newer callback.
        PayFinishEvent = call;
        try
        {
            CallToAndroid("Pay", index);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Looks up the current Activity through UnityPlayer on every call and invokes the named Java
    /// method with args. Exceptions propagate to the public callers, which catch and log them.
    /// </summary>
    private void CallToAndroid(string functionName, params object[] args)
    {
        AndroidJavaClass VideoPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = VideoPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(functionName, args);
    }

    /// <summary>
    /// 显示MoreGame模块
    /// </summary>
    public void ShowMoreGameModul()
    {
        try
        {
            CallToAndroid("MoreGame");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// One-shot: the flag turns later calls into no-ops, so the 40-point fonts and green bold
    /// labels are applied to the shared GUI.skin only once.
    /// </summary>
    private void SetGUI()
    {
        if (setGUI == true)
        {
            return;
        }
        setGUI = true;

        int fontSize = 40;
        GUI.skin.label.normal.textColor = Color.green;
        GUI.skin.label.fontStyle = FontStyle.Bold;
        GUI.skin.label.fontSize = fontSize;
        GUI.skin.button.fontSize = fontSize;
        GUI.skin.toggle.fontSize = fontSize;
        GUI.skin.box.fontSize = fontSize;
        GUI.skin.textField.fontSize = fontSize;
        GUI.skin.window.fontSize = fontSize;
    }

    private void WindowFunc(int id)
    {
        // Only window id 68 has content; any other id draws an empty window.
        switch (id)
        {
            case 68:
                BaseInfoDebugWindow();
                break;
        }
    }
    private void BaseInfoDebugWindow()
    {
        GUILayout.Space(50);
        scrollpos = GUILayout.BeginScrollView(scrollpos, GUILayout.Width(1000), GUILayout.Height(500));
        #region 设置获得按钮状态
        GUILayout.BeginHorizontal();
        string buttonname = string.Empty;
        // An unrecognised button type is reset through SetButton("1"), while the label shows 立即购买
        // for this frame.
        switch (m_buttonType)
        {
            case ButtonType.LJGM:
                buttonname = "立即购买";
                break;
            case ButtonType.LJHD:
                buttonname = "立即获得";
                break;
            case ButtonType.LJLQ:
                buttonname = "立即领取";
                break;
            default:
                buttonname = "立即购买";
                SetButton("1");
                break;
        }
        GUILayout.Label("当前按钮状态:" + buttonname);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("立即购买"))
        {
            SetButton("1");
        }

        if (GUILayout.Button("立即获得"))
        {
            SetButton("2");
        }

        if (GUILayout.Button("立即领取"))
        {
            SetButton("3");
        }

        GUILayout.EndHorizontal();
        #endregion

        #region 设置获得运营商
        GUILayout.BeginHorizontal();
        string operatename = string.Empty;
        // An unrecognised carrier is reset through SetOperate("1"), while the label shows 移动 for
        // this frame.
        switch (operate)
        {
            case OperateType.CM:
                operatename = "移动";
                break;
            case OperateType.CU:
                operatename = "联通";
                break;
            case OperateType.CT:
                operatename = "电信";
                break;
            default:
                SetOperate("1");
                operatename = "移动";
                break;
        }
        GUILayout.Label("当前按钮状态:" + operatename);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("移动"))
        {
            SetOperate("1");
        }

        if (GUILayout.Button("联通"))
        {
            SetOperate("2");
        }

        if (GUILayout.Button("电信"))
        {
            SetOperate("3");
        }

        GUILayout.EndHorizontal();
        #endregion

        #region 设置礼包id
        //设置金币不足时的礼包
        GUILayout.BeginHorizontal();
        GUILayout.Label("当前金币不足时弹出的礼包:" + m_coinlessPackage);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("设置金币不足礼包ID"))
        {
            coinlessvalue = GetPackageID();
            SetCoinlessPackage(coinlessvalue);
        }
        GUILayout.EndHorizontal();

        //设置返回按钮弹出的礼包
        GUILayout.BeginHorizontal();
        GUILayout.Label("当前返回主界面时弹出的礼包:" + m_enterhomePackage);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("设置返回主界面礼包ID"))
        {
            enterhomevalue = GetPackageID();
            SetHomePackage(enterhomevalue);
        }
        GUILayout.EndHorizontal();

        //设置金币商城中弹出的礼包
        GUILayout.BeginHorizontal();
        GUILayout.Label("当前进入金币商城界面时弹出的礼包:" + m_entershopcoinsPackage);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("设置返回主界面礼包ID"))
        {
            shopcoinsvalue = GetPackageID();
            SetShopCoinsPackage(shopcoinsvalue);
        }
        GUILayout.EndHorizontal();

        //设置任务面板中弹出的礼包
        GUILayout.BeginHorizontal();
        GUILayout.Label("当前进入任务弹窗界面时弹出的礼包:" + m_enterproupmissionPackage);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("设置返回主界面礼包ID"))
        {
            proupmissionvalue = GetPackageID();
            SetProupMissionPackage(proupmissionvalue);
        }
        GUILayout.EndHorizontal();
        #endregion

        GUILayout.EndScrollView();
    }

    private string GetPackageID()
    {
        // Random.Range with int arguments excludes the maximum, so this returns one of 10000 to
        // 10006 as text. The setters then parse it and cast it to PackageType.
        var id = UnityEngine.Random.Range(10000, 10007).ToString();
        return id;
    }
}
