using System;
using UnityEngine;

/// <summary>
/// Offers an extra life when a ball reaches the cannon. The game stands still while it is open.
/// </summary>
public class ExtraPanel : MonoBehaviour
{
    public GameStage stage;
    public Action sucessAct;
    public Action failedAct;

    void OnEnable()
    {
        stage.isOnExtraLifePause = true;
        Time.timeScale = 0f;
    }

    public void UseLifeBtnClick()
    {
        stage.LifeNum = stage.LifeNum - 1;
        Close();
        if (sucessAct != null)
        {
            sucessAct();
        }
    }

    public void GiveUpBtnClick()
    {
        Close();
        if (failedAct != null)
        {
            failedAct();
        }
    }

    void Close()
    {
        Helper.GD().audioSourcePlayer.PlayWithName("btn");
        stage.isOnExtraLifePause = false;
        Time.timeScale = 1f;
        gameObject.SetActive(false);
    }
}
