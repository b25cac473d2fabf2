/*
 * A ball variant that spins on its vertical axis while idle instead of pulsing, and grows 10% per
 * combo step rather than 5%. It also runs a weapon trail that is switched on when fired and off
 * when the object is disabled.
 */
using UnityEngine;
using AFramework;
using DG.Tweening;

public class BulletRotateObject : BulletObject
{
	XftWeapon.XWeaponTrail mWeaponTrail;

	protected override void Awake()
	{
		base.Awake();
		mWeaponTrail = GetComponentInChildren<XftWeapon.XWeaponTrail>();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (mWeaponTrail != null)
		{
			mWeaponTrail.Deactivate();
		}
	}

	public override void PlayIdle()
	{
		if (mIdleTween != null)
		{
			mIdleTween.Kill();
		}

		var scale = Mathf.Min(1f + ManualSingletonMono<RingManager>.instance.CurrentCombo * 0.1f, GlobalInfo.BallMaxComboScale);
		var newScale = GlobalInfo.BallDefaultScale * scale;
		transform.localScale = new Vector3(newScale, newScale, newScale);
		// The 5 degree Z tilt is also in the tween target, so the two-second spin around Y loops
		// with the same tilt.
		transform.rotation = Quaternion.Euler(0f, 0f, 5f);
		mIdleTween = transform.DORotate(new Vector3(0f, 360f, 5f), 2f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
	}

	public override void FireBullet()
	{
		base.FireBullet();

		if (mWeaponTrail != null)
		{
			mWeaponTrail.Activate();
		}
	}
}
