/*
 * A pooled target block that tumbles in place and shatters when a ball passes through its trigger.
 * SetData sets its mesh, collider, materials and effect colour. OnTriggerEnter handles blocks
 * tagged "Dead" differently while RingManager allows shooting: it breaks the ball instead. For
 * other hits it counts the hit on the ball, breaks the block and reports to RingManager.
 * BreakBlock has two paths: fruit reuses a pre-split fruit from the pool and adds bubble and paint
 * particles, while anything else uses a shard object and a coloured particle burst.
 */
using UnityEngine;
using DG.Tweening;
using PrimitivePlus;
using AFramework;
using MoreMountains.NiceVibrations;

public class BlockObject : PooledObject
{
	MeshFilter mMeshFilter;
	MeshRenderer mMeshRenderer;
	MeshCollider mMeshCollider;
	Rigidbody mRigidBody;

	/// <summary>
	/// Spin axis; it drifts slightly each frame and is renormalised, so the tumble wanders instead
	/// of staying on one axis.
	/// </summary>
	Vector3 mRotateDirection;

	Material mBreakMaterial;
	PrimitivePlusType mBlockType;

	/// <summary>
	/// Particle colour for the break, fixed in SetData from the fruit type or from the material.
	/// </summary>
	Color mFXColor;

	public PrimitivePlusType GetBlockType()
	{
		return mBlockType;
	}

	public bool IsFruit()
	{
		// Fruit types are treated as one contiguous enum range from Fruit_Apple_G to
		// Fruit_Watermelon, a layout SetData and BreakBlock also rely on.
		return mBlockType >= PrimitivePlusType.Fruit_Apple_G && mBlockType <= PrimitivePlusType.Fruit_Watermelon;
	}

	void Awake()
	{
		mMeshRenderer = GetComponent<MeshRenderer>();
		mMeshFilter = GetComponent<MeshFilter>();
		mMeshCollider = GetComponent<MeshCollider>();
		mRigidBody = GetComponent<Rigidbody>();
	}

	void OnEnable()
	{
		mRotateDirection = Random.insideUnitSphere;
	}

	void Update()
	{
		// A random nudge scaled by 0.1 shifts the axis a little at a time; Rotate then turns
		// GlobalInfo.RotateSpeed degrees per frame around it.
		mRotateDirection += Random.insideUnitSphere * 0.1f;
		mRotateDirection.Normalize();
		transform.Rotate(mRotateDirection * GlobalInfo.RotateSpeed);
	}

	public override void ReturnToPool()
	{
		base.ReturnToPool();
	}

