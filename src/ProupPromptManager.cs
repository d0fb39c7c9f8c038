/*
 * A modal prompt panel with a message and two buttons, reached through the static Instance that
 * Awake sets. Show fills the text, rebinds both buttons to the caller's success or failure
 * callback and pauses time while a game is running. ClosePanel restores time and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ProupPromptManager : MonoBehaviour
{
    public static ProupPromptManager Instance;
    /// <summary>
    /// Guards Init so the child lookups run once, whether Awake or Show calls it first.
    /// </summary>
    private bool isInit;
    private Text promptMessage;
    private Button buy;
    private Button close;
    private Text buytxt;
    private string buyLabel;
    private Package pack;
    private int one = 0;
    private int two = 0;

    void Awake()
    {
        Instance = this;
        Init();
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    protected void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        promptMessage=GlobalTools.FindChild<Text>(transform,"back_txt_message");
        buy=GlobalTools.FindChild<Button>(transform,"back_btn_buynow");
        buytxt = buy.GetComponentInChildren<Text>();
        // The button's original caption is cached so Show can put it back after the quit prompt
        // has replaced it with 是的.
        buyLabel = buytxt.text;
        close=GlobalTools.FindChild<Button>(transform,"back_btn_later");
    }

    /// <param name="message">提示内容。</param>
    /// <param name="successCall">购买成功回调。</param>
    /// <param name="failedCall">购买失败回调。</param>
    public void Show(string message, Action successCall = null, Action failedCall = null)
    {
        Init();
        if (GameController.Instance.IsStarted)
        {
            Time.timeScale = 0;
        }
        gameObject.SetActive(true);
        // Clearing first keeps callbacks from an earlier Show from firing as well.
        close.onClick.RemoveAllListeners();
        close.onClick.AddListener(() =>
        {
			if (failedCall != null)
			{
				failedCall();
			}
			ClosePanel();
        });
        promptMessage.text = message;
        buy.onClick.RemoveAllListeners();
        buy.onClick.AddListener(() => 
        {
            // Closing first resets timeScale and hides the panel, so a successCall that opens
            // another popup is not undone afterwards.
            ClosePanel();
            if (successCall != null)
            {
                successCall();
            }
        });
        if (ProupPromptManager.Instance != null) {
            if (message == "真的要离开了吗？")
            {
                buytxt.text = "是的";
            }   
            else
            {
                buytxt.text = buyLabel;
            }
        }
    }

    public void ClosePanel()
    {
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        gameObject.SetActive(false);
    }

}
