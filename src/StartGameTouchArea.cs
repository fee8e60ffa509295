/*
 * Tap target that starts play. A tap is ignored while the review panel is shown. Otherwise the
 * area hides itself and either starts the stage in place or fades to black and loads the GamePlay
 * scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGameTouchArea : MonoBehaviour
{
    public GameStage stage;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
    void OnEnable()
    {
        Debug.Log("OnEnable");
    }

    void OnMouseDown()
    {
        if (!Helper.GD().stage.isShowReviewPanel)
        {
            // Hiding first stops a second tap from starting the game twice.
            gameObject.SetActive(false);
            Debug.Log("OnMouseDown");
            if (!Helper.GD().isWinToContinue)
            {
                stage.StartGame();
                Debug.Log("StartGame");
            }
            else
            {
                Debug.Log("GamePlay");
                // The fade to opaque and the scene load both take 0.2s, so the load comes once the
                // screen is black.
                stage.transitionBlack.gameObject.SetActive(true);
                stage.transitionBlack.DOColor(new Color(0,0,0,1), 0.2f);
                Helper.DW(0.2f, () => SceneManager.LoadScene("GamePlay"));
            }
        }
    }
    
}
