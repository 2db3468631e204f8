/*
 * Shows its texts one at a time, advanced by Next, while holding the game in the Dialog state.
 * After the last text, or on Skip, it returns to Action, shows the exit caption and control tip,
 * activates the exit cutscene and hides itself. Enabling it shows a banner ad unless the game is
 * commercial; disabling or destroying it removes the banner.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoalDialog : MonoBehaviour
{
    public string[] texts;
    public Cutscene exitCutscene;

    /// <summary>
    /// Index of the text on screen; it is not reset when the dialog is enabled again.
    /// </summary>
    int textIndex;
    public Text text;

    public bool state = true;
    public int exitTipTouch = -1;
    public int exitTipTilt = -1;

    public string exitCaption = string.Empty;

    void Awake()
    {
        // The exit cutscene stays inactive until this dialog closes.
        if (exitCutscene != null)
        {
            exitCutscene.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // A dialog with state false hides at Start. Cutscene sets state true before enabling it.
        // OnEnable's scroll has already set the Dialog state, so the state before it is restored.
        if (!state) { Game.SetState(Game.previousState); gameObject.SetActive(false); }
    }

    IEnumerator ScrollTexts()
    {
        // Reapplies the text and the Dialog state every frame, so a Next call shows the following
        // text one frame later; past the last index the loop exits.
        while (textIndex < texts.Length)
        {
            Game.SetState(GameState.Dialog);
            text.text = texts[textIndex];
            yield return null;
        }

        #region Show Caption at the Exit of Last Cutscene
        {
            Game.SetState(GameState.Action);
            if (exitCaption != string.Empty)
            {
                CaptionManager.ShowText(exitCaption, 10, Color.white, CaptionPosition.CenterTop);
            }
            if (Game.useTilt) { CaptionManager.ShowImageTip(exitTipTilt, 10); }
            else { CaptionManager.ShowImageTip(exitTipTouch, 10); }
        }
        #endregion

        if (exitCutscene != null)
        {
            exitCutscene.gameObject.SetActive(true);
        }
        AdmobAd.Instance().DestroyBannerAd();
        gameObject.SetActive(false);
    }

    void Update()
    {

    }

    void OnEnable()
    {
        if (!Game.Instance.isCommercial)
        {
            AdmobAd.Instance().ShowBannerAd();
            // Banner at the middle left, offset by 3% of screen width floored: 57 on a 1920-wide
            // screen.
            AdmobAd.Instance().RepositionBannerAd(AdmobAd.AdLayout.Middle_Left, Mathf.FloorToInt(Screen.width * .03f), 0);
        }
        StartCoroutine(ScrollTexts());
    }

    public void Next()
    {
        textIndex++;
    }

    void OnDisable()
    {
        AdmobAd.Instance().DestroyBannerAd();
    }
    
    void OnDestroy()
    {
        AdmobAd.Instance().DestroyBannerAd();
    }

    public void Skip()
    {
        AdmobAd.Instance().DestroyBannerAd();

        StopCoroutine("ScrollTexts");

        #region Show Caption at the Exit of Last Cutscene
        {
            if (exitCaption != string.Empty)
            {
                CaptionManager.ShowText(exitCaption, 10, Color.white, CaptionPosition.CenterTop);
            }
            if (Game.useTilt) { CaptionManager.ShowImageTip(exitTipTilt, 10); }
            else { CaptionManager.ShowImageTip(exitTipTouch, 10); }
        }
        #endregion

        if (exitCutscene != null)
        {
            exitCutscene.gameObject.SetActive(true);
        }

        Game.SetState(GameState.Action);
        gameObject.SetActive(false);
    }
}
