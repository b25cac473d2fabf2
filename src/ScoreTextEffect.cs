using UnityEngine;
using DG.Tweening;
using AFramework;

/// <summary>
/// Pooled score label that sets its text, starts at one point and glides to another over 0.8 s,
/// then returns to the pool.
/// </summary>
public class ScoreTextEffect : PooledObject {

    public TextMesh[] TextList;
    public void Play(Vector3 pos, Vector3 targetPos, string text)
    {
        gameObject.SetActive(true);
        DOTween.Kill(transform);

        for(int i = 0; i <TextList.Length; i++)
        {
            TextList[i].text = text;
        }

        transform.position = pos;
        transform.DOMove(targetPos, 0.8f).OnComplete(() => 
        {
            ReturnToPool();
        });
    }
}
