/// <summary>
/// Message ids that MsgFacade.sendMsg hands to every registered mediator; each one names a dialog
/// or loading event.
/// </summary>
public class MsgDefine
{
    public enum MsgID
    {
        /// <summary>
        /// Members after None count up by one from 0, so inserting or reordering members shifts the
        /// value of every member that follows.
        /// </summary>
        None = 0,
        //new game
        ShowWinDlg,
        ShowGameOptionDlg,

        //menu
        ShowSettingDlg,
        ShowHelpDlg,
        ShowStatisticsDlg,
        ShowHighScoreDlg,
        ShowNewRecordDlg,
        ShowDailyDlg,
        HideDailyDlg,//daily
        ShowTrophyRoomDlg,

        //daily
        ShowDailyQuitDlg,
        ShowDailyOptionDlg,
        HideDailyOptionDlg,
        ShowDailyWinDlg,
        HideDailyWinDlg,

        //RankListUI
        ShowRankListDlg,

        ShowNoValidDlg,

        ShowInputNameDlg,

        ShowGetNewCardDlg,

        ShowQuitDlg,

        LoadingRanking,

        LoadingVictory,

        ShowTipDlg,

        ShowEvaluateDlg,

    }
}
