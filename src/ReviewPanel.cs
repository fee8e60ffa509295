using DG.Tweening;
using UnityEngine;

/// <summary>
/// The rate-the-game panel; GameStage plays its open animations and handles its buttons.
/// </summary>
public class ReviewPanel : MonoBehaviour
{
    public DOTweenAnimation[] openAnim;
}
