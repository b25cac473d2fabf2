/*
 * A pooled shattered object whose children are the pieces. Awake stores each child's renderer,
 * body and starting pose. StartBreak places the object, scatters the pieces slightly and gives
 * them one shared velocity and material, then returns the object to the pool after 3.5 seconds.
 */
using UnityEngine;
using System.Collections;
using AFramework;

public class BreakObject : PooledObject
{
	MeshRenderer[] mChildRenderer;
	Rigidbody[] mChildBody;

	Vector3[] mOriginPos;
	Quaternion[] mOriginRot;

	void Awake()
	{
		mChildRenderer = new MeshRenderer[transform.childCount];
		mChildBody = new Rigidbody[transform.childCount];

		mOriginPos = new Vector3[transform.childCount];
		mOriginRot = new Quaternion[transform.childCount];

		for (int i = 0; i < transform.childCount; ++i)
		{
			var c = transform.GetChild(i);
			mChildRenderer[i] = c.GetComponent<MeshRenderer>();
			mChildBody[i] = c.GetComponent<Rigidbody>();
			mOriginPos[i] = c.localPosition;
			mOriginRot[i] = c.localRotation;
		}
	}

	public void StartBreak(Vector3 pos, Vector3 force, Material _mat)
	{
		transform.position = pos;
		for (int i = 0, count = transform.childCount; i < count; ++i)
		{
			var c = transform.GetChild(i);
			// Pieces restart within 0.1 units of the centre rather than at their stored positions;
			// only the stored rotations are restored.
			c.localPosition = Random.insideUnitSphere * 0.1f;
			c.localRotation = mOriginRot[i];
			mChildBody[i].velocity = force;
			mChildBody[i].angularVelocity = Vector3.zero;

			if (_mat != null)
			{
				mChildRenderer[i].sharedMaterial = _mat;
			}
		}
		StartCoroutine(CRReturnToPool());
	}

	IEnumerator CRReturnToPool()
	{
		yield return new WaitForSeconds(3.5f);
		ReturnToPool();
	}
}
