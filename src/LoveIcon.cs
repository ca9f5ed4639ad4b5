/*
 * Icon created from a Resources prefab that pulses forever. Each cycle tweens the scale to 0.8
 * over half a second and then to 0.1 over another half second. The coroutine waits for both tweens
 * before starting the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LoveIcon : MonoBehaviour
{
    private const string _ResourcePath = "Dialog/Love";


    // Start is called before the first frame update
    void Start()
    {
        

        StartCoroutine(pump());

   
    }
    private IEnumerator pump()
    {
  

        while (true)
        {
            // A fresh flag each cycle. WaitUntil checks it every frame, so the next cycle starts
            // only after the shrink tween completes.
            var startPump = false;

            this.transform.DOScale(0.8f, 0.5f).OnComplete(
                     () =>
                {
                    this.transform.DOScale(0.1f, 0.5f).OnComplete(
                        () =>
                        {
                            startPump = true;
                        }
                        );
                });
            yield return new WaitUntil(() => startPump);


        }
    }

    public static GameObject Create(Transform parent)
    {
        return Instantiate(Resources.Load<LoveIcon>(_ResourcePath), parent).gameObject;
    }  
}
