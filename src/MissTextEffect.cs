/*
 * Drops a miss message from five units above its start position into place, shakes the camera
 * briefly, then hides it a second later and calls the callback. StartEffect cancels any earlier
 * tween and pending hide first; StopEffect kills the tween and hides the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using AFramework;

public class MissTextEffect : MonoBehaviour
{
    [SerializeField] private TextMesh[] TextList;

    private float mWidth;
    private Vector3 mOriginPos;
    void Awake()
    {
        Camera camera = Camera.main;
        float height = 2.0f * camera.orthographicSize;
        mWidth = height * camera.aspect;
        mOriginPos = transform.position;
    }

    public void SetText(string text)
    {
        for(int i=0;i<TextList.Length;i++)
        {
            TextList[i].text = text;
        }
    }

    public void StartEffect(Action callback, float delay)
    {
        gameObject.SetActive(true);
        DOTween.Kill(transform);
        // A hide still pending from an earlier run would cut this one short.
        StopAllCoroutines();

        for (int i = 0; i < TextList.Length; i++)
        {
            var curColor = TextList[i].color;
            curColor.a = 1f;
            TextList[i].color = curColor;
        }

        // Each run starts from the position captured in Awake, not from wherever an earlier run
        // left it.
        transform.position = mOriginPos + new Vector3(0, 5f, 0);
        transform.DOMoveY(mOriginPos.y, 0.2f).SetEase(Ease.Linear).SetDelay(delay).OnComplete( () => 
        {
            // A shake of amplitude 0.07 for 0.3 s lands as the text reaches its spot.
            SingletonMono<CameraShake>.instance.Shake(0.07f, 0.3f);
            StartCoroutine(CRDelayFunction(1f, () => {
                gameObject.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            }));
        });
    }

    IEnumerator CRDelayFunction(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    public void StopEffect()
    {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
    }
}
