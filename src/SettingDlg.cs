/*
 * A settings popup that shows each stored preference as an On/Off pair of child objects and writes
 * changes back to LocalDB when a button handler runs. init reads every preference and refreshes
 * the panels. The lock helpers replace the On/Off pair with a Lock child when the current game
 * mode or the Vegas rule rules that option out, and the matching click handlers return early under
 * the same conditions. While the popup is fully shown, game time is frozen. Vegas changes go
 * through changeModeDlg, which calls back into onStartNewGame or onResumeGame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class SettingDlg : BasePopupUI
{
    public BottomPanel bottom;
    public Transform soundPanel;
    public Transform musicPanel;
    public Transform deal3Panel;
    public Transform allWinningPanel;
    public Transform vegasPanel;
    public Transform leftHandedPanel;
    public Transform cardFacePanel;
    public Transform cardBackPanel;
    public Transform languagePanel;
    public Transform themePanel;
    public Transform autoPromptPanel;
    public Transform dailyPushPanel;
	public Transform gameStatePanel;
	public Transform vegasCumulationPanel;
    public ChangeModeDlg changeModeDlg;
    public SelectDlg cardBackDlg;
    public SelectDlg cardFaceDlg;
    public SelectDlg themeDlg;
    public SelectDlg languageDlg;
    public GameObject[] cardFaces;

    private void Awake()
    {
        trans = transform;
        // The four picker dialogs start hidden and are opened only by their buttons.
        cardBackDlg.gameObject.SetActive(false);
        cardFaceDlg.gameObject.SetActive(false);
        themeDlg.gameObject.SetActive(false);
        languageDlg.gameObject.SetActive(false);
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);

        init();

        // Hiding the card back, card face, theme or language dialog re-runs init, so the previews
        // pick up the new choice.
        cardBackDlg.onHideCallback = cardFaceDlg.onHideCallback = themeDlg.onHideCallback = languageDlg.onHideCallback = init;
    }

    public override void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        base.hide(immediate, hideCompleteEvent);
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        // A time scale of zero stops scaled time, so the game stays paused until the hide
        // animation ends and restores normal speed.
        Time.timeScale = 0f;
    }

    public override void HideAnimationEnd(bool immediate)
    {
        base.HideAnimationEnd(immediate);
        Time.timeScale = 1f;
    }

    void init()
    {
        setValue(soundPanel, LocalDB.soundOn);
        setValue(musicPanel, LocalDB.musicOn);
        setValue(deal3Panel, LocalDB.solitaireDeal3);
		setValue(leftHandedPanel, LocalDB.getLeftHand());
        setValue(autoPromptPanel, LocalDB.getAutoPrompt());
        setValue(dailyPushPanel, LocalDB.getDailyPush());
		setGameStateLock(gameStatePanel, LocalDB.getGameState());
		setAllWinningLock(allWinningPanel, LocalDB.allwinning);
        setVegasLock(vegasPanel, LocalDB.solitaireRuleVegas);
        setVegasCumulationLock(vegasCumulationPanel, LocalDB.getVegasCumulation());
        cardBackPanel.Find("CardBack").GetComponent<Image>().sprite = Game.instance.cardBackSprite;
        // Only the card face whose index equals the stored id is shown. If the id is outside the
        // array, every face stays hidden.
        for (int i = 0; i < cardFaces.Length; i++)
        {
            cardFaces[i].SetActive(i == LocalDB.getCardFaceId());
        }
        themePanel.Find("Theme").GetComponent<Image>().sprite = Game.instance.themeSprite;
        languagePanel.Find("Text").GetComponent<Text>().text = LanguageSelect.TranslateLanguageName(LocalDB.getLanguageId());
    }

    /// <summary>
    /// In Daily mode the Vegas option is locked. Both On and Off are hidden, and only Lock shows.
    /// </summary>
    void setVegasLock(Transform panel, bool ison)
    {
        if (panel == null)
        {
            return;
        }

        if(Game.instance.getGameMode() == Game.GameMode.Daily)
        {
            panel.Find("Lock").gameObject.SetActive(true);
            panel.Find("On").gameObject.SetActive(false);
            panel.Find("Off").gameObject.SetActive(false);
        }
        else
        {
            setValue(panel, ison);
            panel.Find("Lock").gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// All-winning is locked while the Vegas rule is on, the same condition under which
	/// onAllWinning ignores clicks.
	/// </summary>
	void setAllWinningLock(Transform panel, bool ison)
	{
		if (panel == null)
		{
			return;
		}

		if(LocalDB.solitaireRuleVegas)
		{
			panel.Find("Lock").gameObject.SetActive(true);
			panel.Find("On").gameObject.SetActive(false);
			panel.Find("Off").gameObject.SetActive(false);
		}
		else
		{
			setValue(panel, ison);
			panel.Find("Lock").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Cumulation is available only outside Daily mode and with the Vegas rule on. Either failing
	/// condition shows the Lock.
	/// </summary>
	void setVegasCumulationLock(Transform panel, bool ison)
	{
		if (panel == null)
		{
			return;
		}

		if(Game.instance.getGameMode() == Game.GameMode.Daily || !LocalDB.solitaireRuleVegas)
		{
			panel.Find("Lock").gameObject.SetActive(true);
			panel.Find("On").gameObject.SetActive(false);
			panel.Find("Off").gameObject.SetActive(false);
		}
		else
		{
			setValue(panel, ison);
			panel.Find("Lock").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The game-state option is locked in Daily mode, matching the guard in OnGameState.
	/// </summary>
	void setGameStateLock(Transform panel, bool ison)
	{
		if (panel == null)
		{
			return;
		}

		if(Game.instance.getGameMode() == Game.GameMode.Daily)
		{
			panel.Find("Lock").gameObject.SetActive(true);
			panel.Find("On").gameObject.SetActive(false);
			panel.Find("Off").gameObject.SetActive(false);
		}
		else
		{
			setValue(panel, ison);
			panel.Find("Lock").gameObject.SetActive(false);
		}
	}

    public void onClose()
    {
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		hide();
    }

    public void onShare()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // The share dialog opens every time. The new-card dialog is sent only while LocalDB
        // reports no share key.
        RiseSdk.Instance.Share();
        if (!LocalDB.HasKeyHasShare())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowGetNewCardDlg);
        }
    }

    public void onSound()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // Each toggle flips the stored flag first and then reads it back, so the panel and the
        // audio player show the value LocalDB now holds.
        LocalDB.updateSoundState(!LocalDB.soundOn);
        setValue(soundPanel, LocalDB.soundOn);
        AudioPlayer.instance.updateSoundState(LocalDB.soundOn);
    }

    public void onMusic()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateMusicState(!LocalDB.musicOn);
        setValue(musicPanel, LocalDB.musicOn);
        AudioPlayer.instance.updateMusicState(LocalDB.musicOn);
    }

    public void on3Cards()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateSolitaireDeal3(!LocalDB.solitaireDeal3);
        setValue(deal3Panel, LocalDB.solitaireDeal3);
        Game.instance.updateDeal3(LocalDB.solitaireDeal3);
    }

    public void onAllWinning()
    {
		// This guard mirrors setAllWinningLock: clicks on a locked panel do nothing, and no sound
		// plays.
		if (LocalDB.solitaireRuleVegas)
		{
			return;
		}
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateAllWinning(!LocalDB.allwinning);
        setValue(allWinningPanel, LocalDB.allwinning);
    }

    public void onVegasMode()
    {
        if (Game.instance.getGameMode() == Game.GameMode.Daily)
        {
            return;
        }
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // The Vegas flag is not changed here. changeModeDlg decides between onStartNewGame and
        // onResumeGame.
        changeModeDlg.show();
    }

    public void onLeftHanded()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateLeftHand();
        setValue(leftHandedPanel, LocalDB.getLeftHand());
        // Bottom buttons swap sides, with true passed only outside Daily mode.
        bottom.exchangePos((Game.instance.getGameMode() != Game.GameMode.Daily));
    }

    public void OnAutoPrompt()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateAutoPrompt();
        // The prompt timer restarts right after the setting changes, so the new setting applies
        // from then on.
        Game.instance.restartCheckAutoPromptTimer();
        setValue(autoPromptPanel, LocalDB.getAutoPrompt());
    }

    public void onLanguage()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        languageDlg.show();
    }

    public void onCardFace()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        cardFaceDlg.show();
    }

    public void onCardBack()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        cardBackDlg.show();
    }

    public void onTheme()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        themeDlg.show();
    }

    public void onHelp()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowHelpDlg);
    }

    public void onExit()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // The game is saved before the quit dialog is requested.
        Game.instance.saveGame();
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowQuitDlg);
    }

	public void onContact()
	{
		// Only the button sound plays. No other action follows.
		AudioPlayer.instance.playSound (Global.GameSound.button.ToString ());
	}

	/// <summary>
	/// Shows exactly one of the panel's On and Off children. A null panel is skipped, so unassigned
	/// panels are tolerated.
	/// </summary>
	private void setValue(Transform panel, bool on)
    {
        if (panel == null)
        {
            return;
        }
        panel.Find("On").gameObject.SetActive(on);
        panel.Find("Off").gameObject.SetActive(!on);
    }

    public void onStartNewGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // Both popups close first, with the mode dialog closing immediately. Then the Vegas flag
        // is flipped and a game starts in the resulting mode.
        changeModeDlg.hide(true);
        hide();
        LocalDB.updateSolitaireVegasMode(!LocalDB.solitaireRuleVegas);
        setValue(vegasPanel, LocalDB.solitaireRuleVegas);

        // After the flip, all-winning with Vegas off gives Winning. Vegas on gives VegasMode, even
        // with all-winning set. For example, all-winning true and Vegas going from false to true
        // gives VegasMode.
        if(LocalDB.allwinning && !LocalDB.solitaireRuleVegas)
        {
            Game.instance.startNewGame(Game.GameMode.Winning, string.Empty);
        }
        else if(LocalDB.solitaireRuleVegas)
        {
            Game.instance.startNewGame(Game.GameMode.VegasMode, string.Empty);
        }
        else
        {
            Game.instance.startNewGame(Game.GameMode.Random, string.Empty);
        }
    }

    public void onResumeGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // The flag is flipped here too, but no new game starts. The locks that depend on it,
        // all-winning and cumulation, are refreshed so they follow the new value.
        LocalDB.updateSolitaireVegasMode(!LocalDB.solitaireRuleVegas);
		setAllWinningLock(allWinningPanel, LocalDB.allwinning);
		setVegasCumulationLock(vegasCumulationPanel, LocalDB.getVegasCumulation());
        setValue(vegasPanel, LocalDB.solitaireRuleVegas);
        changeModeDlg.hide();
    }

    public void OnDailyPush()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        LocalDB.updateDailyPush();
        setValue(dailyPushPanel, LocalDB.getDailyPush());
    }

	public void OnGameState()
	{
		if (Game.instance.getGameMode() == Game.GameMode.Daily)
		{
			return;
		}

		AudioPlayer.instance.playSound (Global.GameSound.button.ToString ());
		LocalDB.updateGameState();
		setValue(gameStatePanel, LocalDB.getGameState());
		// The bottom panel is redrawn for the current mode after the stored game-state setting
		// changes.
		bottom.ShowMode (Game.instance.getGameMode ());
	}

	public void OnVegasCumulation()
	{
		// This uses the same condition as setVegasCumulationLock, so a locked panel ignores taps.
		if (Game.instance.getGameMode() == Game.GameMode.Daily || !LocalDB.solitaireRuleVegas)
		{
			return;
		}

		AudioPlayer.instance.playSound (Global.GameSound.button.ToString ());
		LocalDB.updateVegasCumulation();
		setValue(vegasCumulationPanel, LocalDB.getVegasCumulation());
	}
}
