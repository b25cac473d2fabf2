/*
 * Pooled sprite ring that, placed at a given spot, grows from scale 2 to 30 over 0.9 s while
 * fading from 0.4 alpha to clear in 0.4 s, then returns to the pool.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

public class RingExplodeEffect : PooledObject {
    private SpriteRenderer mRenderer;

    void Awake()
    {
        mRenderer = GetComponent<SpriteRenderer>();
    }
    public void Play(Vector3 pos)
    {
        transform.position = pos;
        transform.localScale = new Vector3(2, 2, 2);

        var rendererColor = mRenderer.color;
        rendererColor.a = 0.4f;
        mRenderer.color = rendererColor;
        mRenderer.DOFade(0.0f, 0.4f);
        transform.DOScale(30f, 0.9f).OnComplete(() => 
        {
            ReturnToPool();
        }); 
    }
}