	public void SetData(PrimitivePlusType blockType,
						Mesh renderMesh, 
		                Mesh colliderMesh, 
		                Material[] newMaterial,
						Material newBreakMaterial)
	{
		mBlockType = blockType;

		mMeshFilter.sharedMesh = renderMesh;
		// The collider falls back to the render mesh when no separate collision mesh is given.
		mMeshCollider.sharedMesh = (colliderMesh != null ? colliderMesh : renderMesh);
		mMeshRenderer.sharedMaterials = newMaterial;

		mBreakMaterial = newBreakMaterial;

		if (mBlockType >= PrimitivePlusType.Fruit_Apple_G && mBlockType <= PrimitivePlusType.Fruit_Watermelon)
		{
			switch (mBlockType)
			{
				case PrimitivePlusType.Fruit_Apple_G:
					mFXColor = Color.green;
					break;
				case PrimitivePlusType.Fruit_Apple_R:
					mFXColor = Color.red;
					break;
				case PrimitivePlusType.Fruit_Banana:
					mFXColor = Color.yellow;
					break;
				case PrimitivePlusType.Fruit_Coconut:
					mFXColor = Color.white;
					break;
				case PrimitivePlusType.Fruit_HoneydewMelon:
					mFXColor = Color.green;
					break;
				case PrimitivePlusType.Fruit_Kiwi:
					mFXColor = Color.green;
					break;
				case PrimitivePlusType.Fruit_Lemon:
					mFXColor = Color.yellow;
					break;
				case PrimitivePlusType.Fruit_Lime:
					mFXColor = Color.yellow;
					break;
				case PrimitivePlusType.Fruit_Orange:
					mFXColor = new Color(1f, 0.6f, 0.2f, 1f);
					break;
				case PrimitivePlusType.Fruit_Pear:
					mFXColor = Color.green;
					break;
				case PrimitivePlusType.Fruit_Pepper_G:
					mFXColor = Color.green;
					break;
				case PrimitivePlusType.Fruit_Pepper_Pointed:
				case PrimitivePlusType.Fruit_Pepper_R:
					mFXColor = Color.red;
					break;
				case PrimitivePlusType.Fruit_Pepper_Y:
					mFXColor = Color.yellow;
					break;
				case PrimitivePlusType.Fruit_Pineapple:
					mFXColor = Color.yellow;
					break;
				case PrimitivePlusType.Fruit_Plum:
					mFXColor = Color.red;
					break;
				case PrimitivePlusType.Fruit_Pomegranate:
				case PrimitivePlusType.Fruit_Strawberry:
				case PrimitivePlusType.Fruit_Tomato:
				case PrimitivePlusType.Fruit_Watermelon:
					mFXColor = Color.red;
					break;
				default:
					mFXColor = Color.white;
					break;
			}
		}
		else
		{
			// Non-fruit blocks take their particle colour from the break material if set,
			// otherwise from the renderer's first material.
			mFXColor = mBreakMaterial != null ? mBreakMaterial.color : mMeshRenderer.sharedMaterial.color;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		SingletonMono<CameraShake>.instance.Shake(0.08f, 0.3f);

		// A "Dead" block must not be touched: hitting it while shooting is allowed destroys the
		// ball and loses the game, and the block itself stays whole.
		if (gameObject.tag == "Dead" && ManualSingletonMono<RingManager>.instance.CanShoot)
		{
			other.GetComponent<BulletObject>().BreakBall();
			return;
		}

		// The count lives on the ball, so it is this ball's running total of blocks hit, e.g. 3
		// for the third block in one shot.
		var newHit = other.gameObject.GetComponent<BulletObject>().IncreaseHit();
		// The push points away from the ball horizontally with a fixed 0.3 lift; normalised and
		// doubled it becomes the shard velocity, e.g. a block 1 unit right of the ball gives (1,
		// 0.3, 0), which becomes about (1.92, 0.57, 0).
		var forwardPower = new Vector3(transform.position.x - other.transform.position.x, 0.3f, 0);
		BreakBlock(forwardPower.normalized * 2f, newHit);
		ManualSingletonMono<RingManager>.instance.OnHitted(this, newHit);
	}

	public void BreakBlock(Vector3 force, int hitCount)
	{
		// Only the first block a ball hits triggers the light haptic.
		if (hitCount == 1)
			MMVibrationManager.Haptic(HapticTypes.LightImpact);

		if (mBlockType >= PrimitivePlusType.Fruit_Apple_G && mBlockType <= PrimitivePlusType.Fruit_Watermelon)
		{
			// The pool index is the fruit's offset in the enum, so Fruit_Apple_G maps to 0 and
			// each later fruit to the next slot.
			var fruitBreak = SingletonMono<PoolManager>.instance.GetFruitBreakCache((int)mBlockType - (int)PrimitivePlusType.Fruit_Apple_G);
			fruitBreak.transform.position = transform.position;
			fruitBreak.transform.localScale = transform.localScale;

			fruitBreak.transform.localEulerAngles = new Vector3(fruitBreak.transform.localEulerAngles.x, 
			                                                    Random.Range(80f, 100f), 
			                                                    fruitBreak.transform.localEulerAngles.z);

			var bodies = fruitBreak.GetComponentsInChildren<Rigidbody>();

			for (int i = 0; i < bodies.Length; ++i)
			{
				bodies[i].velocity = Vector3.zero;
				bodies[i].angularVelocity = Vector3.zero;

				// Each piece is reset to the parent's origin with no motion, because the pooled
				// fruit may still carry the state of its last use.
				bodies[i].transform.localPosition = Vector3.zero;
				bodies[i].transform.localRotation = Quaternion.identity;

				float forcePower = 300f;
				if (hitCount == 3)
				{
					forcePower = 1000f;
				}
				// A third hit uses an impulse of 1000 instead of 300 and also launches star trails
				// below.
				bodies[i].AddExplosionForce(forcePower, transform.position, 0.1f, 0.3f, ForceMode.Impulse);
				bodies[i].AddTorque(Random.onUnitSphere * 100f);
			}

			if (hitCount == 3)
			{
				SpawnStarTrail(fruitBreak.transform.position, Random.insideUnitCircle);
			}

			// Bananas skip the bubble and paint effects entirely.
			if (mBlockType != PrimitivePlusType.Fruit_Banana)
			{
				// effect
				var bubbleEffect = SingletonMono<PoolManager>.instance.GetBubbleEffect();
				bubbleEffect.transform.position = transform.position;
				var particle = bubbleEffect.GetComponent<ParticleSystem>();
				var particleMain = particle.main;
				particleMain.startColor = mFXColor;

				var smallBubble = bubbleEffect.transform.Find("BubbleBlastSmall");
				if (smallBubble != null)
				{
					particle = smallBubble.GetComponent<ParticleSystem>();
					particleMain = particle.main;
					particleMain.startColor = mFXColor;

					var emission = particle.emission;
					emission.enabled = true;
					// Roughly one break in five has the small bubble emitter switched off, showing
					// only the main burst.
					if (Random.Range(0, 100) < 20)
					{
						emission.enabled = false;
					}
				}
				bubbleEffect.StartEffect();

				var paintEffect = SingletonMono<PoolManager>.instance.GetPaintEffect();
				// X is 1 to 2 units to either side of the centre. Y is 0.5 to 1
				// above the block, and z is fixed.
				var randomX = Random.Range(1f, 2f);
				if (Random.Range(0, 100) < 50) randomX = -randomX;
				paintEffect.transform.position = new Vector3(randomX, 
				                                             transform.position.y + Random.Range(0.5f, 1f), 
				                                             289f);

				particle = paintEffect.GetComponent<ParticleSystem>();
				particleMain = particle.main;
				particleMain.startColor = mFXColor;
				paintEffect.StartEffect();
			}
		}
		else
		{
			var brokenObject = SingletonMono<PoolManager>.instance.GetBreak();
			// Non-fruit blocks tint their shards with the break material, or with the block's own
			// material if none was given.
			brokenObject.StartBreak(transform.position, force, mBreakMaterial != null ? mBreakMaterial : mMeshRenderer.sharedMaterial);

			var breakParticle = SingletonMono<PoolManager>.instance.GetBreakParticle();
			breakParticle.transform.position = transform.position;
			breakParticle.StartEffect(mBreakMaterial != null ? mBreakMaterial.color : mMeshRenderer.sharedMaterial.color);
		}
	}

	/// <summary>
	/// Two trails start at the same point and move 10 units in opposite directions over one second
	/// at constant speed; a zero direction normalises to zero and leaves both in place.
	/// </summary>
	void SpawnStarTrail(Vector3 pos, Vector3 direction)
	{
		var trailEffect = SingletonMono<PoolManager>.instance.GetFruitTrailCache();
		trailEffect.StartEffect();
		trailEffect.transform.position = pos;
		trailEffect.transform.DOMove(trailEffect.transform.position + direction.normalized * 10f, 1f).SetEase(Ease.Linear);

		trailEffect = SingletonMono<PoolManager>.instance.GetFruitTrailCache();
		trailEffect.StartEffect();
		trailEffect.transform.position = pos;
		trailEffect.transform.DOMove(trailEffect.transform.position - direction.normalized * 10f, 1f).SetEase(Ease.Linear);
	}
}
