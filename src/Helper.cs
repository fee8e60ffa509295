/*
 * Static shortcuts and utilities shared across the game. They reach the GameData singleton and its
 * save data, delay actions, parse colours, pick coin denominations, abbreviate numbers, cache
 * screen edges in world space, run DOTween flash effects and look up localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class Helper: MonoBehaviour
{
    private static float leftPoint = 0f;
    private static float rightPoint = 0f;

    /// <summary>
    /// Coin denominations in ascending order; FindRightCoinNum depends on this order.
    /// </summary>
    public static readonly int[] CoinNumArr = new[] {1,2,5,10,20,50,100,200,500};

    private static readonly SortedDictionary<int, string> abbrevations = new SortedDictionary<int, string>()
    {
        {1000,"K"},
        {1000000,"M"},
        {1000000000,"B"}
    };
    
    public static GameData GD()
    {
        return GameData.instance;
    }

    /// <summary>
    /// Delegates to GameData, so GameData.instance must exist before any delayed action is
    /// scheduled.
    /// </summary>
    public static Coroutine DW(float delay, System.Action act, bool isRealTime = false)
    {
        return GD().DoActionWithDelay(delay, act, isRealTime);
    }

    public static Coroutine DE(System.Func<bool> exist, System.Action act)
    {
        return GD().DoActionAfterExist(exist, act);
    }

    public static GameSaveData SV()
    {
        return GameData.instance.gameSaveData;
    }

    public static Color GetColorByHexString(string hexString)
    {
        var myColor = new Color();
        ColorUtility.TryParseHtmlString(hexString, out myColor);
        return myColor;
    }

    /// <summary>
    /// Returns the largest denomination not above the total, e.g. 37 passes 1,2,5,10,20 and breaks
    /// at 50, giving 20. For totals below 1 the loop breaks at once and the initial 500 is
    /// returned.
    /// </summary>
    public static int FindRightCoinNum(int totalCoinNum)
    {
        var resCoin = CoinNumArr[CoinNumArr.Length-1];
        foreach (var c in CoinNumArr)
        {
            if (totalCoinNum < c)
            {
                break;
            }
            resCoin = c;
        }

        return resCoin;
    }

    public static float GetBallReadWidth(Ball ball)
    {
        // Width is the x scale multiplied by 224.
        return ball.transform.localScale.x * 224;
    }

    public static string GetSaveDataPath(){
        return Application.persistentDataPath + "/sav";
	}

    /// <summary>
    /// The viewport x of 0 is converted once through Camera.main and cached; 0 marks "not yet
    /// computed", so a result of exactly 0 is recomputed on each call.
    /// </summary>
    public static float GetLeftPoint()
    {
        if (leftPoint == 0f)
        {
            var leftPointVector = new Vector2(0, 0);
            leftPoint = Camera.main.ViewportToWorldPoint(leftPointVector).x;
        }

        return leftPoint;
    }
    
    /// <summary>
    /// Same caching as GetLeftPoint, using viewport x = 1 for the right edge.
    /// </summary>
    public static float GetRightPoint()
    {
        if (rightPoint == 0)
        {
            var rightPointVector=new Vector2(1,0);
            rightPoint = Camera.main.ViewportToWorldPoint(rightPointVector).x;
        }
        return rightPoint;
    }

    /// <summary>
    /// Each loop switches to red, holds 0.25s, restores the colour read at call time and holds
    /// 0.25s, so the default 4 loops last 2 seconds.
    /// </summary>
    public static void TextRedFlashEffect(Text text, int loop = 4)
    {
        var se = DOTween.Sequence();
        var originColor = text.color;
        se.Append(text.DOColor(Color.red, 0f));
        se.AppendInterval(0.25f);
        se.Append(text.DOColor(originColor, 0f));
        se.AppendInterval(0.25f);
        se.SetLoops(loop);
        se.Play();
    }
    
    public static void SpriteRedFlashEffect(SpriteRenderer text)
    {
        var se = DOTween.Sequence();
        var originColor = text.color;
        se.Append(text.DOColor(Color.red, 0f));
        se.AppendInterval(0.25f);
        se.Append(text.DOColor(originColor, 0f));
        se.AppendInterval(0.25f);
        se.SetLoops(4);
        se.Play();
    }
    
    /// <summary>
    /// Toggles full transparency every 0.05s; 30 loops of 0.1s give a 3-second blink.
    /// </summary>
    public static void SpriteInvisibleFlashEffect(SpriteRenderer text)
    {
        var se = DOTween.Sequence();
        var originColor = text.color;
        se.Append(text.DOColor(new Color(1, 1,1,0), 0f));
        se.AppendInterval(0.05f);
        se.Append(text.DOColor(originColor, 0f));
        se.AppendInterval(0.05f);
        se.SetLoops(30);
        se.Play();
    }

    /// <summary>
    /// Checks the largest suffix first. For 1234567: 1234567/1000000*100 = 123.4567, floored to
    /// 123, /100 = 1.23, giving "1.23M". Abs lets negatives match, e.g. -1500 gives "-1.5K". Values
    /// below 1000 are truncated to int, so 999.9 gives "999".
    /// </summary>
    public static string AbbreviateNumber(float number)
	{
		for( var i = abbrevations.Count - 1; i >= 0; i-- )
		{
			var pair = abbrevations.ElementAt( i );
			if(Mathf.Abs(number) >= pair.Key) {
				return (Mathf.Floor(number/pair.Key*100) / 100).ToString("0.##") + pair.Value;
			}
		}
		return ((int) number).ToString();
	}

    public static double GetLocalTime()
    {
        // Seconds since the Unix epoch in UTC, with a fractional part.
        return System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
    }

    /// <summary>
    /// Goes through I2's LocalizedString conversions, so the string returned is the translated text
    /// for the key.
    /// </summary>
    public static string Loc(string keyword)
    {
        LocalizedString locWord = keyword;
        return locWord;
    }
}
