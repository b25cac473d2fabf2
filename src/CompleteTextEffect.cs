/*
 * Plays a pop-up completion message: StartEffect stops the combo text effect, shows this object,
 * optionally moves it to a random side, then bounces its text meshes in, holds them, and shrinks
 * them out while fading, hiding itself and calling the callback at the end. An optional background
 * sprite fades in and out alongside, and an optional row of pooled confetti effects starts with
 * random delays. StopEffect kills the tweens, hides the object and clears all confetti through the
 * pool manager.
 */
using UnityEngine;
using DG.Tweening;
using System;
using AFramework;

public class CompleteTextEffect : MonoBehaviour
{
    [SerializeField] private TextMesh[] TextList;
    [SerializeField] private SpriteRenderer FadeBackground;
    [SerializeField] private bool HaveConfettiFX = false;

    public bool IsRandomPos = false;
    private Vector3 mInitPos;

    private float mWidth;

    void Awake()
    {
        Camera camera = Camera.main;
        float height = 2.0f * camera.orthographicSize;
        mWidth = height * camera.aspect;
        mInitPos = transform.position;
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
        // Stops the combo text first, so that on the combo text itself the activation below stays.
        ManualSingletonMono<RingManager>.instance.GetComboText().StopEffect();
        gameObject.SetActive(true);

        // Kills tweens left on this transform from an earlier run so their completion callbacks
        // cannot hide the object mid-effect.
        DOTween.Kill(transform);
        if (IsRandomPos == true)
        {
            // Picks an x of 1.2 to 1.5 on either side with even odds, so 1.3 becomes -1.3 half the
            // time, and jitters y by up to one unit around the start position.
            var x = UnityEngine.Random.Range(1.2f, 1.5f);
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                x = -x;
            }
            transform.position = new Vector3(x,mInitPos.y + UnityEngine.Random.Range(-1f,1f), mInitPos.z);
        }


        for(int i=0;i<TextList.Length;i++)
        {
            var curColor = TextList[i].color;
            curColor.a = 1f;
            TextList[i].color = curColor;
        }

        // Timeline: hidden for delay s, bounces to 1.2 over 0.6 s, holds 1 s, shrinks over 0.3
        // s.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one * 1.2f, 0.6f).SetEase(Ease.OutBounce).SetDelay(delay).OnComplete(() => 
        {
            transform.DOScale(Vector3.zero, 0.3f).SetDelay(1f).OnUpdate(() =>
            {
                for (int i = 0; i < TextList.Length; i++)
                {
                    var textColor = TextList[i].color;
                    // Alpha follows the shrinking scale, so at scale 0.6 the text is 60% opaque;
                    // the shrink begins near 1.2, so alpha starts above one.
                    textColor.a = transform.localScale.x;
                    TextList[i].color = textColor;
                }
            }).OnComplete(() =>
            {
                gameObject.SetActive(false);

                if (callback != null)
                {
                    callback();
                }
            });
        });

        if (FadeBackground != null)
        {
            FadeBackground.gameObject.SetActive(true);
            var curColor = FadeBackground.color;
            curColor.a = 0f;
            FadeBackground.color = curColor;
            FadeBackground.DOFade(0.5f, 0.6f).OnComplete(() =>
            {
                FadeBackground.DOFade(0.0f, 0.27f).SetDelay(1f);
            });
        }

        if (HaveConfettiFX == true)
        {
            // Five confetti effects are spread at x = -1.5, -0.75, 0, 0.75 and 1.5, each at z
            // -100.
            var beginPosX = -1.5f;

            for (int i = 0; i < 5; i++)
            {
                var itemFx = SingletonMono<PoolManager>.instance.GetConfettiFX();
                itemFx.transform.position = new Vector3(beginPosX, UnityEngine.Random.Range(-1f, 1f), -100f);
                var ps = itemFx.GetComponent<ParticleSystem>();
                var main = ps.main;
                main.startDelay = UnityEngine.Random.Range(0.5f, 1.5f);
                itemFx.StartEffect();
                beginPosX += 0.75f;
            }
        }
    }

    public void StopEffect()
    {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
        SingletonMono<PoolManager>.instance.RemoveAllConfettiFX();
    }
}
