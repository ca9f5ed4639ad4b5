/*
 * Plays the coin-collect animation toward the object named CoinRewardTarget. Start finds that
 * target, copies the serialized coin list into a working list, puts the animator in its idle state
 * and raises the bottom offset in proportion to the screen aspect. Tween waits WaitBeforeTween
 * seconds, triggers the exit animation and reparents the coins. It then starts each coin's tween
 * 0.1 s apart. onStart goes to the first coin's StartTween and onComplete to the last one's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CollectEarningTween : MonoBehaviour
{
    [SerializeField] private List<LevelSuccessCoinAnimationComponent> coinAnimationComponents;
    [SerializeField] private Animator coinsAnimator;
    [SerializeField] private Transform tweenAnimationRoot;
    [SerializeField] private Transform coinsTransform;
    [SerializeField] private RectTransform _rectTransform;
    
    private GameObject _coinScoreBar;
    private RectTransform _coinScoreBarRectTransform;

    [SerializeField]
    private float WaitBeforeTween = 0.175f;
    private List<LevelSuccessCoinAnimationComponent> activeCoinAnimationComponents = new List<LevelSuccessCoinAnimationComponent>();

    private void Start()
    {
        // Find returns null when no active object has this name, and the next line would then
        // throw. The target must exist when Start runs.
        _coinScoreBar = GameObject.Find("CoinRewardTarget");
        _coinScoreBarRectTransform = _coinScoreBar.transform as RectTransform;

        activeCoinAnimationComponents.AddRange(coinAnimationComponents);
        coinsAnimator.SetTrigger("Idle");
        
        var aspect = Camera.main.aspect;
        // The bottom offset is 265 divided by the aspect: an aspect of 0.5 gives 530, and an
        // aspect of 2 gives 132.5.
        _rectTransform.offsetMin = new Vector2(_rectTransform.offsetMin.x, 265 / aspect);
    }

    public void Tween(Action onStart, Action onComplete)
    {
        StartCoroutine(WaitAndStartTweens(onStart, onComplete));
    }

    /// <summary>
    /// Both callbacks are invoked without a null check, so callers must pass non-null actions. The
    /// list must also hold at least one coin.
    /// </summary>
    private IEnumerator WaitAndStartTweens(Action onStart, Action onComplete)
    {
        yield return new WaitForSeconds(WaitBeforeTween);
        
        coinsAnimator.SetTrigger("Exit");
        
        coinsTransform.SetParent(tweenAnimationRoot);
        
        var waitSeconds = new WaitForSeconds(.1f);
        activeCoinAnimationComponents[0].gameObject.SetActive(true);
        activeCoinAnimationComponents[0].tweenTarget = _coinScoreBarRectTransform;
        activeCoinAnimationComponents[0].StartTween(() => { onStart(); });
        yield return waitSeconds;
        // The loop covers only the middle coins; the first and last coins are handled outside it
        // because they carry the callbacks.
        for (int i = 1; i < activeCoinAnimationComponents.Count - 1; i++)
        {
            activeCoinAnimationComponents[i].gameObject.SetActive(true);
            activeCoinAnimationComponents[i].tweenTarget = _coinScoreBarRectTransform;
            activeCoinAnimationComponents[i].StartTween(() => { });
            yield return waitSeconds;
        }
        
        activeCoinAnimationComponents[activeCoinAnimationComponents.Count-1].gameObject.SetActive(true);
        activeCoinAnimationComponents[activeCoinAnimationComponents.Count-1].tweenTarget = _coinScoreBarRectTransform;
        activeCoinAnimationComponents[activeCoinAnimationComponents.Count-1].StartTween(() => { onComplete(); });
    }
}
