/*
 * The ball the player fires: a pooled object that pulses in place while idle, then flies upward
 * and spins once FireBullet runs. Each block it passes through raises its hit counter. When it
 * leaves the top of the screen, that counter decides whether the combo resets and whether the game
 * is lost.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

public class BulletObject : PooledObject
{
	public float Speed = 1500f;

	MeshRenderer mRenderer;
	Rigidbody mBody;
	TrailRenderer mTrail;

	int mHitCount;

	protected Tweener mIdleTween;

    protected virtual void Awake()
	{
		mRenderer = GetComponent<MeshRenderer>();
		mBody = GetComponent<Rigidbody>();
		mTrail = GetComponent<TrailRenderer>();

		// The speed value is reused as the rigidbody's angular velocity cap.
		mBody.maxAngularVelocity = Speed;
	}

	protected virtual void OnEnable()
	{
		mBody.velocity = Vector3.zero;
		mBody.angularVelocity = Vector3.zero;
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		mTrail.Clear();
		mHitCount = 0;
	}

	protected virtual void OnDisable()
	{

	}

	public virtual void PlayIdle()
	{
		if (mIdleTween != null)
		{
			mIdleTween.Kill();
		}
        
		// Idle size grows 5% per combo step, capped at GlobalInfo.BallMaxComboScale; e.g. combo 4
		// gives 1.2 when the cap allows it.
		var scale = Mathf.Min(1f + ManualSingletonMono<RingManager>.instance.CurrentCombo * 0.05f, GlobalInfo.BallMaxComboScale);
		var newScale = GlobalInfo.BallDefaultScale * scale;
		transform.localScale = new Vector3(newScale, newScale, newScale);
		mIdleTween = transform.DOScale(0.513f * scale, 1f).SetEase(Ease.OutBounce).SetLoops(-1, LoopType.Yoyo);
	}

	static float sRotateDuration = 0.3f;

	public virtual void FireBullet()
	{
		// Killing every tween on the transform stops the idle pulse before the flight tweens
		// start.
		DOTween.Kill(transform);

		transform.rotation = Quaternion.Euler(Vector3.zero);
		// The flight covers Speed world units upward in one second, e.g. 1500 with the default
		// value.
		transform.DOMoveY(transform.position.y + Speed, 1f);
		transform.DOLocalRotate(transform.localEulerAngles + new Vector3(0f, 0f, 360f), sRotateDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear)
		         .SetLoops(-1, LoopType.Incremental);

		ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.FIRE);
	}

	void Update()
	{
		if(ManualSingletonMono<GameManager>.instance == null || !ManualSingletonMono<GameManager>.instance.IsInited())
		{
			return;
		}
		if (gameObject.activeSelf)
		{
			var screenPos = Camera.main.WorldToScreenPoint(transform.position);
			if (screenPos.y > Screen.height)
			{
				// A ball that broke at most one block ends the combo, and one that broke none also
				// loses the game.
				if (mHitCount <= 1)
				{
					ManualSingletonMono<RingManager>.instance.ResetCombo();
				}

				if (mHitCount == 0)
				{
					ManualSingletonMono<GameManager>.instance.OnLose();
				}
				ReturnToPool();
			}
		}
	}

	public int IncreaseHit()
	{
		mHitCount += 1;

		return mHitCount;
	}

	public void BreakBall()
	{
		var brokenObject = SingletonMono<PoolManager>.instance.GetBallBreak();
		brokenObject.StartBreak(transform.position, Vector3.zero, mRenderer.sharedMaterial);

		ReturnToPool();

		ManualSingletonMono<GameManager>.instance.OnLose();
	}

	public void SetColor(Color newColor)
	{
		if(mRenderer == null)
		{
			return;
		}
		// Changing sharedMaterial recolours every renderer using that material, not just this
		// ball.
		mRenderer.sharedMaterial.color = newColor;
		// The trail keeps its own start and end alpha; only the colour channels take the new
		// value.
		newColor.a = mTrail.startColor.a;
		mTrail.startColor = newColor;

		newColor.a = mTrail.endColor.a;
		mTrail.endColor = newColor;
	}
}
